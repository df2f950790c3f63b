/*
 * Handles the main menu's button callbacks and screen switching, tracked by the current_menu
 * string that processBackButton reads. Starting a level fades in a load screen, keeps the menu
 * root alive across the scene load, fades the screen out and then destroys it. All of this runs in
 * a coroutine on LifeCycleManager's persistent runner. The volume sliders write to UserdataStorage
 * and apply the stored values to MasterAudio at once. LoadChallenges counts pending Game Center
 * score challenges and updates both the on-screen badge and the shared count.
 */
using UnityEngine;
using System.Collections;
using Dalrovik.Platform.Core;
using Dalrovik.Platform.Analytics;
using Dalrovik.Platform.Ads;
using Dalrovik.Platform.GameCenter;
using Dalrovik.Platform;

public class MenuRelay : MonoBehaviour {

	public GameObject m_challenge_badge;
	public GameObject m_menu_base;
	public GameObject m_main_menu;
	public GameObject m_options_menu;
	public GameObject m_credits_menu;
	public GameObject[] m_play_buttons;
	public UISprite m_load_screen;
	public GameObject[] background_layers;
	public GameObject m_level_scrollview;
	public UISprite m_challenge_button_sprite;
	public UILabel m_challenge_button_label;
	public UISprite m_score_button_sprite;
	public UISlider m_music_slider;
	public UISlider m_sfx_slider;
	
	private Camera ui_camera;
	
	/// <summary>
	/// Holds one of "main", "options", "credits" or "load". processBackButton acts on the first
	/// three and ignores "load", so the back key does nothing once a level is loading.
	/// </summary>
	private string current_menu = "main";
	
	// Use this for initialization
	void Start () {
		MasterAudio.ChangePlaylistByName("Menu", true);
      		
		IAdsService ads = ServiceRegistry.GetService<IAdsService> ();
		
		if (ads != null) {
			ads.ShowBanners ("menu_banner");
			Debug.Log("Showing menu banner ads");
		}
		
		// LifeCycleManager's startup also calls LoadChallenges after the Game Center login, so the
		// badge may be refreshed twice.
		LifeCycleManager.Coroutines.Add(LoadChallenges());
		
		// The challenge button is relabelled as Achievements, and showChallenge opens the
		// achievements UI.
		m_challenge_button_sprite.spriteName = "hoops_main_btn_score";
		m_challenge_button_label.text = "Achievements";
		m_score_button_sprite.spriteName = "hoops_main_btn_score_new";
	}
	
	public void GoToLevel (string level)
	{
		current_menu = "load";
		
		
		// play sound and `go to level` anim sound
		
		MasterAudio.PlaySoundAndForget("press_play");
		
		AnalyticsManager.ReportStartLevel (level);
		
		m_main_menu.animation.Play ("mainMenu_out");
		
		// The stored level is the one LevelScrollviewBehavior.spin scrolls back to and the one
		// ViewEmailShare reports.
		UserdataStorage.setLastChosenLevel (level);
		
		// Runs on the persistent runner, so the coroutine keeps going after Application.LoadLevel
		// replaces this scene.
		LifeCycleManager.Coroutines.Add (LoadLevel (level));
	}

	IEnumerator LoadLevel (string level)
	{
		IAdsService adsService = Dalrovik.Platform.Core.ServiceRegistry.GetService<Dalrovik.Platform.Ads.IAdsService> ();
		
		if (adsService != null) {
			Dalrovik.Platform.Core.ServiceRegistry.GetService<Dalrovik.Platform.Ads.IAdsService> ().HideAllBanners ();
		}
		
		m_load_screen.gameObject.SetActive(true);
		TweenAlpha fader = m_load_screen.GetComponent<TweenAlpha>();
		bool tweeningFinished = false;
		// The same callback flag marks the end of the fade-in and, once reset, the end of the
		// fade-out.
		fader.SetOnFinished (() => tweeningFinished = true);
		fader.enabled = true;
		yield return new Guts.Coroutines.WaitForPredicate(() => tweeningFinished);
		hideBackgroundLayers();
		m_main_menu.SetActive(false);
		m_options_menu.SetActive(false);
		m_load_screen.GetComponent<BoxCollider> ().enabled = true;
		
		// Keeps m_menu_base through the scene load so the fade-out can run; it is destroyed once
		// that fade ends.
		DontDestroyOnLoad (m_menu_base);
		
		Application.LoadLevel (level);

		// on complete tween out the load screen
		fader.enabled = false;
		// Reuses the same fader in reverse, from fully opaque 1 down to 0.
		fader.from = 1.0f;
		fader.to = 0.0f;
		
		// Waits 0.1 s after the load call before starting the fade-out.
		yield return new Guts.Coroutines.WaitForTime(0.1f);
		
		// Resetting the flag makes the wait below end on the second tween's finish, not the first.
		tweeningFinished = false;
		fader.ResetToBeginning ();
		fader.enabled = true;
		
		yield return new Guts.Coroutines.WaitForPredicate(() => tweeningFinished);
		
		Destroy(m_menu_base);
	}
	
