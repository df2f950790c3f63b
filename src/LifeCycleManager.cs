/*
 * Acts as the persistent app controller. On Start it registers the platform services, creates a
 * persistent coroutine runner that the menus share through the static Coroutines property, opens a
 * session and loads the menu scene. It then runs the startup tasks in order: analytics, first-run
 * volumes or an interstitial, audio, notifications, Game Center login and Google Play login.
 * OnApplicationPause closes the session and schedules reminders, and after a resume the next check
 * may show an interstitial. The static coroutines wrap platform dialogs, leaderboards,
 * achievements and sharing, muting audio around the modal ones.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Dalrovik.Platform;
using Dalrovik.Platform.Core;
using Dalrovik.Platform.GameCenter;
using Dalrovik.Platform.GoogleGame;
using Dalrovik.Platform.Analytics;
using Dalrovik.Platform.Ads;
using Dalrovik.Platform.UI;
using Dalrovik.Platform.Social;
using Guts.Coroutines;
using Dalrovik.Platform.Notification;

public class LifeCycleManager : MonoBehaviour
{
	/// <summary>
	/// Pending challenge count, written by MenuRelay.LoadChallenges and used as the app badge
	/// number when notifications are queued.
	/// </summary>
	public static int challengeCount = 0;
	
	private float sessionStartTime;
	/// <summary>
	/// Set when a pause is recorded and cleared by the Update that runs the resume check; a further
	/// pause event before then is ignored.
	/// </summary>
	private bool sessionPaused = false;
	
	private DateTime pauseTime;

	/// <summary>
	/// Makes the first Update after a recorded pause return early, so the resume check runs one
	/// frame later.
	/// </summary>
	private bool m_skipNextUpdate;

	/// <summary>
	/// True while the Google Play login is awaited; OnApplicationPause ignores pauses during that
	/// time, so the login UI does not end a session.
	/// </summary>
	public static bool loginInProgress = false;

	/// <summary>
	/// Assigned in Start before the menu scene loads. MenuRelay and this class add coroutines to
	/// it, and because its holder survives scene loads they keep running across scene changes.
	/// </summary>
	public static Coroutines Coroutines { get; set; }

	void CreateServices ()
	{
		// Services must be registered before RunStartupTasks and the other callers use
		// ServiceRegistry.GetService; the lookups in this class still check for null.
		ServiceRegistry.RegisterService<IAnalyticsService> (new AnalyticsService ());
		ServiceRegistry.RegisterService<IAdsService> (new AdsService ());
		ServiceRegistry.RegisterService<IInformationService> (new InformationService ());
		ServiceRegistry.RegisterService<IUIService> (new UIService ());
		ServiceRegistry.RegisterService<INotificationService> (new NotificationService ());
        ServiceRegistry.RegisterService<IGoogleGameService>(new GoogleGameService());
		ServiceRegistry.RegisterService<IGameCenterService> (new GameCenterService ());
	}
	
	void Start ()
	{
		// make sure it's permanent
	
		loginInProgress = false;
		
		Application.targetFrameRate = 60;
				
		// Keeps this controller alive across the LoadLevel calls made here and by MenuRelay.
		DontDestroyOnLoad (gameObject);
			
		CreateServices ();
	
		// Holder object carrying the Coroutines component; it is kept across scene loads in the
		// same way as this controller.
		GameObject coroutine_holder = new GameObject ("Coroutines", typeof(Coroutines));
	
		DontDestroyOnLoad (coroutine_holder);
		LifeCycleManager.Coroutines = coroutine_holder.GetComponent<Coroutines> ();
		
		sessionStartTime = Time.time;
		sessionPaused = false;
		
		// The stored session starts before the menu scene is requested.
		UserdataStorage.newSession ();
		
		loadMenuSystem ();
		
		// The startup steps run one after another, because each step waits on the previous one's
		// yield.
		Coroutines.Add (RunStartupTasks ());
	}

	IEnumerator  RunStartupTasks ()
	{
		// ---- Analytics Session ---- //
	
		IAnalyticsService analytics = ServiceRegistry.GetService<IAnalyticsService> ();
	
		if (analytics != null) {
			analytics.StartSession ();	
		}
		
		
		// --------------------------- //	
		
		if (UserdataStorage.isFirstStartup ()) {
		
			// On first launch, both volumes are stored at full so setupAudio below has values to
			// apply. Returning users get a start interstitial with a 5 s timeout instead.
			UserdataStorage.setSoundVolume (1.0f);
			UserdataStorage.setMusicVolume (1.0f);
		
			if (analytics != null) {
				analytics.SendEvent ("FIRST_APP_START");	
			}
		
		} else {
			yield return ShowInterstitial ("start_interstitial", 5.0f);
		}
		
		setupAudio ();
		
		// ---------------------------//
		
		// ---- Local Notifications ---- //
		
		INotificationService notifications = ServiceRegistry.GetService<INotificationService> ();
		
		if (notifications != null) {
		    // Local notification registration is awaited before the Game Center login starts.
		    yield return notifications.RegisterForNotifications(NotificationRegistrationType.Local);
		}
		
		// ---------------------------//
		
		// ---- Game Center Login ---- //
		
		IGameCenterService gameCenter = ServiceRegistry.GetService<IGameCenterService> ();
		
		if (gameCenter != null) {
			yield return gameCenter.Login ();
			
			// Challenges are loaded only for a logged-in player, and only if a MenuRelay exists in
			// the loaded scene.
			if (gameCenter.IsLoggedIn ()) {
				MenuRelay menu_relay = FindObjectOfType<MenuRelay> ();
				
				if (menu_relay) {
					yield return menu_relay.LoadChallenges ();
				}
			}
		}
			
		// ---------------------------//
        
        IGoogleGameService google_play_service = ServiceRegistry.GetService<IGoogleGameService>();
        
        if(google_play_service != null)
        {
			// The flag is set before Login is called and cleared only after the response has been
			// awaited.
			loginInProgress = true;
            ServiceResponse<GoogleGameResponseCode> google_response = google_play_service.Login();
            
            yield return google_response;	
			loginInProgress = false;
        }
		
	}

	void setupAudio ()
	{
		// Music volume goes to the playlist master, and the single sound volume drives both the
		// SFX and DIALOG buses.
		MasterAudio.PlaylistMasterVolume = UserdataStorage.getMusicVolume ();
		MasterAudio.SetBusVolumeByName ("SFX", UserdataStorage.getSoundVolume ());
		MasterAudio.SetBusVolumeByName ("DIALOG", UserdataStorage.getSoundVolume ());
	}

	static private void PauseAudio ()
	{
		// Mutes the same playlists and two buses that ResumeAudio unmutes; callers pair the two
		// calls around modal UI.
		MasterAudio.MuteAllPlaylists ();
		MasterAudio.MuteBus ("SFX");
		MasterAudio.MuteBus ("DIALOG");
		return;	
	}

	static private void ResumeAudio ()
	{
		MasterAudio.UnmuteAllPlaylists ();
		MasterAudio.UnmuteBus ("SFX");
		MasterAudio.UnmuteBus ("DIALOG");
	}

	private void loadMenuSystem ()
	{
	
		Application.LoadLevel ("MenuScene");
	}

	/*
	 * Launch the simple interstitial ads that can be used between levels or upon opening the app.
	 */ 
	public IEnumerator ShowInterstitial (string ad_type, float timeout)
	{
		// Audio is muted even when no ads service is registered, and unmuted after the optional
		// ad, so both paths restore the sound.
		PauseAudio ();
		// ---- Interstital ---- //	
		IAdsService ads = ServiceRegistry.GetService<IAdsService> ();
		
		if (ads != null) {
	
			Debug.Log ("Attempting interstitial");
			yield return ads.ShowInterstitial (ad_type, timeout);
			Debug.Log ("Interstitial out");
		}
		// --------------------//
		
	
		
		ResumeAudio ();		
	}

	void OnApplicationPause (bool paused)
	{
		// Acts only on the pause itself. It skips pauses that happen during login, and pauses that
		// arrive while an earlier pause is still waiting for its resume check.
		if (paused && loginInProgress == false && sessionPaused == false) {
			/*
		     * Analytics reporting. 
		     */ 
	
			AnalyticsManager.ReportSession (sessionStartTime);
	
			// Wall-clock time of the pause, compared with DateTime.Now in Update after the resume.
			pauseTime = DateTime.Now;
	
			UserdataStorage.newSession ();
			
			sessionStartTime = Time.time;
			
			m_skipNextUpdate = true;
	
			sessionPaused = true;
			
			// Scheduled reminders are replaced each time a session ends.
			queueLocalNotifications ();
		}
		
	}
	void OnApplicationQuit ()
	{
		// Quitting reports the open session the same way a pause does.
		AnalyticsManager.ReportSession (sessionStartTime);
	}

	void Update ()
	{
		if (m_skipNextUpdate) {
			m_skipNextUpdate = false;
			return;
		}
	
		if (sessionPaused) {
			sessionPaused = false;	
		
			// Only an absence longer than 300 seconds (5 minutes) shows the start interstitial;
			// returning after 4 minutes, for example, shows nothing.
			if ((DateTime.Now - pauseTime).TotalSeconds > 300) {
			
				Coroutines.Add (ShowInterstitial ("start_interstitial", 5.0f));
			}
		}
	}
	
	// coroutine that calls the static popup function for the challenger UI through game center service
	public static IEnumerator ShowChallengeUI ()
	{
		IGameCenterService gameCenter = ServiceRegistry.GetService<IGameCenterService> ();
		
		if (gameCenter != null) {
			PauseAudio ();
			// Audio is muted only when Game Center is available, and stays muted until the
			// challenges UI returns.
			yield return gameCenter.DisplayChallengesUI ();
			ResumeAudio ();
		}
	}
	
	
	public static IEnumerator ShowLevelSpecificLeaderboardUI()
	{
		IGoogleGameService gameService = ServiceRegistry.GetService<IGoogleGameService>();
		
		if(gameService != null)
		{
			PauseAudio ();
			
			// The leaderboard comes from the currently loaded scene name; for example,
			// "Game-Zombie" maps to LEADERBOARD_ID_ZOMBIE.
			string leaderboard_key = LeaderboardsMapping.getKey (Application.loadedLevelName);
			ServiceResponse<GoogleGameResponseCode> response = gameService.DisplayLeaderboardUI(leaderboard_key);
			yield return response;
			
			ResumeAudio();
		}
	}
	
	public static IEnumerator  ShowLeaderboardUI ()
	{
		IGoogleGameService gameService = ServiceRegistry.GetService<IGoogleGameService>();
		
		if(gameService != null)
		{
			PauseAudio ();
			
			ServiceResponse<GoogleGameResponseCode> response = gameService.DisplayAllLeaderboardsUI();
			yield return response;
			
			ResumeAudio();
		}
	}
	

	
	/// <summary>
	/// Unlocks the achievement that AchievementsMapping gives for the level; nothing happens
	/// without the Google Play service.
	/// </summary>
	public static IEnumerator reportShotMakingAchievement(string level)
	{
		IGoogleGameService gameService = Dalrovik.Platform.Core.ServiceRegistry.GetService<IGoogleGameService>();
		
		if(gameService != null)
		{	
			string level_achievement_key = AchievementsMapping.getKey(level);
            yield return gameService.UnlockAchievement(level_achievement_key);
		}
		
	}
	
	public static IEnumerator reportShareAchievement()
	{
		IGoogleGameService gameService = Dalrovik.Platform.Core.ServiceRegistry.GetService<IGoogleGameService>();
		
		if(gameService != null)
		{	
            yield return gameService.UnlockAchievement("ACHIEVEMENT_ID_SHARE");
		}
		
	}	
	
	
	
	
	public static IEnumerator reportScoresToLeaderboards(int score, string level)
	{
		// The key is resolved before the service lookup, so an unknown level logs the mapping
		// error even when the service is absent.
		string idiotic_google_leaderboard_key = LeaderboardsMapping.getKey(level);
		
        IGoogleGameService google_gameService = ServiceRegistry.GetService<IGoogleGameService>();
		
        if (google_gameService != null)
        {
			ServiceResponse<Dalrovik.Platform.GoogleGame.GoogleGameResponseCode, long> get_response = google_gameService.GetMyScore(Dalrovik.Platform.GoogleGame.GoogleGameLeaderboardScoreTimeScope.AllTime, idiotic_google_leaderboard_key);
			// The player's all-time score is fetched and awaited before the new score is posted.
			yield return get_response;

            ServiceResponse<Dalrovik.Platform.GoogleGame.GoogleGameResponseCode> post_score_response = google_gameService.PostScore(score, idiotic_google_leaderboard_key);
            yield return post_score_response;
			bool logged_in = google_gameService.IsLoggedIn();
        }
	}
	
	public static void viewAppStoreReview()
	{
		// The rating tap is recorded in analytics and in user data before the store page opens.
		AnalyticsManager.ReportRating ("BUTTON");
		
		UserdataStorage.reportRate();
		
		Application.OpenURL ("https://play.google.com/store/apps/details?id=com.dalrovikstudios.nerfhoops");
	}
	
	public static IEnumerator ViewAchievements()
	{
		IGoogleGameService gameService = Dalrovik.Platform.Core.ServiceRegistry.GetService<IGoogleGameService>();
		
		if(gameService != null)
		{	
			ServiceResponse<GoogleGameResponseCode> achievement_response = gameService.DisplayAllAchievementsUI();
            yield return achievement_response;
		}
	}
	
	public static IEnumerator ViewEmailShare()
	{
		IUIService ui = Dalrovik.Platform.Core.ServiceRegistry.GetService<IUIService>();
        
        if (ui != null)
        {
			// PAUSE AUDIO
			// COMPOSE DIALOG 
			// RESUME
			
			Debug.Log("UI exists");			
			PauseAudio();
			string level = UserdataStorage.getLastChosenLevel();
			// A missing saved level falls back to "Game-Easy". Remove(0, 5) turns it into "Easy"
			// for the message text, while the high score is still read under the full name.
			if (level == "") level = "Game-Easy";
			string currentLevel = level.Remove(0,5);
			int hiScore = UserdataStorage.getHighScore (level);
			
			String bitly_link = String.Empty;
			
			bitly_link = "http://bit.ly/1FGUVjh";
			
			
			String emailBody = "I got a high score of " + hiScore + " in Brilaza Hoops on the " + currentLevel + " level! Can you do better? #BrilazaHoops " + bitly_link;
			ComposeMailParams mailParams = new ComposeMailParams();

			mailParams.m_body = emailBody;
			yield return ui.ShowComposeMailDialog(mailParams);
			ResumeAudio();
			
        }
		
		
		
	}
	
	public static IEnumerator ViewGenericShare()
	{
		IUIService ui = Dalrovik.Platform.Core.ServiceRegistry.GetService<IUIService>();
        
        if (ui != null)
        {
			// PAUSE AUDIO
			// COMPOSE DIALOG 
			// RESUME
			
			Debug.Log("UI exists");			
			PauseAudio();
			// Unlike ViewEmailShare, the level name and high score come from the loaded scene
			// name, which needs at least five characters for Remove.
			string currentLevel = getFormattedLevelName();
			int hiScore = UserdataStorage.getHighScore (Application.loadedLevelName);
			String emailBody = "I got a high score of " + hiScore + " in Brilaza Hoops on the " + currentLevel  + " level! Can you do better? #BrilazaHoops http://bit.ly/1qwDWMe";
			ComposeMailParams mailParams = new ComposeMailParams();
			mailParams.m_body = emailBody;
			yield return ui.ShowComposeMailDialog(mailParams);
			ResumeAudio();
			
        }
	}
	
	public static IEnumerator quitFromMenu()
	{
		IUIService ui = Dalrovik.Platform.Core.ServiceRegistry.GetService<IUIService>();
        
        if (ui != null)
        {
			string[] button_texts = {"Yes", "No"};
            ServiceResponse<UIResponseCode, int> confirm_response = ui.ShowDialog("Confirm Quit", "Are you sure you want to quit Brilaza Hoops?", button_texts);
            
			yield return confirm_response;
            
            // Index 0 is the first button, "Yes", which quits; "No" or any other result leaves the
            // app running.
            if(confirm_response.Value == 0)
			{
				Application.Quit();
			}
		}
	}
	
	
	void queueLocalNotifications ()
	{
		INotificationService notifications = ServiceRegistry.GetService<INotificationService> ();
		if (notifications != null) {
			// Clearing first keeps repeated pauses from stacking reminders.
			notifications.CancelScheduledLocalNotifications ();
		
			LocalNotificationDescription note1 = new LocalNotificationDescription ();
			note1.Message = "Having fun in Brilaza Hoops is a slam dunk. Play now!";
			// TimeSpan(days, hours, minutes, seconds): the reminders fire 1, 3, 7 and 14 days
			// after the pause.
			TimeSpan delay1 = new TimeSpan (1, 0, 0, 0);
			notifications.ScheduleLocalNotificationIn (delay1, note1);
		
			LocalNotificationDescription note2 = new LocalNotificationDescription ();
			note2.Message = "Prove you can make more than air balls. Play now!";
			TimeSpan delay2 = new TimeSpan (3, 0, 0, 0);
			notifications.ScheduleLocalNotificationIn (delay2, note2);
		
			LocalNotificationDescription note3 = new LocalNotificationDescription ();
			note3.Message = "You miss 100%% of the shots that you don't take. Play now!";
			TimeSpan delay3 = new TimeSpan (7, 0, 0, 0);
			notifications.ScheduleLocalNotificationIn (delay3, note3);
		
			LocalNotificationDescription note4 = new LocalNotificationDescription ();
			note4.Message = "Winners train, losers complain. Play now!";
			TimeSpan delay4 = new TimeSpan (14, 0, 0, 0);
			notifications.ScheduleLocalNotificationIn (delay4, note4);
		
			// The badge shows the last challenge count loaded by MenuRelay.
			notifications.SetBadgeCount (challengeCount);
		}
	}
	
	
	public static void BackButtonPressed ()
	{
		string level_name = Application.loadedLevelName;
		// A scene whose name starts with "Game" must contain a GameMenuRelay, and MenuScene must
		// contain a MenuRelay, because the found object is used directly; in any other scene the
		// key does nothing.
		if (level_name.StartsWith ("Game")) {
			GameMenuRelay gmr = FindObjectOfType<GameMenuRelay> ();
			gmr.quitToMenu ();
			
		} else if (level_name == "MenuScene") {
			MenuRelay mr = FindObjectOfType<MenuRelay> ();
			mr.processBackButton ();
		}
		
	}
	
	private static String getFormattedLevelName()
	{
		// Drops the first five characters of the scene name, so "Game-Medium" becomes "Medium".
		String formattedName = Application.loadedLevelName.Remove(0,5);
		return formattedName;
	}
}
