using UnityEngine;
using Dalrovik.Platform.Core;
using Dalrovik.Platform.UI;
using Dalrovik.Platform.Ads;
using System.Collections.Generic;

public class GameManagerBehavior : MonoBehaviour {
	
	public Camera main_camera;
	public MeshNetBehavior m_net;
	public GameObject m_backboard;
	public Vector3 ball_launch_position;
	public GameObject ball_prototype;
	public GameObject game_menu_prototype;
	public ParticleSystem m_wind_particles;
	
	public bool shot_in_progress;
	private bool swipe_in_progress;
	private Vector3 start_swipe;
	private Vector3 end_swipe;
	private GameObject m_active_ball;
	private float m_current_wind;

	/// <summary>
	/// Reused buffer for wind particles; more than 1000 live particles are not all read back.
	/// </summary>
	private ParticleSystem.Particle[] empty_particles = new ParticleSystem.Particle[1000];

	private float m_wind_force;
	private GameMenuRelay m_menu_relay;
    private float special_hoop_offset;

	private List<GameObject> m_extant_balls;

	private int m_streak;
	private bool m_building_hiscore;



	private string ambient_sound_name; 


	// Use this for initialization
	void Start () {
		InputHandlerBehavior input_handler = FindObjectOfType<InputHandlerBehavior>();
		input_handler.m_input_delegate += onScreenTouch;

		GameObject menu_object = Instantiate(game_menu_prototype, Vector3.zero, Quaternion.identity) as GameObject;
		m_menu_relay = FindObjectOfType<GameMenuRelay>();

		// Defaults to the tablet UI height when the information service is absent.
		bool is_ipad = true;

		IInformationService info_service = ServiceRegistry.GetService<IInformationService>();

		if(info_service != null) {
	        info_service.Query("hw.ios.is_ipad", out is_ipad);
		}

		if(is_ipad){
			menu_object.GetComponent<UIRoot>().maximumHeight = 1024;
		}

		m_extant_balls = new List<GameObject>();
		setupBall();

		// Deferred a moment so the menu relay's cameras are set up before the swipe marker is
		// placed.
		Invoke ("placeSwipeBase", 0.01f);

		Application.targetFrameRate = 60;



		m_streak = UserdataStorage.getCurrentScore(Application.loadedLevelName);
		m_menu_relay.updateScore(m_streak);
        updateScoreCounter();


		int hiscore = UserdataStorage.getHighScore(Application.loadedLevelName);
		// A saved streak that already equals or beats the record resumes as a record run, so the
		// banner isn't shown again.
		if(m_streak > 0 && m_streak >= hiscore){
			m_building_hiscore = true;
		}	else	{
			m_building_hiscore = false;
		}


        if (Application.loadedLevelName == "Game-Easy")
        {
			ambient_sound_name = "ambience_loop_bedroom";
            special_hoop_offset = 0.5f;

			// initialize the game loop playlist
			MasterAudio.ChangePlaylistByName("Game", true);
        }
        else if (Application.loadedLevelName == "Game-Medium")
        {
			ambient_sound_name = "ambience_loop_city_park";
            special_hoop_offset = 0.75f;

			// initialize the game loop playlist
			MasterAudio.ChangePlaylistByName("Game", true);
        }
        else if (Application.loadedLevelName == "Game-Impossible")
        {
			ambient_sound_name = "ambience_loop_city_street";
            special_hoop_offset = 1.0f;

			// initialize the game loop playlist
			MasterAudio.ChangePlaylistByName("Game", true);
        }
		else if (Application.loadedLevelName == "Game-Zombie")
		{
			ambient_sound_name = "ambience_loop_zombie";
			special_hoop_offset = 0.75f;

			// initialize the game loop playlist
			MasterAudio.ChangePlaylistByName("zombie_level_music", true);
		}


		// Levels outside the four names leave the ambient name null.
		MasterAudio.PlaySoundAndForget(ambient_sound_name);


	}
	
