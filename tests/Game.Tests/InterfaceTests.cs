/*
 * These tests build small NGUI hierarchies by hand (panels, scroll views, sprites, tweens,
 * sliders) and attach the menu behaviours to them. Host then steps frames or sends input messages,
 * and the tests check sprite depths, positions, alphas, labels and stored or applied volumes.
 * MasterAudio keeps its state apart from Host, so the tests that touch audio reset it as well.
 */
using Guts.Coroutines;
using UnityEngine;
using Xunit;

// The menu's interface code on the NGUI and MasterAudio stand-ins.
public class InterfaceTests
{
	/// <summary>
	/// A null parent leaves the node at the root.
	/// </summary>
	static GameObject Node(string name, Transform parent)
	{
		var go = new GameObject(name);
		if (parent != null) go.transform.parent = parent;
		return go;
	}

	static T Add<T>(GameObject go) where T : Component { return go.AddComponent<T>(); }

	/// <summary>
	/// Builds the child layout the carousel looks up by name: level_text with a label and two
	/// tweens, enter_label, and a platform holding prop, ball and ball shadow sprites.
	/// </summary>
	static GameObject Button(Transform grid, float x)
	{
		var b = Node("button", grid);
		b.transform.localPosition = new Vector3(x, 0, 0);
		var text = Node("level_text", b.transform);
		Add<UILabel>(text); Add<TweenPosition>(text); Add<TweenAlpha>(text);
		Node("enter_label", b.transform);
		var platform = Node("platform", b.transform);
		Add<UISprite>(platform);
		Add<UISprite>(Node("prop", platform.transform));
		var ball = Node("ball", platform.transform);
		Add<UISprite>(ball); Add<TweenHeight>(ball); Add<TweenPosition>(ball);
		var shadow = Node("ball shadow", platform.transform);
		Add<UISprite>(shadow); Add<TweenPosition>(shadow);
		return b;
	}

	/// <summary>
	/// Walks the slash-separated path down from the button. A name that isn't found leaves t null,
	/// and the depth lookup then throws.
	/// </summary>
	static int Depth(GameObject button, string path)
	{
		Transform t = button.transform;
		foreach (string name in path.Split('/')) t = t.FindChild(name);
		return t.GetComponent<UISprite>().depth;
	}

	[Fact]
	public void LevelCarouselGrowsAndRaisesTheCentredButton()
	{
		Host.Reset();
		UserdataStorage.setLastChosenLevel("Game-Medium");
		var root = Node("root", null);
		var view = Node("view", root.transform);
		Add<UIPanel>(view); Add<UIScrollView>(view);
		var grid = Node("grid", view.transform);
		var centre = Add<UICenterOnChild>(grid);
		var buttons = new GameObject[4];
		for (int i = 0; i < 4; i++) buttons[i] = Button(grid.transform, 321 * i);
		var carousel = Add<LevelScrollviewBehavior>(view);
		carousel.m_play_buttons = buttons;
		root.transform.localScale = Vector3.one * 0.002f;  // as NGUI's root scales the interface

		Host.Frame();
		// Depth 7 on the first frame means button 0 starts with the raised depths.
		Assert.Equal(7, Depth(buttons[0], "platform"));
		Host.Run(1f);  // one level's pass: button 1 comes to the centre
		for (int i = 0; i < 4; i++)
		{
			// The centred button grows to scale 3 and the others stay at 1, checked to three
			// decimal places.
			Assert.Equal(i == 1 ? 3f : 1f, buttons[i].transform.localScale.x, 3);
			// Raised depths are platform 7, prop 8, ball 10 and shadow 9. Lowered ones are 4, 5, 6
			// and 5, so a raised button draws above every lowered one.
			Assert.Equal(i == 1 ? new[] { 7, 8, 10, 9 } : new[] { 4, 5, 6, 5 },
				new[] { Depth(buttons[i], "platform"), Depth(buttons[i], "platform/prop"), Depth(buttons[i], "platform/ball"), Depth(buttons[i], "platform/ball shadow") });
			// Only the centred button shows its level_text.
			Assert.Equal(i == 1, buttons[i].transform.FindChild("level_text").gameObject.activeSelf);
		}

		centre.CenterOn(buttons[3].transform);
		Host.Run(0.1f);
		Assert.Same(buttons[3], centre.centeredObject);
		// With the root scaled by 0.002, the 0.001 world tolerance is half a unit in the view's
		// local space.
		Assert.InRange(buttons[3].transform.position.x, -0.001f, 0.001f);
		Assert.Equal(10, Depth(buttons[3], "platform/ball"));
		// Button 1 drops back to the lowered ball depth once button 3 takes the centre.
		Assert.Equal(6, Depth(buttons[1], "platform/ball"));
	}

