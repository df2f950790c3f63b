/*
 * Drives the in-game HUD and menu buttons. On start it shows the tutorial on a first play and the
 * motivator otherwise. GameManagerBehavior pushes wind, swipe angle and score into it, and Update
 * eases the wind arrow and swipe indicator toward those targets each frame. Buttons route to
 * leaderboards, review, share and exit. Exit hides banners, waits on an interstitial, then hands
 * off to the game manager's quitToMenu.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Dalrovik.Platform.Ads;
using Dalrovik.Platform.Core;
using Guts.Coroutines;
using Dalrovik.Platform.Social;
using Dalrovik.Platform.UI;

public class GameMenuRelay : MonoBehaviour {

	private GameManagerBehavior m_gamemanager;
    public GameObject m_root;
    public UILabel m_wind_display;
    public UILabel m_score_display;
    public UILabel m_best_score_display;
    public UISprite m_wind_arrow;
    public GameObject m_swipe_rotation_base;
    public GameObject m_share_button;
    
    public Camera m_ui_camera;
    public Camera m_scene_camera;

    public GameObject m_tutorial;
	public GameObject m_motivator;

	public GameObject m_new_hiscore_indicator;
	public GameObject m_hud;

	public GameObject m_hidden_music_button;

	private float m_last_swipe_direction;
    private float m_wind_direction;
    private float m_wind_arrow_direction;
	private LifeCycleManager m_lifecycle_manager;
	private int m_latest_score;

    private bool m_tutorial_showing;
    private bool will_show_social_feature;


    // Use this for initialization
    void Start () {
		will_show_social_feature = false;
		m_lifecycle_manager = FindObjectOfType<LifeCycleManager>();
		m_gamemanager = GameObject.Find("GameManager").GetComponent<GameManagerBehavior>();
		

		int total_completed_games = UserdataStorage.getCompletedTotalGames();


		// The tutorial appears only when every level's high score is zero and no game has been
		// completed.
		if(UserdataStorage.getHighScore("Game-Easy") == 0 && 
				UserdataStorage.getHighScore("Game-Medium") == 0  && 
				UserdataStorage.getHighScore("Game-Impossible") == 0 && 
				UserdataStorage.getHighScore("Game-Zombie") == 0 &&
                total_completed_games == 0){
			m_tutorial_showing = true;
            showTutorial();
		}	else	{
			m_tutorial_showing = false;
			showMotivator();
		}

		if(Application.loadedLevelName != "Game-Medium"){
			m_hidden_music_button.SetActive(false);
		}

		IAdsService adService = ServiceRegistry.GetService<IAdsService>();
		if(adService != null) {
			adService.ShowBanners("game_banner");
		}
	}
	
	// Update is called once per frame
	void Update () {
		// m_last_swipe_direction arrives in radians from shootBall and is turned into degrees for
		// the Z rotation. The 12 * deltaTime factor eases toward it instead of snapping.
		m_swipe_rotation_base.transform.rotation = Quaternion.Lerp(m_swipe_rotation_base.transform.rotation, Quaternion.Euler(0.0f, 0.0f, m_last_swipe_direction * 180.0f / Mathf.PI), 12.0f * Time.deltaTime);
        
        m_wind_arrow_direction = Mathf.Lerp(m_wind_arrow_direction, m_wind_direction, Time.deltaTime * 10.0f);
        
        // The direction target is -1 or 1, which maps to 180 or 0 degrees. Values in between
        // during easing give angles between those, such as 90 at zero.
        m_wind_arrow.transform.rotation = Quaternion.Euler(0, -m_wind_arrow_direction*90.0f + 90.0f, 0);
	}

    public void reportNewWind(float wind)
    {
        m_wind_display.text = Mathf.Abs(wind).ToString("0.00");
        // The label shows only the magnitude to two decimals, and the sign only sets the arrow
        // target. Zero wind counts as -1.
        if (wind > 0.0f) m_wind_direction = 1.0f;
        else m_wind_direction = -1.0f;
    }

    public void centerSwipeBase (Vector3 ball_pos)
    {
        // Replaces any camera assigned in the Inspector with the object named "Main Camera".
        GameObject mc = GameObject.Find("Main Camera");
		m_scene_camera = mc.GetComponent<Camera>();


        // Goes through viewport coordinates so the indicator sits over the ball in the UI camera's
        // space.
        Vector3 temp = m_scene_camera.WorldToViewportPoint(ball_pos);
        Vector3 worldpos = m_ui_camera.ViewportToWorldPoint(temp);

        m_swipe_rotation_base.transform.position = worldpos;

    }

    public void reportNewSwipe(float angle)
    {
        if (m_tutorial_showing)
        {
            hideTutorial();
        }

        m_last_swipe_direction = angle;
    }

    public void updateScore (int score)
    {
		m_latest_score = score;
		m_score_display.text = m_latest_score.ToString();
            int high_score = UserdataStorage.getHighScore(Application.loadedLevelName);

            m_best_score_display.text = high_score.ToString();

        // Turns the button on once a high score exists. Nothing here turns it off.
        if(high_score > 0) m_share_button.SetActive(true);

		// A score of zero, such as after a miss, updates the labels with no sound or animation.
		if(score > 0){
			MasterAudio.PlaySoundAndForget("ticker_increase");
			m_score_display.animation.Play();
		}
    }

	public void changeMusic(){
		MasterAudio.TriggerNextClipAllPlaylists();
	}

    public void showTutorial()
    {
		m_tutorial.SetActive(true);
    }

    public void hideTutorial()
    {
        m_tutorial.SetActive(false);
    }

	public void showMotivator(){
		MasterAudio.PlaySoundAndForget("shoot_banner_popup");
		m_motivator.SetActive(true);
	}

	// Clears the motivator notice on the HUD
	void clearMotivator(){
        Debug.Log("MOTIVATOR CLEARED");
    }

    public void showNewHighScore()
    {
		MasterAudio.PlaySoundAndForget("high_score");
		MasterAudio.PlaySoundAndForget("Applause");
		m_new_hiscore_indicator.SetActive(true);


		m_new_hiscore_indicator.animation.Play("newhighscore");
		m_new_hiscore_indicator.GetComponentInChildren<ParticleSystem>().Play();
	}

	IEnumerator ExitToMainMenu ()
	{
		IAdsService ads = ServiceRegistry.GetService<IAdsService>();
		if(ads != null){
			ads.HideAllBanners();
		}

		// quitToMenu loads the menu scene, so it has to wait until the interstitial coroutine
		// finishes.
		yield return m_lifecycle_manager.ShowInterstitial("game_interstitial", 0.0f);

		m_gamemanager.quitToMenu();
	}
    

	public void quitToMenu (){
		// Exit requests are dropped while a shot is in flight, not queued.
		if(m_gamemanager.shot_in_progress) return;

		LifeCycleManager.Coroutines.Add (ExitToMainMenu ());
	}

	public void setHUDScore (int score){
	}

	public void showPauseMenu(bool show){
	}

	public void showLeaderboard(){
		LifeCycleManager.Coroutines.Add(LifeCycleManager.ShowLeaderboardUI());
	}

	public void viewAppStoreReview(){
		LifeCycleManager.viewAppStoreReview();
	}

	public void viewEmailShare(){

		// Blocks repeat taps. _ViewEmailShare clears the flag after 0.2 seconds, before the share
		// UI is awaited, so at most one share starts per 0.2 seconds.
		if(!will_show_social_feature) {
			will_show_social_feature = true;

            LifeCycleManager.Coroutines.Add(_ViewEmailShare());
            LifeCycleManager.Coroutines.Add(LifeCycleManager.reportShareAchievement());
		}
	}

    private IEnumerator _ViewEmailShare()
    {
        yield return new WaitForTime(0.2f);
        will_show_social_feature = false;
        yield return LifeCycleManager.ViewEmailShare();
    }

	public void showChallenge(){
		LifeCycleManager.Coroutines.Add(LifeCycleManager.ShowLevelSpecificLeaderboardUI());
	}
}