	// Update is called once per frame
	void Update () {
		if(m_wind_particles!= null){
			// The visible wind eases toward the target at a rate of 2 per second and sets the
			// particle drift only, not the ball.
			m_wind_force = Mathf.Lerp (m_wind_force, m_current_wind, Time.deltaTime * 2.0f);
			int num_particles = m_wind_particles.GetParticles(empty_particles);
			for(int i=0; i < num_particles; i++){
				empty_particles[i].velocity = new Vector3(m_wind_force, -1.0f, 0.0f);
			}
			m_wind_particles.SetParticles(empty_particles, num_particles);
		}

	}

	// makes a ball, inflates it, and sets it in launch position
	private void setupBall(){
		// pick wind for the next ball
		m_current_wind = Random.Range(-6.0f, 6.0f);

		// check to see if we are at maximum extant balls
		int extant_balls = m_extant_balls.Count;
		GameObject new_ball;
		// Up to five balls stay in the scene; after that the oldest is taken back and reused
		// instead of spawning more.
		if(extant_balls < 5){
			new_ball = Instantiate(ball_prototype, ball_launch_position + new Vector3(0.0f, -1.0f, 0.0f), Quaternion.identity)as GameObject;
			BallBehavior ball_b = new_ball.GetComponent<BallBehavior>();
			ball_b.reclaim(ball_launch_position);

			// now, add the new ball to the pool
			addExtantBall(new_ball);
		}	else	{
			// grab an older ball to recycle
			new_ball = getOldestBall();
			// Stopping physics first lets reclaim move the ball without gravity or collisions
			// fighting the move.
			new_ball.rigidbody.velocity = Vector3.zero;
			new_ball.rigidbody.useGravity = false;
			new_ball.rigidbody.isKinematic = true;
			BallBehavior ball_b = new_ball.GetComponent<BallBehavior>();
			ball_b.reclaim(ball_launch_position);

			// now, add the new ball to the pool
			addExtantBall(new_ball);
		}

      
        // Check to see if we're in level 3
        if (Application.loadedLevelName == "Game-Impossible")
        {
            new_ball.transform.rotation = Quaternion.identity;
            new_ball.GetComponentInChildren<TweenScale>().enabled = false;
            new_ball.transform.FindChild("ball_easy").transform.localScale = new Vector3(3.15f, 3.15f, 2.0f);
        }
        

		// set active ball
		m_active_ball = new_ball;
		
		// Set the wind state of the game into this ball
		m_active_ball.GetComponent<BallBehavior>().setWind(m_current_wind);
		m_net.setWind(m_current_wind);
		m_menu_relay.reportNewWind(m_current_wind);
	}

	// add the newly exported ball to the pool of extant ones
	private void addExtantBall(GameObject ball){
		m_extant_balls.Add(ball);
	}

	// get one of the extant balls. This expects that a new ball is about to be spawned.
	private GameObject getOldestBall(){
		GameObject ball = m_extant_balls[0];
		m_extant_balls.RemoveAt(0);
		return(ball);
	}

	private void placeSwipeBase ()
	{
		m_menu_relay.centerSwipeBase(ball_launch_position);
	}

	// used to reset the ball with new attributes - wind, new level state, so on...
	private void resetBall(){
		// set up a new active ball
		setupBall();
	}
	
