/*
 * Checks start-up and the app life cycle through Session: the splash and its handover to the menu,
 * a first and a later launch sharing one stored data file, pause and resume, quitting and the back
 * key. Assertions read the printed log, UserdataStorage and static LifeCycleManager state. InOrder
 * checks that log fragments appear in sequence, and PauseFor moves the LifeCycleManager's private
 * pause time into the past, so a resume acts as if that many seconds had gone by.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Dalrovik.Platform.Core;
using Dalrovik.Platform.GameCenter;
using Dalrovik.Platform.GoogleGame;
using Dalrovik.Platform.Notification;
using UnityEngine;
using Xunit;

public class StartTests
{
	/// <summary>Each part is printed, in this order.</summary>
	static void InOrder(string o, params string[] parts)
	{
		int at = -1;
		foreach (string p in parts)
		{
			// Each search starts just past the previous match, so a fragment printed only before
			// its predecessor gives -1 and fails: for parts "a", "b" in "b a", "a" is found at 2
			// and the search for "b" from 3 gives -1.
			int next = o.IndexOf(p, at + 1);
			Assert.True(next > at, p + " not after the one before in:\n" + o);
			at = next;
		}
	}

	static void PauseFor(int seconds)
	{
		// pauseTime is a private instance field, so it is set by reflection on the scene's
		// LifeCycleManager.
		typeof(LifeCycleManager).GetField("pauseTime", BindingFlags.NonPublic | BindingFlags.Instance)
			.SetValue(UnityEngine.Object.FindObjectOfType<LifeCycleManager>(), DateTime.Now.AddSeconds(-seconds));
	}

	[Fact]
	public void SplashPicksTextureThenMenu()
	{
		// Each tuple holds the screen width, the height and the splash texture expected for that
		// shape: a tablet, a short phone and a tall phone.
		foreach (var c in new[] { (1536, 2048, "splash_tablet"), (640, 960, "splash_short"), (1080, 1920, "splash_tall") })
		{
			var s = new Session();
			Host.SetScreen(c.Item1, c.Item2);
			// At 1.9 s the splash is still loaded; half a second later the menu has taken over.
			s.Run("wait 1.9");
			Assert.Equal(c.Item3, GameObject.Find("splash").GetComponent<UITexture>().mainTexture.name);
			Assert.Equal("Splash", Application.loadedLevelName);
			// Startup comes first: the menu starts once its services are up.
			string o = s.Run("wait 0.5");
			Assert.InRange(o.IndexOf("[analytics] session started"), 0, o.IndexOf("[audio] playlist Menu"));
			Assert.NotNull(UnityEngine.Object.FindObjectOfType<LifeCycleManager>());
			Assert.Equal("MenuScene", Application.loadedLevelName);
		}
	}

	[Fact]
	public void AppStartsFirstThenAgain()
	{
		// Both sessions get the same temp path, so the second sees the first's stored data: the
		// session count goes from 1 to 2 and the volumes set in between are applied.
		string p = Path.GetTempFileName();
		var s = new Session(p);
		Assert.False(new GoogleGameService().IsLoggedIn());
		s.Challenged();
		s.Run("wait 3");
		string o = s.Output;
		Assert.Equal("MenuScene", Application.loadedLevelName);
		Assert.Same(GameObject.Find("Coroutines"), LifeCycleManager.Coroutines.gameObject);
		Assert.Equal(1, UserdataStorage.getSessionCount());
		InOrder(o, "[analytics] session started", "[analytics] FIRST_APP_START", "[notifications] registered for Local", "[gamecenter] signed in");
		// A first launch stores full music and sound volume and shows no start interstitial.
		Assert.Equal(1f, UserdataStorage.getMusicVolume());
		Assert.Equal(1f, UserdataStorage.getSoundVolume());
		Assert.DoesNotContain("interstitial", o);
		Assert.Equal(2, LifeCycleManager.challengeCount);
		Assert.True(new GoogleGameService().IsLoggedIn());

		UserdataStorage.setMusicVolume(0.4f);
		UserdataStorage.setSoundVolume(0.3f);
		var t = new Session(p);
		o = t.Run("wait 3");
		Assert.DoesNotContain("FIRST_APP_START", o);
		// On a later launch the audio is muted around the start interstitial, then the stored
		// volumes are applied: 0.40 to the playlist and 0.30 to both buses.
		InOrder(o, "session started", "playlists muted", "bus SFX muted", "bus DIALOG muted", "[ads] interstitial start_interstitial",
			"playlists unmuted", "bus SFX unmuted", "bus DIALOG unmuted", "playlist volume 0.40", "bus SFX 0.30", "bus DIALOG 0.30");
		Assert.Equal(0.4f, MasterAudio.PlaylistMasterVolume);
		Assert.Equal(0.3f, MasterAudio.GetBusVolume("DIALOG"));
		Assert.False(MasterAudio.IsBusMuted("SFX") || MasterAudio.PlaylistsMuted);
		Assert.Equal(2, UserdataStorage.getSessionCount());
		Assert.Equal("MenuScene", Application.loadedLevelName);
		File.Delete(p);
	}

	[Fact]
	public void PauseEndsSessionAndQueuesReminders()
	{
		var s = new Session();
		s.Challenged();
		s.Play("Game-Easy");
		s.Shoot(true);
		s.Shoot(false);
		s.Run("wait 12");
		// While loginInProgress is set, a pause does not end the session.
		LifeCycleManager.loginInProgress = true;
		Assert.DoesNotContain("SESSION_ENDED", s.Run("pause"));
		LifeCycleManager.loginInProgress = false;

		// This pause does end it; with 301 s set as the pause length, the resume reschedules the
		// reminders, sets the badge and shows the start interstitial, whereas 299 s below shows no
		// interstitial.
		string o = s.Run("pause", "wait 5");
		PauseFor(301);
		o += s.Run("resume", "wait 0.1");
		// Only one SESSION_ENDED line appears across both pauses and the resume.
		Assert.Single(o.Split('\n'), l => l.Contains("SESSION_ENDED"));
		InOrder(o, "SESSION_ENDED SESSIONTIME=20 SESSION_GAMES=1", "reminders cancelled", "[notifications] badge 2", "[ads] interstitial start_interstitial");
		Assert.Equal(2, UserdataStorage.getSessionCount());
		var n = (NotificationService)ServiceRegistry.GetService<INotificationService>();
		// Fire dates are rounded to whole days from now.
		Assert.Equal(new double[] { 1, 3, 7, 14 }, n.GetScheduledLocalNotifications().Select(x => Math.Round((x.FireDate - DateTime.Now).TotalDays)));
		Assert.Equal(LifeCycleManager.challengeCount, n.BadgeCount);

		o = s.Run("pause");
		PauseFor(299);
		o += s.Run("resume", "wait 1");
		// The next pause ends an empty session with zero time and games, cancels the four queued
		// reminders and queues four again.
		InOrder(o, "SESSION_ENDED SESSIONTIME=0 SESSION_GAMES=0", "4 reminders cancelled");
		Assert.Equal(4, n.GetScheduledLocalNotifications().Count);
		Assert.DoesNotContain("interstitial", o);
	}

	[Fact]
	public void QuitEndsSession()
	{
		var s = new Session();
		// A quit ends the session without any pause.
		Assert.Contains("[analytics] SESSION_ENDED SESSIONTIME=10 SESSION_GAMES=0", s.Run("wait 15", "quit"));
	}

	[Fact]
	public void BackKey()
	{
		var s = new Session(answers: "1\n0\n");
		s.Play("Game-Easy");
		// Escape in a level returns to the menu and shows the game interstitial.
		Assert.Contains("[ads] interstitial game_interstitial", s.Run("key escape", "wait 3"));
		Assert.Equal("MenuScene", Application.loadedLevelName);

		// Escape steps back one menu level: from options to main, and from credits to options.
		s.Run("send MenuRelay goToOptionsMenu", "key escape");
		Assert.NotNull(GameObject.Find("main_menu"));
		Assert.Null(GameObject.Find("options_menu"));
		s.Run("send MenuRelay goToOptionsMenu", "send MenuRelay goToCreditsMenu", "key escape");
		Assert.NotNull(GameObject.Find("options_menu"));
		Assert.Null(GameObject.Find("credits_menu"));
		s.Run("key escape");
		Assert.NotNull(GameObject.Find("main_menu"));

		// The first escape on the main menu shows the quit dialog without quitting; a second
		// escape ends in a quit request.
		Assert.Contains("[dialog] Confirm Quit", s.Run("key escape", "wait 0.1"));
		Assert.False(Host.QuitRequested);
		s.Run("key escape", "wait 0.1");
		Assert.True(Host.QuitRequested);
	}
}
