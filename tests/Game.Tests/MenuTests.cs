/*
 * Drives the menu scene through Session text commands (sends, waits, key presses) and asserts on
 * the printed log, on MenuRelay fields and on stored user data. Most tests start from Menu, which
 * waits three seconds so Splash has handed over to MenuScene before anything is sent. Native
 * points file descriptor 2 at a temporary file while the commands run, so text the native library
 * writes to stderr can be asserted along with the session output. Unmuted then checks that audio
 * muted around a native screen has been restored.
 */
using System.IO;
using System.Runtime.InteropServices;
using Dalrovik.Platform.Core;
using Dalrovik.Platform.GameCenter;
using Dalrovik.Platform.GoogleGame;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The menu: menu start, choosing a level, options and credits, leaderboards,
// achievements, rating, sharing and the privacy page, run from Splash by the example host.
public class MenuTests
{
	/// <summary>
	/// These libc calls let Native swap stderr: dup returns a new descriptor for the same file, and
	/// dup2 makes its second argument refer to the first's file.
	/// </summary>
	[DllImport("libc")] static extern int dup(int fd);
	[DllImport("libc")] static extern int dup2(int fd, int to);
	[DllImport("libc")] static extern int close(int fd);

	/// <summary>
	/// The three-second wait covers the splash, which StartTests shows is still up at 1.9 seconds
	/// and has passed to MenuScene by 2.4.
	/// </summary>
	static Session Menu()
	{
		var s = new Session();
		s.Run("wait 3");
		return s;
	}

	/// <summary>
	/// Looked up on every access rather than cached, because each scene load replaces the menu
	/// objects; once a level has loaded it returns null.
	/// </summary>
	static MenuRelay Relay { get { return Object.FindObjectOfType<MenuRelay>(); } }

	// What the commands printed, then what the native library printed to stderr meanwhile.
	static string Native(Session s, params string[] lines)
	{
		// GetTempFileName creates the empty file, so opening it with FileMode.Open succeeds.
		string file = Path.GetTempFileName(), output;
		// Keeps a copy of the real stderr so it can be put back afterwards; close then frees that
		// copy.
		int saved = dup(2);
		using (var f = new FileStream(file, FileMode.Open, FileAccess.Write))
		{
			// From here on, stderr writes go to the temp file; the finally restores the real
			// stderr even if Run throws, before the FileStream is disposed.
			dup2((int)f.SafeFileHandle.DangerousGetHandle(), 2);
			try { output = s.Run(lines); }
			finally { dup2(saved, 2); close(saved); }
		}
		// The file is read only after the stream is closed, so the native text always comes after
		// the command output rather than interleaved with it.
		output += File.ReadAllText(file);
		File.Delete(file);
		return output;
	}

	static void Unmuted()
	{
		// One assertion covers the playlists and both buses, so a single one still muted fails it.
		Assert.False(MasterAudio.PlaylistsMuted || MasterAudio.IsBusMuted("SFX") || MasterAudio.IsBusMuted("DIALOG"));
	}

	[Fact]
	public void MenuStartsWithPlaylistBannerAndBadgeAndCapsTabletHeight()
	{
		var s = new Session();
		string o = s.Run("wait 3");
		// 1536 is the height cap before any device model is set; after a tablet model is set, both
		// the level and the rebuilt menu use 1024.
		Assert.Equal(1536, Object.FindObjectOfType<UIRoot>().maximumHeight);
		Assert.Equal("Menu", MasterAudio.CurrentPlaylistName);
		Assert.Contains("[ads] banner menu_banner shown", o);
		// With no challenges, the challenge button shows the achievements label and sprite and
		// hides its badge.
		Assert.Equal("Achievements", Relay.m_challenge_button_label.text);
		Assert.Equal("hoops_main_btn_score", Relay.m_challenge_button_sprite.spriteName);
		Assert.False(Relay.m_challenge_badge.activeSelf);

		// On a tablet, with challenges: only pending score challenges issued by others count.
		Host.SetDeviceModel("iPad3,4");
		// The badge is checked after a round trip through Game-Easy, so the MenuScene being
		// asserted is built after the tablet model and the challenges are in place.
		s.Challenged();
		s.Play("Game-Easy");
		Assert.Equal(1024, Object.FindObjectOfType<UIRoot>().maximumHeight);
		s.Run("send GameMenuRelay quitToMenu", "wait 3");
		Assert.Equal("MenuScene", Application.loadedLevelName);
		Assert.Equal(1024, Object.FindObjectOfType<UIRoot>().maximumHeight);
		Assert.True(Relay.m_challenge_badge.activeSelf);
		Assert.Equal("2", Relay.m_challenge_badge.GetComponentInChildren<UILabel>().text);
		Assert.Equal(2, LifeCycleManager.challengeCount);
	}

	[Fact]
	public void FirstTapCentresALevelAndASecondPlaysIt()
	{
		var s = Menu();
		UICenterOnChild centre = Object.FindObjectOfType<UICenterOnChild>();
		GameObject zombie = GameObject.Find("level_zombie");
		// The first click only centres the level: no press_play sound is logged and MenuScene is
		// still loaded half a second later.
		Assert.DoesNotContain("press_play", s.Run("send level_zombie OnClick", "wait 0.5"));
		Assert.Same(zombie, centre.centeredObject);
		Assert.Equal("MenuScene", Application.loadedLevelName);

		// Clicking the already centred level plays the sound, logs the START event, hides the
		// banner and stores the level as last chosen; two seconds later the level has replaced
		// MenuScene.
		string o = s.Run("send level_zombie OnClick");
		Assert.Contains("[audio] play press_play", o);
		Assert.Contains("[analytics] START_ZOMBIE", o);
		Assert.Contains("[ads] banner menu_banner hidden", o);
		Assert.Equal("Game-Zombie", UserdataStorage.getLastChosenLevel());
		s.Run("wait 2");
		Assert.Equal("Game-Zombie", Application.loadedLevelName);
		Assert.Null(Object.FindObjectOfType<MenuRelay>());
	}

