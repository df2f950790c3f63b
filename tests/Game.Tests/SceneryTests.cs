using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;
using Dalrovik.Platform.GoogleGame;
using Object = UnityEngine.Object;

// Wind visuals, quit to menu, the hidden music button, the net mesh and the scenery.
public class SceneryTests
{
	// The wind as a player reads it: the label's size, the arrow's side.
	static float Wind(Session s)
	{
		string o = s.Run("show");
		float w = float.Parse(o.Split("wind_label: ")[1].Split('\n')[0], CultureInfo.InvariantCulture);
		return o.Contains("wind arrow: left") ? -w : w;
	}

	// Drift (x) of the wind particles the game has set (down at 1).
	static float[] Drift()
	{
		var p = new ParticleSystem.Particle[1000];
		int n = GameObject.Find("wind_particles").particleSystem.GetParticles(p);
		return p.Take(n).Where(q => q.velocity.y == -1f).Select(q => q.velocity.x).ToArray();
	}

	[Fact]
	public void WindDriftsParticlesAndPushesNet()
	{
		var s = new Session();
		s.Play("Game-Easy");
		float w = Wind(s);
		Assert.All(Drift(), x => Assert.InRange(x / w, 0.5f, 0.99f));
		var cloth = GameObject.Find("net").GetComponent<InteractiveCloth>();
		Assert.Equal(7f * w, cloth.externalAcceleration.x, 0.04f);
		Assert.Equal(3f * w, cloth.randomAcceleration.x, 0.02f);
		s.Run("wait 5");
		Assert.NotEmpty(Drift());
		Assert.All(Drift(), x => Assert.Equal(w, x, 0.01f));
	}

	[Fact]
	public void QuitToMenu()
	{
		var s = new Session();
		s.Play("Game-Easy");
		UserdataStorage.setHighScore(7, "Game-Easy");
		string[] b = s.Run("show").Split("ready ball at ")[1].Split('\n')[0].Split(' ');
		string o = s.Run("touch " + b[0] + " " + b[1], "release " + b[0] + " " + (int.Parse(b[1]) + 600), "send GameMenuRelay quitToMenu", "wait 1");
		Assert.DoesNotContain("interstitial", o);
		Assert.Equal("Game-Easy", Application.loadedLevelName);
		s.Run("wait 5");
		o = s.Run("send GameMenuRelay quitToMenu", "wait 1");
		int i = o.IndexOf("[ads] banner game_banner hidden"), j = o.IndexOf("[ads] interstitial game_interstitial shown"), k = o.IndexOf("[audio] stop ambience_loop_bedroom");
		Assert.True(i >= 0 && i < j && j < k, o);
		Assert.Equal("MenuScene", Application.loadedLevelName);
		Assert.Equal(7L, new GoogleGameService().GetMyScore(GoogleGameLeaderboardScoreTimeScope.AllTime, "LEADERBOARD_ID_EASY").Value);
	}

	[Fact]
	public void RatingPromptOnceWhenScoredInAllFour()
	{
		var s = new Session();
		foreach (string level in Scenes.Levels.Take(3))
		{
			UserdataStorage.setHighScore(1, level);
		}
		string[] quit = { "send GameMenuRelay quitToMenu", "wait 1" };
		s.Play("Game-Easy");
		Assert.DoesNotContain("Having Fun?", s.Run(quit));
		UserdataStorage.setHighScore(1, "Game-Zombie");
		s.Play("Game-Easy");
		Assert.Contains("[dialog] Having Fun?: Please rate our game", s.Run(quit));
		Assert.False(UserdataStorage.hasNeverPreviouslyRated());
		s.Play("Game-Easy");
		Assert.DoesNotContain("Having Fun?", s.Run(quit));
	}

	[Fact]
	public void HiddenMusicButtonPlaysNextClip()
	{
		var s = new Session();
		s.Play("Game-Medium");
		Assert.NotNull(GameObject.Find("music_button"));
		Assert.Contains("[audio] next clip in Game (2)", s.Run("send GameMenuRelay changeMusic"));
	}

