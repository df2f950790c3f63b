using System;
using System.IO;
using Dalrovik.Platform.GoogleGame;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// A level's start, the swipe shot, a make, a miss and the ball pool, played through the
// example host's game scenes.
public class PlayTests
{
	internal static GameObject Ready() { return Array.Find(Object.FindObjectsOfType<BallBehavior>(), b => b.tag == "ReadyBall")?.gameObject; }

	// The wind as the net's cloth is pushed by it (7 x wind).
	static float Wind() { return Object.FindObjectOfType<InteractiveCloth>().externalAcceleration.x / 7f; }

	static string Text(string label) { return GameObject.Find(label).GetComponent<UILabel>().text; }

	static int Streak() { return UserdataStorage.getCurrentScore("Game-Easy"); }

	/// <summary>
	/// Touches the ready ball and releases len pixels away, a radians from straight up (positive
	/// leans left); returns the swipe's angle in the world at the depth the game reads it.
	/// </summary>
	static float Swipe(Session s, float a, float len = 600f)
	{
		Camera c = GameObject.Find("Main Camera").GetComponent<Camera>();
		Vector3 p = c.WorldToScreenPoint(Ready().transform.position);
		int x = Mathf.RoundToInt(p.x), y = Mathf.RoundToInt(p.y), u = Mathf.RoundToInt(x - len * Mathf.Sin(a)), v = Mathf.RoundToInt(y + len * Mathf.Cos(a));
		s.Run("touch " + x + " " + y, "release " + u + " " + v);
		Vector3 d = c.ScreenToWorldPoint(new Vector3(u, v, 10f)) - c.ScreenToWorldPoint(new Vector3(x, y, 10f));
		return Mathf.Atan2(d.y, d.x) - Mathf.PI / 2f;
	}

	[Fact]
	public void LevelStartReadiesTheBallAndShowsWindStreakAndBest()
	{
		string prefs = Path.GetTempFileName();
		try
		{
			var s = new Session(prefs);
			string log = s.Play("Game-Easy");
			GameObject ball = Ready();
			Assert.Single(Object.FindObjectsOfType<BallBehavior>());
			Assert.Equal(Vector3.zero, ball.transform.position);
			string shown = s.Run("show");
			Assert.Contains("label wind_label: " + Mathf.Abs(Wind()).ToString("0.00") + "\n", shown);
			Assert.Contains("wind arrow: " + (Wind() > 0f ? "right" : "left"), shown);
			Assert.True(GameObject.Find("tutorial") && !GameObject.Find("motivator") && !GameObject.Find("music_button"));
			Assert.Contains("[ads] banner game_banner shown", log);
			Assert.Contains("play ambience_loop_bedroom", log);
			Assert.Equal("Game", MasterAudio.CurrentPlaylistName);
			s.Shoot(true);
			s.Shoot(true);

			// A second start sees the saved streak and best, and a player who scored gets the motivator.
			s = new Session(prefs);
			log = s.Play("Game-Easy");
			Assert.True(Text("score_label") == "2" && Text("best_label") == "2");
			Assert.True(GameObject.Find("motivator") && !GameObject.Find("tutorial"));
			Assert.Contains("play shoot_banner_popup", log);
			// The saved streak holds the record: its run goes on without the record banner again.
			Assert.DoesNotContain("high_score", s.Shoot(true));
			Assert.Equal(3, UserdataStorage.getHighScore("Game-Easy"));
		}
		finally
		{
			File.Delete(prefs);
		}
	}

	[Fact]
	public void EachLevelHasItsMusicAndImpossibleScalesTheBall()
	{
		string[] ambience = { "bedroom", "city_park", "city_street", "zombie" };
		for (int i = 0; i < 4; i++)
		{
			string level = Scenes.Levels[i];
			var s = new Session();
			string log = s.Play(level);
			Assert.Equal(level == "Game-Zombie" ? "zombie_level_music" : "Game", MasterAudio.CurrentPlaylistName);
			Assert.Contains("play ambience_loop_" + ambience[i] + " ", log);
			Assert.Equal(level == "Game-Medium", (bool)GameObject.Find("music_button"));
			Transform model = Ready().transform.FindChild("ball_easy");
			TweenScale grow = model.GetComponent<TweenScale>();
			Assert.Equal(level == "Game-Impossible" ? new Vector3(3.15f, 3.15f, 2f) : Vector3.one, model.localScale);
			if (level == "Game-Impossible")
			{
				Assert.False(grow.enabled);
				s.Shoot(true);
				// The shot ball's tween has played to its end; the next ball is scaled again.
				Assert.Equal(Vector3.one, model.localScale);
				Assert.Equal(new Vector3(3.15f, 3.15f, 2f), Ready().transform.FindChild("ball_easy").localScale);
				Assert.Equal(1, UserdataStorage.getCurrentScore(level));
			}
		}
	}

