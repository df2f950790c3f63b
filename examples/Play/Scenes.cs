// The example host's scenes and prefabs: what the game's Unity scene and prefab files hold, built in
// code with the names, components and wiring the scripts look up. Art is blank placeholders.
using UnityEngine;

/// <summary>
/// Register builds each prefab once into static fields, then registers one builder per scene. A
/// builder runs each time its scene loads, creating fresh objects with Make and handing the stored
/// prefabs to the game's components by reference.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// Register adds a scene for each of these names, and SelectLevel's level_name ("Game-" plus
	/// the button text) must match one; the five-character "Game-" prefix is what
	/// AchievementsMapping.getKey removes.
	/// </summary>
	public static readonly string[] Levels = { "Game-Easy", "Game-Medium", "Game-Impossible", "Game-Zombie" };

	// One level is 321 pixels along the carousel: five of LevelScrollviewBehavior's 64.2 steps.
	const float LevelSpacing = 321f;

	/// <summary>
	/// Filled by Register and read by the scene builders, so no level may load before Register has
	/// run.
	/// </summary>
	static GameObject menuPrefab, gameMenuPrefab, ballPrefab, effectPrefab;
	static GameObject[] carPrefabs, zombiePrefabs;

	/// <summary>
	/// Builds the prefabs and registers a builder for every scene the game loads. Call after Host.Reset.
	/// </summary>
	public static void Register()
	{
		// Reset runs before routing so each Register starts from MasterAudio's reset state; voice
		// lines go to the DIALOG bus, effects and ambience to SFX.
		MasterAudio.Reset();
		foreach (string voice in new[] { "congrats_positive_vo", "shot_miss_ridicules", "streak_broken" })
		{
			MasterAudio.RouteGroupToBus(voice, "DIALOG");
		}
		foreach (string sfx in new[] { "press_play", "ticker_increase", "shoot_banner_popup", "high_score", "Applause", "backboard_hit", "backboard_thud",
			"ambience_loop_bedroom", "ambience_loop_city_park", "ambience_loop_city_street", "ambience_loop_zombie" })
		{
			MasterAudio.RouteGroupToBus(sfx, "SFX");
		}

		// Each template is built once here, passed through Host.MarkPrefab, and the returned
		// object is the one that scenes refer to.
		menuPrefab = Host.MarkPrefab(BuildMenu());
		gameMenuPrefab = Host.MarkPrefab(BuildGameMenu());
		ballPrefab = Host.MarkPrefab(BuildBall());
		effectPrefab = Host.MarkPrefab(BuildEffect());
		// The order of carPrefabs sets the weights given in Game: the sedan gets 1 and the truck
		// 2.
		carPrefabs = new[] { Host.MarkPrefab(BuildCar("sedan")), Host.MarkPrefab(BuildCar("truck")) };
		zombiePrefabs = new[] { Host.MarkPrefab(BuildZombie("zombie_a")), Host.MarkPrefab(BuildZombie("zombie_b")) };

		Host.RegisterScene("Splash", Splash);
		// A builder runs on every load of its scene, so each creates its own objects.
		Host.RegisterScene("Startup", () => Make("LifeCycleManager", null).AddComponent<LifeCycleManager>());
		Host.RegisterScene("MenuScene", () =>
		{
			Make("MenuBuilder", null).AddComponent<MenuBuilder>().menu_system_prefab = menuPrefab;
			Make("InputHandler", null).AddComponent<InputHandlerBehavior>();
		});
		foreach (string level in Levels)
		{
			// The copy gives each lambda its own variable, so every level scene calls Game with
			// its own name.
			string name = level;
			Host.RegisterScene(name, () => Game(name));
		}
	}

	/// <summary>
	/// Parenting happens before the position is set, so x, y and z are local to the parent, or
	/// world coordinates when there is none.
	/// </summary>
	static GameObject Make(string name, GameObject parent, float x = 0f, float y = 0f, float z = 0f)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
		{
			go.transform.parent = parent.transform;
		}
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	/// <summary>
	/// Widgets take x and y only and sit at local z 0.
	/// </summary>
	static T Widget<T>(string name, GameObject parent, float x = 0f, float y = 0f) where T : UIWidget
	{
		return Make(name, parent, x, y).AddComponent<T>();
	}

	static UILabel Label(string name, GameObject parent, string text, float y = 0f)
	{
		UILabel label = Widget<UILabel>(name, parent, 0f, y);
		label.text = text;
		return label;
	}

	/// <summary>
	/// Adds one empty clip per name, and the first becomes the default clip; the returned Animation
	/// lets callers reach the clip or enumerate its states.
	/// </summary>
	static Animation Clips(GameObject go, params string[] names)
	{
		Animation animation = go.AddComponent<Animation>();
		foreach (string name in names)
		{
			AnimationClip clip = new AnimationClip();
			clip.name = name;
			animation.AddClip(clip, name);
			if (animation.clip == null)
			{
				animation.clip = clip;
			}
		}
		return animation;
	}

	/// <summary>
	/// Tweens start disabled, so none runs until a script enables or plays it.
	/// </summary>
	static T Tween<T>(GameObject go, float duration) where T : UITweener
	{
		T tween = go.AddComponent<T>();
		tween.duration = duration;
		tween.enabled = false;
		return tween;
	}

	/// <summary>
	/// The three textures differ only by name, so output shows which one the splash picked for the
	/// screen and device model set in Main.
	/// </summary>
	static void Splash()
	{
		SplashManagerBehavior splash = Make("SplashManager", null).AddComponent<SplashManagerBehavior>();
		splash.splash_texture = Widget<UITexture>("splash", splash.gameObject);
		splash.splash_time = 2f;
		splash.ipad_texture = new Texture { name = "splash_tablet" };
		splash.iphone_texture = new Texture { name = "splash_short" };
		splash.iphone5_texture = new Texture { name = "splash_tall" };
	}

	/// <summary>
	/// Builds the main menu template: a UIRoot with its UI camera, and a MenuRelay holding
	/// references to the main, options, credits and load-screen panels that are built under the
	/// root.
	/// </summary>
	static GameObject BuildMenu()
	{
		GameObject root = Make("Menu", null);
		root.AddComponent<UIRoot>();
		Camera ui = Make("UI Camera", root).AddComponent<Camera>();
		ui.orthographic = true;
		ui.orthographicSize = 1f;
		MenuRelay relay = Make("MenuRelay", root).AddComponent<MenuRelay>();
		relay.m_menu_base = root;
		relay.background_layers = new[] { Make("background_sky", root), Make("background_court", root) };

		GameObject main = Make("main_menu", root);
		Clips(main, "mainMenu_out");
		relay.m_main_menu = main;
		Label("title", main, "Basketball", 400f);

		GameObject view = Make("level_scrollview", main);
		view.AddComponent<UIPanel>();
		view.AddComponent<UIScrollView>();
		LevelScrollviewBehavior carousel = view.AddComponent<LevelScrollviewBehavior>();
		relay.m_level_scrollview = view;
		GameObject grid = Make("grid", view);
		UICenterOnChild centerer = grid.AddComponent<UICenterOnChild>();

		// Left to right Medium, Zombie, Impossible, Easy, the first one level right of the centre:
		// spin slides one level, then one more for each level after the last chosen one.
		string[] names = { "Easy", "Medium", "Impossible", "Zombie" };
		// Worked positions: Medium at 1 × 321 = 321, Zombie at 642, Impossible at 963, Easy at 4 ×
		// 321 = 1284.
		float[] slots = { 4f, 1f, 3f, 2f };
		GameObject[] buttons = new GameObject[names.Length];
		for (int i = 0; i < names.Length; i++)
		{
			// Object names are lower case, such as level_easy, while level_name keeps the capitals
			// used in Levels.
			GameObject button = Make("level_" + names[i].ToLower(), grid, slots[i] * LevelSpacing);
			SelectLevel select = button.AddComponent<SelectLevel>();
			select.m_menu_relay = relay;
			select.m_center_parent = centerer;
			select.level_name = "Game-" + names[i];
			UILabel text = Label("level_text", button, names[i], -120f);
			// The level text rises from -150 to its resting -120, where Label placed it, while its
			// alpha goes from 0 to 1, both over 0.3 s.
			TweenPosition rise = Tween<TweenPosition>(text.gameObject, 0.3f);
			rise.from = new Vector3(0f, -150f, 0f);
			rise.to = new Vector3(0f, -120f, 0f);
			TweenAlpha appear = Tween<TweenAlpha>(text.gameObject, 0.3f);
			appear.from = 0f;
			appear.to = 1f;
			Label("enter_label", button, "Tap to play", -170f);
			GameObject platform = Widget<UISprite>("platform", button).gameObject;
			Widget<UISprite>("prop", platform);
			UISprite ball = Widget<UISprite>("ball", platform, 0f, 84f);
			// Bounce, squash and shadow slide share a 0.4 s duration so they can play in step: the
			// ball rises from 84 to 130 and grows from 80 to 100 tall while its shadow moves from
			// 73 to 60.
			TweenPosition bounce = Tween<TweenPosition>(ball.gameObject, 0.4f);
			bounce.from = new Vector3(0f, 84f, 0f);
			bounce.to = new Vector3(0f, 130f, 0f);
			TweenHeight squash = Tween<TweenHeight>(ball.gameObject, 0.4f);
			squash.from = 80;
			squash.to = 100;
			UISprite shadow = Widget<UISprite>("ball shadow", platform, 73f);
			TweenPosition slide = Tween<TweenPosition>(shadow.gameObject, 0.4f);
			slide.from = new Vector3(73f, 0f, 0f);
			slide.to = new Vector3(60f, 0f, 0f);
			buttons[i] = button;
		}
		// The carousel and the relay receive the same button array.
		carousel.m_play_buttons = buttons;
		carousel.m_menu_relay = relay;
		relay.m_play_buttons = buttons;

		UISprite challenge = Widget<UISprite>("challenge_button", main, -300f, -400f);
		challenge.spriteName = "hoops_main_btn_challenge";
		relay.m_challenge_button_sprite = challenge;
		relay.m_challenge_button_label = Label("challenge_label", challenge.gameObject, "Challenges");
		relay.m_challenge_badge = Make("challenge_badge", challenge.gameObject, 60f, 40f);
		Label("badge_count", relay.m_challenge_badge, "0");
		relay.m_score_button_sprite = Widget<UISprite>("score_button", main, 300f, -400f);

		GameObject options = Make("options_menu", root);
		Clips(options, "optionsMenu_out");
		Label("options_title", options, "Options", 400f);
		Label("music_label", options, "Music", 100f);
		relay.m_music_slider = Make("music_slider", options, 0f, 50f).AddComponent<UISlider>();
		Label("sound_label", options, "Sound", -50f);
		relay.m_sfx_slider = Make("sfx_slider", options, 0f, -100f).AddComponent<UISlider>();
		// The delegates find musicChanged and soundChanged on the relay by name, so renaming those
		// methods breaks the link without a compile error.
		relay.m_music_slider.onChange.Add(new EventDelegate(relay, "musicChanged"));
		relay.m_sfx_slider.onChange.Add(new EventDelegate(relay, "soundChanged"));
		// Options and credits start inactive, so Find, and with it the send command, cannot reach
		// their objects until they are shown.
		options.SetActive(false);
		relay.m_options_menu = options;

		GameObject credits = Make("credits_menu", root);
		GameObject roll = Make("credits_scroll", credits);
		roll.AddComponent<UIPanel>();
		roll.AddComponent<UIScrollView>();
		AutoScroll scroll = roll.AddComponent<AutoScroll>();
		scroll.scroll_speed = 1f;
		string[] lines = { "Credits", "Design", "Programming", "Art", "Music and sound", "Thanks for playing" };
		for (int i = 0; i < lines.Length; i++)
		{
			// Each credit sits 200 below the one before, from -600 down to -1600; final_entry ends
			// as the last label, the thanks line.
			scroll.final_entry = Label("credit_" + i, roll, lines[i], -600f - 200f * i).gameObject;
		}
		credits.SetActive(false);
		relay.m_credits_menu = credits;

		UISprite load = Widget<UISprite>("load_screen", root);
		// The load screen starts fully transparent and inactive, with its collider off; its fade
		// takes alpha from 0 to 1 over 0.5 s.
		load.alpha = 0f;
		TweenAlpha fade = Tween<TweenAlpha>(load.gameObject, 0.5f);
		fade.from = 0f;
		fade.to = 1f;
		load.gameObject.AddComponent<BoxCollider>().enabled = false;
		load.gameObject.SetActive(false);
		relay.m_load_screen = load;
		// Scaled last: a child given a parent keeps its world scale, as in Unity.
		root.transform.localScale = Vector3.one * (2f / 1024f);
		return root;
	}

	/// <summary>
	/// Builds the in-game HUD template, whose GameMenuRelay holds the UI camera, score, wind and
	/// best-score displays and the overlays the game shows.
	/// </summary>
	static GameObject BuildGameMenu()
	{
		GameObject root = Make("GameMenu", null);
		root.AddComponent<UIRoot>();
		GameMenuRelay relay = Make("GameMenuRelay", root).AddComponent<GameMenuRelay>();
		relay.m_root = root;
		Camera ui = Make("UI Camera", root).AddComponent<Camera>();
		ui.orthographic = true;
		ui.orthographicSize = 1f;
		relay.m_ui_camera = ui;
		GameObject hud = Make("hud", root);
		relay.m_hud = hud;
		relay.m_wind_display = Label("wind_label", hud, "0.00", 450f);
		relay.m_wind_arrow = Widget<UISprite>("wind_arrow", hud, 0f, 400f);
		relay.m_score_display = Label("score_label", hud, "0", 350f);
		Clips(relay.m_score_display.gameObject, "score_pop");
		relay.m_best_score_display = Label("best_label", hud, "0", 300f);
		// The fps label starts empty, so show leaves it out until something writes to it.
		Label("fps", hud, "", -480f).gameObject.AddComponent<HUDFPS>();
		relay.m_swipe_rotation_base = Make("swipe_base", hud);
		relay.m_share_button = Make("share_button", hud, 300f, 450f);
		// Share button, tutorial, motivator and the new-high-score banner all start hidden.
		relay.m_share_button.SetActive(false);
		relay.m_hidden_music_button = Make("music_button", hud, -300f, 450f);
		relay.m_tutorial = Label("tutorial", hud, "Swipe the ball up to shoot", -300f).gameObject;
		relay.m_tutorial.SetActive(false);
		relay.m_motivator = Label("motivator", hud, "Shoot!", -300f).gameObject;
		relay.m_motivator.SetActive(false);
		GameObject record = Label("new_hiscore", hud, "New high score!", 200f).gameObject;
		Clips(record, "newhighscore");
		Make("confetti", record).AddComponent<ParticleSystem>();
		record.SetActive(false);
		relay.m_new_hiscore_indicator = record;
		// The same 2/1024 scale as the menu, set after every child is attached for the same
		// reason.
		root.transform.localScale = Vector3.one * (2f / 1024f);
		return root;
	}

	static GameObject BuildBall()
	{
		GameObject ball = Make("ball", null);
		ball.AddComponent<SphereCollider>().radius = 0.25f;
		Rigidbody body = ball.AddComponent<Rigidbody>();
		// Kinematic with gravity off, so physics alone does not move the ball.
		body.isKinematic = true;
		body.useGravity = false;
		ball.AddComponent<BallBehavior>();
		GameObject model = Make("ball_easy", ball);
		TweenScale grow = Tween<TweenScale>(model, 1f);
		// Goes from 3.15 × 3.15 × 2 down to unit scale over 1 s once enabled.
		grow.from = new Vector3(3.15f, 3.15f, 2f);
		grow.to = new Vector3(1f, 1f, 1f);
		GameObject trail = Make("trail", ball);
		trail.AddComponent<ParticleSystem>().startSize = 0.1f;
		trail.AddComponent<ParticleScaler>().scale_target = model;
		return ball;
	}

	static GameObject BuildEffect()
	{
		GameObject effect = Make("score_effect", null);
		effect.AddComponent<SetRenderQueue>();
		GameObject sparks = Make("sparks", effect);
		sparks.AddComponent<ParticleSystem>();
		sparks.AddComponent<MeshRenderer>().sharedMaterial = new Material("sparks");
		return effect;
	}

	/// <summary>
	/// Root, rig and mesh: the root takes the variant's name, the Animator rig and the mesh under
	/// it are both named car, and the mesh's material carries the variant name.
	/// </summary>
	static GameObject BuildCar(string name)
	{
		GameObject car = Make(name, null);
		GameObject rig = Make("car", car);
		rig.AddComponent<Animator>();
		Make("car", rig).AddComponent<MeshRenderer>().material = new Material(name);
		return car;
	}

	static GameObject BuildZombie(string name)
	{
		GameObject zombie = Make(name, null);
		// Clips last a while, as art's do, so a played one can be seen running.
		foreach (AnimationState state in Clips(zombie, "shamble", "lurch"))
		{
			// Enumerating an Animation yields its AnimationStates, so this gives both clips a
			// length of 2 s.
			state.clip.length = 2f;
		}
		Make("zombie", zombie).AddComponent<Animator>();
		return zombie;
	}

	/// <summary>
	/// Builds one level scene: camera, GameManager with its prefab references, the hoop and net,
	/// hit and floor sensors, backboard, wind, scenery and the level's hazards.
	/// </summary>
	static void Game(string level)
	{
		// At (0, 1, -10), facing +z toward the net at z 10.
		Camera camera = Make("Main Camera", null, 0f, 1f, -10f).AddComponent<Camera>();
		camera.fieldOfView = 60f;
		GameManagerBehavior manager = Make("GameManager", null).AddComponent<GameManagerBehavior>();
		manager.main_camera = camera;
		manager.ball_launch_position = Vector3.zero;
		manager.ball_prototype = ballPrefab;
		manager.game_menu_prototype = gameMenuPrefab;
		Make("InputHandler", null).AddComponent<InputHandlerBehavior>();

		// A shot aimed at the wind comes down through the hoop at the launch point's x, at the
		// net's depth and hoop height (the net's height plus the level's offset).
		GameObject net = Make("net", null, 0f, 3f, 10f);
		net.AddComponent<MeshFilter>();
		net.AddComponent<MeshRenderer>().enabled = false;
		net.AddComponent<InteractiveCloth>();
		net.AddComponent<ClothRenderer>();
		MeshNetBehavior mesh = net.AddComponent<MeshNetBehavior>();
		// The rim, at hoop height, is wide across: the wind leaves an aimed ball up to about a unit to
		// the side there.
		float offset = level == "Game-Easy" ? 0.5f : level == "Game-Impossible" ? 1f : 0.75f;
		// Four spheres at 0°, 90°, 180° and 270° on an ellipse 1.6 across and 0.8 deep, at the
		// offset height; i = 1 gives about (0, offset, 0.8), so the Easy rim is at world y 3.5.
		mesh.rim_objects = new GameObject[4];
		for (int i = 0; i < 4; i++)
		{
			float angle = Mathf.PI * 0.5f * i;
			mesh.rim_objects[i] = Make("rim_" + i, net, 1.6f * Mathf.Cos(angle), offset, 0.8f * Mathf.Sin(angle));
			mesh.rim_objects[i].AddComponent<SphereCollider>().radius = 0.1f;
			mesh.rim_objects[i].tag = "Hoop";
		}
		manager.m_net = mesh;

		// Placed 0.2 below the rim: for Easy 3 + 0.5 - 0.2 = 3.3, and at 0.4 tall it spans 3.1 to
		// 3.5, up to the rim.
		GameObject hit = Make("hit_sensor", null, 0f, 3f + offset - 0.2f, 10f);
		BoxCollider hitBox = hit.AddComponent<BoxCollider>();
		hitBox.isTrigger = true;
		hitBox.size = new Vector3(2f, 0.4f, 1f);
		HitSensorBehavior sensor = hit.AddComponent<HitSensorBehavior>();
		sensor.particle_effect = effectPrefab;
		sensor.particle_offset = new Vector3(0f, -0.5f, 0f);

		GameObject floor = Make("floor_sensor", null, 0f, -6f, 10f);
		BoxCollider floorBox = floor.AddComponent<BoxCollider>();
		floorBox.isTrigger = true;
		// Wide enough to catch every ball that falls, wherever it lands.
		floorBox.size = new Vector3(1e5f, 1f, 1e5f);
		floor.AddComponent<FloorSensorBehavior>();

		// Right behind the rim and reaching well below it, where a ball that passes beside the hoop
		// comes down.
		GameObject board = Make("backboard", null, 0f, 1.5f, 11f);
		// Centred at y 1.5 and 9 tall, it spans -3 to 6; from z 10.9 to 11.1 it lies just past the
		// rim's far edge at 10.8.
		board.AddComponent<BoxCollider>().size = new Vector3(4f, 9f, 0.2f);
		TagSensitiveSoundTrigger knock = board.AddComponent<TagSensitiveSoundTrigger>();
		// Both sound groups sit on the same collider; the knock reacts only to Ball-tagged
		// objects, and both groups were routed to the SFX bus in Register.
		knock.tag_sensitivity = "Ball";
		knock.sound_group = "backboard_hit";
		TriggerVolumeBySpeed thud = board.AddComponent<TriggerVolumeBySpeed>();
		thud.SoundGroup = "backboard_thud";
		thud.peak_volume_speed = 25f;
		manager.m_backboard = board;

		ParticleSystem wind = Make("wind_particles", null, 0f, 5f, 5f).AddComponent<ParticleSystem>();
		manager.m_wind_particles = wind;

		GameObject scenery = Make("scenery", null, 0f, 0f, 20f);
		// sway is the only clip and so the default, which is what lets its length be set in the
		// same statement.
		Clips(scenery, "sway").clip.length = 4f;
		scenery.AddComponent<RandomAnimationOffset>();
		Make("bird", null, -5f, 8f, 15f).AddComponent<DestroyerOfWorlds>();

		// Impossible adds cars and Zombie adds zombies; Easy and Medium get neither.
		if (level == "Game-Impossible")
		{
			CarSpawnerBehavior cars = Make("car_spawner", null).AddComponent<CarSpawnerBehavior>();
			cars.initial_delay = 1f;
			cars.time_between_cars = new Vector2(3f, 6f);
			cars.car_colors = new[] { new Color(0.8f, 0.1f, 0.1f), new Color(0.1f, 0.2f, 0.8f), Color.white };
			cars.m_car_data = new CarSpawnerBehavior.CarData[carPrefabs.Length];
			for (int i = 0; i < carPrefabs.Length; i++)
			{
				cars.m_car_data[i] = new CarSpawnerBehavior.CarData();
				cars.m_car_data[i].car_prefab = carPrefabs[i];
				// The weights grow with index, giving the sedan 1 and the truck 2.
				cars.m_car_data[i].relative_probability = i + 1f;
			}
		}
		else if (level == "Game-Zombie")
		{
			ZombieManager zombies = Make("zombie_manager", null).AddComponent<ZombieManager>();
			zombies.initial_delay = 1f;
			zombies.time_between_zombies = new Vector2(3f, 6f);
			zombies.zombie_prototypes = zombiePrefabs;
		}
	}
}