	[Fact]
	public void OptionsShowStoredVolumesAndCreditsGoBack()
	{
		var s = Menu();
		// Volumes are stored after the menu is up, so the sliders must be read from storage when
		// options open; the precision of 3 digits absorbs float rounding.
		UserdataStorage.setMusicVolume(0.3f);
		UserdataStorage.setSoundVolume(0.6f);
		MenuRelay r = Relay;
		s.Run("send MenuRelay goToOptionsMenu");
		Assert.False(r.m_main_menu.activeSelf);
		Assert.True(r.m_options_menu.activeSelf);
		Assert.Equal(0.3f, r.m_music_slider.value, 3);
		Assert.Equal(0.6f, r.m_sfx_slider.value, 3);
		s.Run("send MenuRelay goToCreditsMenu");
		Assert.True(r.m_credits_menu.activeSelf);
		Assert.False(r.m_options_menu.activeSelf);
		// Going to credits and back leaves the options sliders with their values.
		s.Run("send MenuRelay returnToOptionsMenu");
		Assert.True(r.m_options_menu.activeSelf);
		Assert.False(r.m_credits_menu.activeSelf);
		Assert.Equal(0.6f, r.m_sfx_slider.value, 3);
		s.Run("send MenuRelay goToMainMenu");
		Assert.True(r.m_main_menu.activeSelf);
		Assert.False(r.m_options_menu.activeSelf);
	}

	[Fact]
	public void LeaderboardsShownWithAudioMutedMeanwhile()
	{
		var s = Menu();
		// The leaderboard screen is native, so its output is captured through stderr; the muted
		// line must appear, and no later than the unmuted line.
		string o = Native(s, "send MenuRelay showLeaderboard", "wait 0.1");
		Assert.Contains("[game] all leaderboards shown and closed", o);
		Assert.InRange(o.IndexOf("[audio] playlists muted"), 0, o.IndexOf("[audio] playlists unmuted"));
		Unmuted();

		s.Play("Game-Medium");
		// Within a level both commands are sent, and the output must contain both the
		// all-leaderboards line and the Medium level's own leaderboard.
		o = Native(s, "send GameMenuRelay showLeaderboard", "send GameMenuRelay showChallenge", "wait 0.1");
		Assert.Contains("[game] all leaderboards shown and closed", o);
		Assert.Contains("[game] leaderboard LEADERBOARD_ID_MEDIUM shown and closed", o);
		Unmuted();
	}

	[Fact]
	public void AchievementsShownFromTheMenu()
	{
		// From the menu with no challenges, showChallenge opens achievements, matching the button
		// label checked in the first test.
		Assert.Contains("[game] achievements shown and closed", Native(Menu(), "send MenuRelay showChallenge", "wait 0.1"));
	}

	[Fact]
	public void RateReportsAndOpensTheStorePage()
	{
		// TOTAL_GAMES=0 because this session has played no game; the rate flag is stored before
		// the store page is opened.
		string o = Menu().Run("send MenuRelay viewAppStoreReview");
		Assert.Contains("[analytics] RATE TOTAL_GAMES=0 ENTRY_POINT=BUTTON", o);
		Assert.False(UserdataStorage.hasNeverPreviouslyRated());
		Assert.Contains("[open url] https://play.google.com/store/apps/details?id=", o);
	}

	[Fact]
	public void ShareMailsTheHighScoreAndLevelOncePerQuickTaps()
	{
		var s = new Session();
		s.Play("Game-Medium");
		s.Shoot(true);
		// A regex: the brackets are escaped, and .* matches whatever text sits between "in" and
		// "on the".
		string mail = "\\[mail\\] I got a high score of 1 in .* on the Medium level!";
		string o = s.Run("send GameMenuRelay viewEmailShare", "send GameMenuRelay viewEmailShare", "wait 0.1", "send GameMenuRelay viewEmailShare", "wait 0.5");
		// Two sends with no wait and a third 0.1 s later yield exactly one mail, so quick repeated
		// taps are collapsed; a send after a 0.5 s pause mails again.
		Assert.Single(System.Text.RegularExpressions.Regex.Matches(o, mail));
		Assert.Matches(mail, s.Run("send GameMenuRelay viewEmailShare", "wait 0.5"));
		Unmuted();
		// Sharing also unlocks ACHIEVEMENT_ID_SHARE, read back through the game service.
		var a = new GoogleGameService().LoadAchievements(false).Value;
		Assert.Contains(a, x => x.Key == "ACHIEVEMENT_ID_SHARE" && x.Unlocked);

		// From the menu too: the level last chosen.
		s.Run("send GameMenuRelay quitToMenu", "wait 3");
		// From the menu no level is loaded, so the mail names the last chosen level, Medium.
		Assert.Matches(mail, s.Run("send MenuRelay viewEmailShare", "wait 0.1"));
	}

	[Fact]
	public void PrivacyPolicyOpened()
	{
		Assert.Contains("[open url] http://www.studio.example/help/privacy-policy-3/", Menu().Run("send MenuRelay viewPrivacyPolicy"));
	}
}