	[Fact]
	public void CreditsRiseUntilTheLastEntryIsUpAndStopOnADrag()
	{
		Host.Reset();
		var view = Node("credits", null);
		var panel = Add<UIPanel>(view);
		Add<UIScrollView>(view);
		var last = Node("last", view.transform);
		// The last entry sits 3 units below the top of the view.
		last.transform.localPosition = new Vector3(0, -3, 0);
		var scroll = Add<AutoScroll>(view);
		scroll.final_entry = last;
		scroll.scroll_speed = 1f;

		Host.Run(3f);
		float y = view.transform.localPosition.y;
		// Three seconds at speed 1 would lift the view by 3, so a value between 2.5 and 2.54 shows
		// the scroll stopped once the last entry was up.
		Assert.InRange(y, 2.5f, 2.54f);
		// The panel's clip offset moves against the view, keeping the clipped window in place over
		// the rising content.
		Assert.Equal(-y, panel.clipOffset.y, 4);

		scroll.ResetScrollview();
		Assert.Equal(Vector3.zero, view.transform.localPosition);
		Host.Run(1f);
		// Press, drag and release arrive as the messages NGUI would send. The drag stops the
		// auto-scroll.
		Host.Send(view, "OnPress", true);
		Host.Send(view, "OnDrag", new Vector2(0, 0.25f));
		Host.Send(view, "OnPress", false);
		y = view.transform.localPosition.y;
		Host.Run(1f);
		Assert.Equal(y, view.transform.localPosition.y);
		// About 1 unit from the second of scrolling plus the 0.25 drag gives roughly 1.25, and it
		// holds for the next second.
		Assert.InRange(y, 1.2f, 1.3f);
	}

	[Fact]
	public void VolumeSlidersAreStoredAndApplied()
	{
		Host.Reset();
		// MasterAudio keeps its own state, and Host.Reset doesn't clear it.
		MasterAudio.Reset();
		var relay = Add<MenuRelay>(Node("menu", null));
		relay.m_music_slider = Add<UISlider>(Node("music", null));
		relay.m_sfx_slider = Add<UISlider>(Node("sfx", null));
		relay.m_music_slider.value = 0.7f;
		relay.m_sfx_slider.value = 0.25f;
		relay.musicChanged();
		relay.soundChanged();
		Assert.Equal(0.7f, UserdataStorage.getMusicVolume());
		Assert.Equal(0.25f, UserdataStorage.getSoundVolume());
		Assert.Equal(0.7f, MasterAudio.PlaylistMasterVolume);
		Assert.Equal(0.25f, MasterAudio.GetBusVolume("SFX"));
		// The sound slider sets both the SFX and the DIALOG bus.
		Assert.Equal(0.25f, MasterAudio.GetBusVolume("DIALOG"));
	}

	[Fact]
	public void FpsCounterShowsTheFrameRate()
	{
		Host.Reset();
		var go = Node("fps", null);
		var label = Add<UILabel>(go);
		Add<HUDFPS>(go);
		Host.Run(0.6f);
		// Over 0.6 s the frames arrive at exactly 60 per second, so the label reads 60.00.
		Assert.Equal("60.00 FPS", label.text);
	}

	[Fact]
	public void GoToLevelFadesTheLoadScreenInBeforeTheLevelLoads()
	{
		Host.Reset();
		MasterAudio.Reset();
		var holder = Node("Coroutines", null);
		Object.DontDestroyOnLoad(holder);
		// The Coroutines holder is kept across loads, so routines run through LifeCycleManager
		// outlive the menu scene.
		LifeCycleManager.Coroutines = Add<Coroutines>(holder);
		bool built = false;
		Host.RegisterScene("Game-Easy", () => built = true);

		var menuBase = Node("menu", null);
		var relay = Add<MenuRelay>(menuBase);
		relay.m_main_menu = Node("main", menuBase.transform);
		Add<Animation>(relay.m_main_menu);
		relay.m_options_menu = Node("options", menuBase.transform);
		relay.m_menu_base = menuBase;
		relay.background_layers = new[] { Node("sky", menuBase.transform) };
		relay.m_challenge_button_sprite = Add<UISprite>(Node("challenge", menuBase.transform));
		relay.m_challenge_button_label = Add<UILabel>(relay.m_challenge_button_sprite.gameObject);
		relay.m_score_button_sprite = Add<UISprite>(Node("score", menuBase.transform));
		var screen = Node("load_screen", menuBase.transform);
		relay.m_load_screen = Add<UISprite>(screen);
		// The load screen starts hidden: alpha 0, collider off, and a 0.5 s fade from 0 to 1 that
		// is disabled, on an inactive object.
		relay.m_load_screen.alpha = 0f;
		Add<BoxCollider>(screen).enabled = false;
		var fade = Add<TweenAlpha>(screen);
		fade.from = 0f; fade.to = 1f; fade.duration = 0.5f; fade.enabled = false;
		screen.SetActive(false);
		Host.Frame();
		// The first frame starts the Menu playlist.
		Assert.Equal("Menu", MasterAudio.CurrentPlaylistName);

		relay.GoToLevel("Game-Easy");
		Host.Run(0.25f);
		Assert.False(built);
		Assert.True(screen.activeSelf);
		// At 0.25 s the 0.5 s fade is about half done, so alpha is near 0.5 and the level isn't
		// built yet.
		Assert.InRange(relay.m_load_screen.alpha, 0.4f, 0.6f);
		Host.Run(0.3f);
		// By 0.55 s the fade has ended and the level has loaded.
		Assert.True(built);
		Assert.Equal("Game-Easy", Application.loadedLevelName);
		Assert.False(relay.m_main_menu.activeSelf);
		Assert.Equal(1f, relay.m_load_screen.alpha);
		Host.Run(0.35f);
		// After the load, the screen fades back out and is partway through after 0.35 s.
		Assert.InRange(relay.m_load_screen.alpha, 0.3f, 0.7f);
		Host.Run(0.4f);
		// The menu object is gone once the fade-out ends.
		Assert.Null(GameObject.Find("menu"));
	}
}