	[Fact]
	public void SwipeShootsWhenLongAndUpwardAndIsPulledTowardTheWind()
	{
		var s = new Session();
		s.Play("Game-Easy");
		GameObject ball = Ready();
		float w = Wind() * Mathf.PI / 18f;
		Swipe(s, w, 150f); // under one world unit at depth 10 (about 166 pixels)
		Swipe(s, Mathf.PI);
		Assert.True(ball.tag == "ReadyBall" && ball.rigidbody.isKinematic && GameObject.Find("tutorial"));
		Assert.False(Object.FindObjectOfType<GameManagerBehavior>().shot_in_progress);

		// Within 15 degrees of the wind the aim is pulled 65% toward it: a swipe a little off scores.
		float a = Swipe(s, w + 0.012f);
		Assert.Equal(-(0.35f * a + 0.65f * w) * 18.75f, ball.rigidbody.velocity.x, 3);
		Assert.Null(GameObject.Find("tutorial"));
		s.Run("wait 5");
		Assert.Equal(1, Streak());

		// Beyond 15 degrees the swipe is kept as it is, and misses.
		ball = Ready();
		w = Wind() * Mathf.PI / 18f;
		a = Swipe(s, w - 0.27f);
		Assert.Equal(-a * 18.75f, ball.rigidbody.velocity.x, 3);
		s.Run("wait 5");
		Assert.Equal(0, Streak());
	}

	[Fact]
	public void MakeCountsRecordsAndReadiesTheNextBall()
	{
		var s = new Session();
		s.Play("Game-Easy");
		GameObject first = Ready();
		Swipe(s, Wind() * Mathf.PI / 18f);
		string log = "";
		for (int i = 0; i < 600 && Streak() == 0; i++)
		{
			log += s.Run("wait 0.01");
		}
		Assert.Equal(1, UserdataStorage.getHighScore("Game-Easy"));
		Assert.Contains("play high_score", log);
		Assert.NotNull(GameObject.Find("new_hiscore"));
		Assert.NotNull(GameObject.Find("score_effect(Clone)"));
		s.Run("wait 4.9");
		Assert.NotNull(GameObject.Find("score_effect(Clone)"));
		s.Run("wait 0.2");
		Assert.Null(GameObject.Find("score_effect(Clone)"));
		Assert.True(Ready() && Ready() != first && Text("score_label") == "1" && Text("best_label") == "1");
		var google = new GoogleGameService();
		Assert.Equal(1, google.GetMyScore(GoogleGameLeaderboardScoreTimeScope.AllTime, "LEADERBOARD_ID_EASY").Value);
		Assert.Contains(google.LoadAchievements(false).Value, x => x.Key == "ACHIEVEMENT_ID_EASY" && x.Unlocked);

		// A second make in the same record run posts the score but shows no banner again.
		Assert.DoesNotContain("high_score", s.Shoot(true));
		Assert.Equal(2, google.GetMyScore(GoogleGameLeaderboardScoreTimeScope.AllTime, "LEADERBOARD_ID_EASY").Value);
		Assert.Equal(2, UserdataStorage.getHighScore("Game-Easy"));
	}

	[Fact]
	public void MissCountsAGameAndBreaksTheStreak()
	{
		var s = new Session();
		s.Play("Game-Easy");
		string log = s.Shoot(false); // at streak 0: no game
		Assert.Equal(0, UserdataStorage.getCompletedTotalGames());
		s.Shoot(true);
		log += s.Shoot(false);
		Assert.Equal(1, UserdataStorage.getCompletedTotalGames());
		Assert.Contains("[analytics] FIRST_GAME", log);
		Assert.Contains("play streak_broken", log);
		Assert.True(Streak() == 0 && Ready());

		// A run under the record breaks no record; a later one past it is a new record run.
		s.Shoot(true);
		log = s.Shoot(false);
		Assert.Equal(2, UserdataStorage.getCompletedTotalGames());
		Assert.DoesNotContain("FIRST_GAME", log);
		Assert.DoesNotContain("streak_broken", log);
		s.Run("wait 1"); // the oldest of five balls comes back from far below
		s.Shoot(true);
		Assert.Contains("play high_score", s.Shoot(true));
	}

	[Fact]
	public void PoolKeepsFiveBallsAndAContactEndsWindAndDampsTheBounce()
	{
		var s = new Session();
		s.Play("Game-Easy");
		GameObject first = Ready();
		for (int i = 0; i < 5; i++)
		{
			s.Shoot(true);
		}
		s.Run("wait 2");
		Assert.Equal(5, Object.FindObjectsOfType<BallBehavior>().Length);
		Assert.Equal(first, Ready());
		Assert.Equal(Vector3.zero, first.transform.position);

		// A swipe a degree past the aim comes down on the rim. Its speed into the rim turns back out,
		// upward; the bounce loses two thirds of its sideways speed and a fifth of its lift, depth
		// freezes, and the wind no longer pushes.
		SceneryTests.Probe[] rims = Array.ConvertAll(Object.FindObjectOfType<MeshNetBehavior>().rim_objects, o => o.AddComponent<SceneryTests.Probe>());
		Swipe(s, (Wind() + Math.Sign(Wind()) * 0.1f) * Mathf.PI / 18f);
		s.Run("wait 0.5");
		Rigidbody r = first.rigidbody;
		Vector3 v = r.velocity;
		s.Run("wait 0.1");
		Assert.True((r.velocity.x - v.x) * Wind() > 0f);
		for (int i = 0; i < 300 && Array.TrueForAll(rims, p => p.velocity == Vector3.zero); i++) s.Run("wait 0.01");
		Vector3 hit = Array.Find(rims, p => p.velocity != Vector3.zero).velocity;
		Assert.True(hit.y > 0f);
		Assert.Equal(hit.x / 3f, r.velocity.x, 4);
		Assert.InRange(r.velocity.y, 0.8f * hit.y - 0.5f, 0.8f * hit.y);
		Assert.Equal(RigidbodyConstraints.FreezePositionZ, r.constraints);
		v = r.velocity;
		s.Run("wait 0.2");
		Assert.Equal(v.x, r.velocity.x);
	}
}