	[Fact]
	public void NetMesh()
	{
		var s = new Session();
		s.Play("Game-Easy");
		GameObject net = GameObject.Find("net");
		Mesh m = net.GetComponent<MeshFilter>().mesh;
		Assert.Equal(84, m.vertexCount);
		Assert.Equal(m.vertices, m.normals);
		Assert.Equal(new Vector3(0f, 0f, 1.714f), m.vertices[0]);
		Assert.Equal(new Vector2(0f, 0f), m.uv[0]);
		Assert.Equal(1f, m.uv[6].x, 0.001f);
		Assert.Equal(1f, m.uv[83].y, 0.001f);
		Assert.Equal(504, m.triangles.Length);
		Assert.All(m.triangles, t => Assert.InRange(t, 0, 83));
		Func<IEnumerable<int>, string> k = v => string.Join(",", v.OrderBy(x => x));
		var tris = Enumerable.Range(0, 168).Select(t => k(m.triangles.Skip(3 * t).Take(3))).ToList();
		// Each quad of the ring, the last column's closing on column 0 too, is two triangles.
		for (int r = 0; r < 6; r++)
		{
			for (int c = 0; c < 12; c++)
			{
				int a = r * 12 + c, b = r * 12 + (c + 1) % 12;
				Assert.Contains(k(new[] { a, b, a + 12 }), tris);
				Assert.Contains(k(new[] { b, b + 12, a + 12 }), tris);
			}
		}
		var cloth = net.GetComponent<InteractiveCloth>();
		Assert.Same(m, cloth.mesh);
		Assert.Equal(Enumerable.Range(0, 4).Select(r => GameObject.Find("rim_" + r).collider), cloth.attached);
		Assert.True(net.GetComponent<ClothRenderer>().enabled);
		Assert.False(net.GetComponent<MeshRenderer>().enabled);
	}

	[Fact]
	public void ListedDevicesDrawPlainNet()
	{
		foreach (string model in new[] { "samsung SCH-I800", "samsung GT-P3113", "samsung Galaxy Nexus", "samsung Nexus 10" })
		{
			var s = new Session();
			Host.SetDeviceModel(model);
			s.Play("Game-Easy");
			GameObject net = GameObject.Find("net");
			Assert.False(net.GetComponent<ClothRenderer>().enabled, model);
			Assert.True(net.GetComponent<MeshRenderer>().enabled, model);
		}
	}

	// Enters the level from the menu, a frame at a time; returns the time of its load.
	static float Enter(Session s, string level)
	{
		s.Run("wait 3", "send level_" + level + " OnClick", "send level_" + level + " OnClick");
		while (Application.loadedLevelName == "MenuScene")
		{
			s.Run("wait 0.01");
		}
		return Time.time;
	}

	// Runs 20 s from the load at t0 a frame at a time, noting when each Animator (car or zombie)
	// was first and last seen.
	static Dictionary<Animator, float[]> Watch(Session s, float t0, Action<Animator> met)
	{
		var seen = new Dictionary<Animator, float[]>();
		while (Time.time < t0 + 20f)
		{
			s.Run("wait 0.01");
			foreach (Animator a in Object.FindObjectsOfType<Animator>())
			{
				if (!seen.ContainsKey(a))
				{
					seen[a] = new[] { Time.time - t0, 0f };
					met(a);
				}
				seen[a][1] = Time.time - t0;
			}
		}
		return seen;
	}

	// First sightings: after the initial delay of 1 s, then 3 to 6 s apart.
	static void Spaced(Dictionary<Animator, float[]> seen)
	{
		float[] t = seen.Values.Select(v => v[0]).OrderBy(v => v).ToArray();
		Assert.InRange(t[0], 1f, 1.05f);
		for (int i = 1; i < t.Length; i++)
		{
			Assert.InRange(t[i] - t[i - 1], 3f, 6.05f);
		}
	}