	void hideBackgroundLayers()
	{
		for(int i = 0; i < background_layers.Length; i++)
		{
			background_layers[i].SetActive(false);	
		}
	}
	public void goToOptionsMenu()
	{
		current_menu = "options";
		m_main_menu.SetActive(false);
		m_options_menu.SetActive(true);
		// The sliders are loaded from storage on entry, so they show the saved volumes.
		m_music_slider.value = UserdataStorage.getMusicVolume();
		m_sfx_slider.value = UserdataStorage.getSoundVolume();
		
	}
	
	public void goToCreditsMenu()
	{
		current_menu = "credits";
		m_options_menu.SetActive(false);
		m_credits_menu.SetActive(true);
	}
	
	public void returnToOptionsMenu()
	{
		current_menu = "options";
		
		m_options_menu.SetActive(true);
		m_credits_menu.SetActive(false);
		m_music_slider.value = UserdataStorage.getMusicVolume();
		m_sfx_slider.value = UserdataStorage.getSoundVolume();
	}
	
	public void goToMainMenu()
	{
		current_menu = "main";
		m_options_menu.animation.Play("optionsMenu_out");
		m_main_menu.SetActive(true);
		m_options_menu.SetActive(false);
	}
	
	public void processBackButton()
	{
		// Back goes from options to main and from credits to options; on main it asks whether to
		// quit.
		if(current_menu == "main")
		{
			LifeCycleManager.Coroutines.Add(LifeCycleManager.quitFromMenu());
		}
		else if(current_menu == "options")
		{
			goToMainMenu();
		}
		else if(current_menu == "credits")
		{
			returnToOptionsMenu();
		}
		
	}
	
	public void showLeaderboard()
	{
		LifeCycleManager.Coroutines.Add(LifeCycleManager.ShowLeaderboardUI());
	}
	
	public void soundChanged()
	{
		float sound_val = m_sfx_slider.value;
		UserdataStorage.setSoundVolume(sound_val);
		// Both buses follow the one sound slider, matching LifeCycleManager.setupAudio.
		MasterAudio.SetBusVolumeByName ("SFX", UserdataStorage.getSoundVolume ());
		MasterAudio.SetBusVolumeByName ("DIALOG", UserdataStorage.getSoundVolume ());
	}
	
	public void musicChanged()
	{
		float music_val = m_music_slider.value;
		UserdataStorage.setMusicVolume(music_val);
		MasterAudio.PlaylistMasterVolume = UserdataStorage.getMusicVolume ();
	}
	
	public void setChallengeBadge(int challenges)
	{
		// Zero or a negative count hides the badge; a count of 3 shows it with the label "3".
		if(challenges < 1)
		{
			m_challenge_badge.SetActive(false);
		}
		else
		{
			m_challenge_badge.SetActive(true);
			m_challenge_badge.GetComponentInChildren<UILabel>().text = challenges.ToString(); //store the number of challenges	
		}
	}
	
	public void viewPrivacyPolicy()
	{
		Application.OpenURL ("http://www.studio.example/help/privacy-policy-3/");
	}
	
	public void viewAppStoreReview()
	{
		LifeCycleManager.viewAppStoreReview();
	}
	
	public void viewEmailShare()
	{
		LifeCycleManager.Coroutines.Add(LifeCycleManager.ViewEmailShare ());
	}
	

	
	public void showChallenge()
	{
		LifeCycleManager.Coroutines.Add(LifeCycleManager.ViewAchievements ());
	}
	
	// coroutine to get the number of challenge and update badge
	public IEnumerator LoadChallenges()
	{
		IGameCenterService gameCenter = Dalrovik.Platform.Core.ServiceRegistry.GetService<IGameCenterService>();
		
		if(gameCenter != null)
		{
			Dalrovik.Platform.Core.ServiceResponse<
				Dalrovik.Platform.GameCenter.GameCenterResponseCode, 
				Dalrovik.Platform.Core.Tuple<
					System.Collections.Generic.List<Dalrovik.Platform.GameCenter.AchievementChallenge>,
					System.Collections.Generic.List<Dalrovik.Platform.GameCenter.ScoreChallenge>
				>
			> challenges = gameCenter.GetChallenges();
			
			// Waits for Game Center to return both the achievement and score challenge lists; only
			// the score list, Item2, is read below.
			yield return challenges;
			
			// Only pending score challenges issued by others are counted. A failed request stores 0
			// and hides the badge.
			int challengeCount = 0;
			
			if(challenges.Code == Dalrovik.Platform.GameCenter.GameCenterResponseCode.Success)
			{
				if(challenges.Value != null && challenges.Value.Item2 != null)
				{
					foreach(Dalrovik.Platform.GameCenter.ScoreChallenge challenge in challenges.Value.Item2)
					{
						if(challenge.Issuer == Dalrovik.Platform.GameCenter.ChallengeIssuer.Them && challenge.State == Dalrovik.Platform.GameCenter.ChallengeState.Pending)
							++challengeCount;
					}
				}
			}
			
			// LifeCycleManager.queueLocalNotifications later uses this shared count as the app
			// badge.
			LifeCycleManager.challengeCount = challengeCount;
			setChallengeBadge(challengeCount);
		}
	}
}