	private void onScreenTouch (bool pressed) {
		if(pressed){
			// register the start of a potential flick
			if(Application.isEditor){
				RaycastHit rhit;
				// here we have the input, so we want to create a raycast from the camera in that direction
				var pos = main_camera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 10.0f));
				bool val = Physics.Raycast(main_camera.transform.position, pos - main_camera.transform.position, out rhit, 60.0f);
				if(val && rhit.rigidbody && rhit.rigidbody.gameObject.tag == "ReadyBall"){
					start_swipe = pos;
					swipe_in_progress = true;
				}
	
			}	else	{
				RaycastHit rhit;
				// here we have the input, so we want to create a raycast from the camera in that direction
				var pos = main_camera.ScreenToWorldPoint(new Vector3(Input.touches[0].position.x, Input.touches[0].position.y, 10.0f));
				bool val = Physics.Raycast(main_camera.transform.position, pos - main_camera.transform.position, out rhit, 60.0f);
				if(val && rhit.rigidbody && rhit.rigidbody.gameObject.tag == "ReadyBall"){
					start_swipe = pos;
					swipe_in_progress = true;
				}
				
			}
		}	else	{
			if(swipe_in_progress){
				// complete the flick and shoot dat ball
				if(Application.isEditor){
					var pos = main_camera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 10.0f));
					end_swipe = pos;
					shootBall();
				}	else{
					var pos = main_camera.ScreenToWorldPoint(new Vector3(Input.touches[0].position.x, Input.touches[0].position.y, 10.0f));
					end_swipe = pos;
					shootBall();
				}
			}
		}
	}

	// make the ball go in a direction
	private void shootBall(){
		shot_in_progress = true;
		swipe_in_progress = false;
		// get a normalized vector of the swipe, with the unity world points of start and end
		float drag_distance = (end_swipe - start_swipe).magnitude;
		// Swipes shorter than one world unit at depth 10 are ignored and the ball stays ready.
		if(drag_distance < 1.0f){
			shot_in_progress = false;
			return;
		}

		var net_direction = (end_swipe - start_swipe).normalized;					

		// Downward swipes never shoot.
		if(net_direction.y < 0.0f){
			shot_in_progress = false;
			return;
		}

        if (Application.loadedLevelName == "Game-Impossible")
        {
            m_active_ball.GetComponentInChildren<TweenScale>().enabled = true;
            m_active_ball.GetComponentInChildren<TweenScale>().PlayForward();
        }

		
		// Angle from vertical in radians; 0 is straight up, and positive leans left.
		float angle = Mathf.Atan2(net_direction.y, net_direction.x) - Mathf.PI / 2.0f;

		m_menu_relay.reportNewSwipe(angle);



		// here I check to see if the angle is within some threshold of the wind angle, if so, pull it closer
		float threshold = Mathf.PI * (1.0f / 12.0f); // 15 degrees from wind 
		// Maps wind range ±6 onto ±pi/3; wind 3 gives pi/6, or 30 degrees.
		float wind_angle = m_current_wind * Mathf.PI / 18.0f; // divisor is pi divided by max wind speed

		// Within 15 degrees of the wind line, aim is pulled 65% toward it, e.g. angle 0.4 and wind
		// angle 0.5 give 0.465.
		if(Mathf.Abs(angle - wind_angle) < threshold){
			angle = 0.35f * angle + 0.65f * wind_angle;
		}

		net_direction = new Vector3(net_direction.x, net_direction.y, 0.0f);
		m_active_ball.rigidbody.isKinematic = false;
		m_active_ball.rigidbody.useGravity = true;

		// aim at the net height, scaling the launch power by the depth the ball has to travel
		float hoop_height = m_net.transform.position.y + special_hoop_offset;
		float depth = m_net.transform.position.z - m_active_ball.transform.position.z;
		// Power grows slowly with depth: depth 10 gives 10^0.28/2.5, about 0.76, so vertical speed
		// is about 19.8.
		float launch_scale = Mathf.Pow(depth, 0.28f) / 2.5f;
		float total_launch_power = 26.0f * launch_scale;
		float gravity = -Physics.gravity.y;
		float rise_time = total_launch_power / gravity;
		// Top of the arc for launch speed total_launch_power under gravity alone.
		float peak_height = m_active_ball.transform.position.y + rise_time * total_launch_power - 0.5f * gravity * rise_time * rise_time;
		float drop_height = peak_height - hoop_height;
		// If the peak were under hoop height, drop_height goes negative and the square root gives
		// NaN.
		float fall_time = Mathf.Sqrt(2.0f * drop_height / gravity);
		// Forward speed is set so the ball covers the depth exactly when it falls back to hoop
		// height.
		float zforce = depth / (rise_time + fall_time);

		// Wind is divided by flight time so the total sideways drift stays about the same whatever
		// the depth.
		m_active_ball.GetComponent<BallBehavior>().setWind(m_current_wind * 1.289f / (rise_time + fall_time));

		m_active_ball.rigidbody.velocity = new Vector3(-angle * 18.75f, total_launch_power, zforce);
		m_active_ball.rigidbody.AddTorque(5.0f * Random.insideUnitSphere);
		m_active_ball.tag = "Ball";
	}

    /// function recordHit

    public void recordHit()
    {
        m_streak++;


		// setHighScore returns true while the streak is at or above the record; the banner shows
		// once per record run, while leaderboards get every higher value.
		if (UserdataStorage.setHighScore(m_streak, Application.loadedLevelName)) {
			if(!m_building_hiscore){
				newHighScore();
				m_building_hiscore = true;
			}

            // Report online scores
            LifeCycleManager.Coroutines.Add(LifeCycleManager.reportScoresToLeaderboards(m_streak, Application.loadedLevelName));
            LifeCycleManager.Coroutines.Add(LifeCycleManager.reportShotMakingAchievement(Application.loadedLevelName));

		}

		// Strong-wind makes get a cheer about half the time.
		if(Mathf.Abs(m_current_wind) > 5.0f){
			float speak = Random.Range(0.0f, 1.0f);
			if(speak > 0.5f){
				MasterAudio.PlaySoundAndForget("congrats_positive_vo");
			}
		}

        updateScoreCounter();
        resetBall();

        shot_in_progress = false;
    }

    public void recordMiss()
    {
        if (m_streak > 0)
        {
            // Only streaks of one or more count as a finished game.
            UserdataStorage.reportCompletedGame();
        }
		if(m_building_hiscore){
			MasterAudio.PlaySoundAndForget("streak_broken");
		}
        m_streak = 0;

        UserdataStorage.setCurrentScore(m_streak, Application.loadedLevelName);
		m_building_hiscore = false;
        updateScoreCounter();
        resetBall();

		shot_in_progress = false;
    }

    private void updateScoreCounter()
    {
        m_menu_relay.updateScore(m_streak);
        UserdataStorage.setCurrentScore(m_streak, Application.loadedLevelName);
    }

    private void newHighScore()
    {
        m_menu_relay.showNewHighScore();
    }

    public void quitToMenu()
    {
		MasterAudio.StopAllOfSound(ambient_sound_name);

        LifeCycleManager.Coroutines.Add(LifeCycleManager.reportScoresToLeaderboards(UserdataStorage.getHighScore(Application.loadedLevelName), Application.loadedLevelName));

		// Runs after the load call, as LoadLevel swaps scenes only at the end of the frame.
		Application.LoadLevel("MenuScene");
	
		bool should_show_dialog = true;
		// The rating prompt shows only to players who have never rated and hold a score in all
		// four levels.
		if(!UserdataStorage.hasNeverPreviouslyRated() || 
		    UserdataStorage.getHighScore("Game-Easy") == 0 || 
		    UserdataStorage.getHighScore("Game-Medium") == 0 || 
		    UserdataStorage.getHighScore("Game-Impossible") == 0 ||
		   UserdataStorage.getHighScore("Game-Zombie") == 0){
			should_show_dialog = false;
		}

		if(should_show_dialog){
			IUIService ui_service = ServiceRegistry.GetService<IUIService>();
			if(ui_service != null){
				// Recorded as rated before the dialog shows, so the prompt appears only once.
				UserdataStorage.reportRate();
				ServiceRegistry.GetService<IUIService>().ShowRatingsDialog("Having Fun?", "Please rate our game", "O.K.", "No");
			}
		}
    }
}