	// What the other body's speed was at the first contact (before this object's own handlers).
	internal class Probe : MonoBehaviour
	{
		public Vector3 velocity;
		void OnCollisionEnter(Collision c) { if (velocity == Vector3.zero) velocity = c.rigidbody.velocity; }
	}

	[Fact]
	public void SceneryOnImpossible()
	{
		var s = new Session();
		var names = new List<string>();
		var seen = Watch(s, Enter(s, "impossible"), a =>
		{
			names.Add(a.transform.parent.name);
			Assert.Equal(new[] { "start" }, a.triggers);
			Assert.Contains(a.transform.FindChild("car").renderer.material.color, Object.FindObjectOfType<CarSpawnerBehavior>().car_colors);
		});
		Spaced(seen);
		Assert.Equal(new[] { "sedan(Clone)", "truck(Clone)" }, names.Distinct().OrderBy(n => n));
		Assert.All(seen.Values.Where(v => v[1] < 19.9f), v => Assert.Equal(4f, v[1] - v[0], 0.02f));
		// Colours go on each car's own material, never on the prefab's.
		Assert.All(Object.FindObjectOfType<CarSpawnerBehavior>().m_car_data, d => Assert.Equal(Color.white, d.car_prefab.transform.FindChild("car").FindChild("car").renderer.sharedMaterial.color));

		// The trail's particles follow the ball model's scale: 3.15 when ready, 1 after the shot.
		ParticleSystem trail = Object.FindObjectOfType<ParticleScaler>().particleSystem;
		Assert.Equal(0.315f, trail.startSize, 0.001f);
		// A swipe 6 degrees past the aim passes beside the hoop and knocks on the backboard below it.
		// A ball that sounds its own knocks meets the board, which has no rigidbody, at the same speed.
		Probe probe = GameObject.Find("backboard").AddComponent<Probe>();
		TriggerVolumeBySpeed own = PlayTests.Ready().AddComponent<TriggerVolumeBySpeed>();
		own.SoundGroup = "ball_thud";
		own.peak_volume_speed = 25f;
		string o = s.Shoot(true, 0.1f);
		string thud = Mathf.Pow(probe.velocity.magnitude / 25f, 2.5f).ToString("0.00", CultureInfo.InvariantCulture);
		Assert.Contains("[audio] play backboard_hit at 1.00", o);
		Assert.Contains("[audio] play backboard_thud at " + thud, o);
		Assert.Contains("[audio] play ball_thud at " + thud, o);
		Assert.Equal(0.1f, trail.startSize, 0.001f);

		// The score effect draws with a private copy of its material, at queue 4001.
		s.Shoot(true);
		Renderer sparks = GameObject.Find("sparks").renderer;
		Material prefab = Object.FindObjectOfType<HitSensorBehavior>().particle_effect.transform.FindChild("sparks").renderer.sharedMaterial;
		Assert.Equal(4001, sparks.sharedMaterial.renderQueue);
		Assert.Equal(2000, prefab.renderQueue);

		s.Run("send bird becomeDeath", "wait 0.1");
		Assert.Null(GameObject.Find("bird"));
	}

	[Fact]
	public void ZombiesAndSway()
	{
		var s = new Session();
		float t0 = Enter(s, "zombie");
		// The scenery's sway starts at a random time within its clip.
		s.Run("wait 0.01");
		AnimationState sway = GameObject.Find("scenery").animation["sway"];
		Assert.True(sway.enabled);
		Assert.InRange(sway.time - 1f / 60f, 0.01f, sway.length);
		var names = new List<string>();
		var seen = Watch(s, t0, a =>
		{
			names.Add(a.transform.parent.name);
			Assert.Contains(string.Join(",", a.triggers), new[] { "start_1", "start_2", "start_3" });
			Assert.True(a.transform.parent.animation.isPlaying);
		});
		Spaced(seen);
		Assert.Equal(new[] { "zombie_a(Clone)", "zombie_b(Clone)" }, names.Distinct().OrderBy(n => n));
	}
}
