/*
 * Drives the level picker carousel. Each frame it scales and lifts the play buttons by their
 * distance from the world origin. On start, a coroutine steps the scroll view left so it lands
 * near the last chosen level, then the nearest button is highlighted. After that, each time the
 * centering component finishes, the highlight is recomputed a moment later. moveToForeground shows
 * the labels, raises the sprite depths and restarts the ball tweens for the front button, and
 * resets every other button to a static pose.
 */
using UnityEngine;
using System.Collections;

public class LevelScrollviewBehavior : MonoBehaviour
{
	private UIScrollView m_view;
	private UICenterOnChild m_centerer;
	public GameObject[] m_play_buttons;
	public MenuRelay m_menu_relay;
	
	/// <summary>
	/// Local x scale of the first button, used as the base for every button's uniform scale in
	/// Update; m_play_buttons needs at least one entry.
	/// </summary>
	private float initial_button_scale;
	
	// Use this for initialization
	void Start ()
	{
		m_centerer = GetComponentInChildren<UICenterOnChild> ();
		m_view = GetComponent<UIScrollView> ();

		// Each time the scroll view finishes centering on a child, onCentered schedules
		// highlightButton.
		m_centerer.onFinished += onCentered;

		initial_button_scale = m_play_buttons [0].transform.localScale.x;

		// The first button is highlighted before the spin coroutine starts moving the view.
		moveToForeground (m_play_buttons [0]);

		StartCoroutine ("spin");
	}

	/// <summary>
	/// Each block moves the view 5 × 64.2 = 321 units left in 0.01 s steps. The first block always
	/// runs, and each later block runs only if the last chosen level is not the one where scrolling
	/// stops: "Game-Medium" stops after 1 block, "Game-Zombie" after 2, "Game-Impossible" after 3,
	/// and any other value runs all 4 (1284 units).
	/// </summary>
	IEnumerator spin ()
	{
		float move_step = 64.2f;
		float time_between_steps = 0.01f;
		int steps_per_level = 5;
	
		// Waits a quarter second before the first step.
		yield return new WaitForSeconds(0.25f);
	
		for (int i = 0; i < steps_per_level; ++i) {
			m_view.MoveRelative(new Vector3(-move_step, 0.0f, 0.0f));
			yield return new WaitForSeconds(time_between_steps);
		}
		
		if (UserdataStorage.getLastChosenLevel() != "Game-Medium") {

			for (int i = 0; i < steps_per_level; ++i) {
				m_view.MoveRelative(new Vector3(-move_step, 0.0f, 0.0f));
				yield return new WaitForSeconds(time_between_steps);
			}
		
			if (UserdataStorage.getLastChosenLevel() != "Game-Zombie") {
				
				for (int i = 0; i < steps_per_level; ++i) {
					m_view.MoveRelative(new Vector3(-move_step, 0.0f, 0.0f));
					yield return new WaitForSeconds(time_between_steps);
				}
				
				if (UserdataStorage.getLastChosenLevel() != "Game-Impossible") {
					
					for (int i = 0; i < steps_per_level; ++i) {
						m_view.MoveRelative(new Vector3(-move_step, 0.0f, 0.0f));
						yield return new WaitForSeconds(time_between_steps);
					}
				}
			}
		}

		// Once scrolling stops, the button nearest the origin is brought to the foreground.
		highlightButton ();
	}

	// MonoBehaviour

	void Update ()
	{

		foreach (var obj in m_play_buttons) {

			// World-space distance from the origin is used as the distance to the centre.
			float distToCenter = obj.transform.position.magnitude;
			// SmoothStep clamps its fraction to 0..1, so the scale factor is 3 at distance 0, 2 at
			// 0.3, and 1 at 0.6 or beyond.
			float scale = Mathf.SmoothStep (1.0f, 3.0f, (0.6f - distToCenter) / 0.6f); 
            
			obj.transform.localScale = new Vector3 (initial_button_scale * scale, initial_button_scale * scale, initial_button_scale * scale);
			// Lifts the button from y 0 at the origin to 5 at distance 2 or more; for example,
			// distance 1 gives 2.5.
			float newY = Mathf.SmoothStep (0.0f, 5.0f, distToCenter / 2.0f);

			// Only local y is replaced; x and z are kept as they are.
			obj.transform.localPosition = new Vector3 (obj.transform.localPosition.x, newY, obj.transform.localPosition.z);
		}
	}

	private void highlightButton ()
	{
		// Starts above any expected distance. The strict < keeps the earliest button on ties, and
		// index 0 stays chosen if no button is closer.
		float closestToCenter = 100000.0f;
		int closestIndex = 0;
		for (int i = 0; i < m_play_buttons.Length; ++i) {

			float distToCenter = m_play_buttons [i].transform.position.magnitude;

			if (distToCenter < closestToCenter) {
				closestToCenter = distToCenter;
				closestIndex = i;
			}
		}

		moveToForeground (m_play_buttons [closestIndex]);
	}

	private void onCentered ()
	{
		// Runs highlightButton 0.01 s later instead of from inside the centering callback.
		Invoke ("highlightButton", 0.01f);
	}

	private void moveToForeground (GameObject front_button)
	{
		// put the current selected level in foreground
		for (int i = 0; i < m_play_buttons.Length; ++i) {
		
			// Every button must have children named level_text, enter_label and platform, and
			// platform must hold ball, ball shadow and prop; a missing child makes FindChild
			// return null and the .gameObject access throw.
			GameObject level_text = m_play_buttons [i].transform.FindChild ("level_text").gameObject;
			GameObject enter_text = m_play_buttons [i].transform.FindChild ("enter_label").gameObject;
			GameObject platform = m_play_buttons [i].transform.FindChild ("platform").gameObject;
			GameObject ball = platform.transform.FindChild ("ball").gameObject;
			GameObject ball_shadow = platform.transform.FindChild ("ball shadow").gameObject;
			GameObject prop = platform.transform.FindChild ("prop").gameObject;
		
			if (m_play_buttons [i] == front_button) {
			
				level_text.SetActive (true);
				level_text.GetComponent<TweenPosition> ().ResetToBeginning ();
				level_text.GetComponent<TweenPosition> ().PlayForward ();
				level_text.GetComponent<TweenAlpha> ().ResetToBeginning ();
				level_text.GetComponent<TweenAlpha> ().PlayForward ();
			
				enter_text.SetActive (true);
				// Depths 7 to 10 sit above the 4 to 6 given to the other buttons, so the front
				// button's sprites draw over theirs.
				platform.GetComponent<UISprite> ().depth = 7;
				prop.GetComponent<UISprite> ().depth = 8;
				ball.GetComponent<UISprite> ().depth = 10;
				ball_shadow.GetComponent<UISprite> ().depth = 9;
			
				TweenHeight height_tween = ball.GetComponent<TweenHeight> ();
				TweenPosition position_tween = ball.GetComponent<TweenPosition> ();
				// Toggle turns a tween left running in reverse back to forward, so
				// ResetToBeginning and PlayForward restart the bounce from its start.
				if (position_tween.direction == AnimationOrTween.Direction.Reverse) {
					position_tween.Toggle ();
					height_tween.Toggle ();
				}
			
				position_tween.ResetToBeginning ();
				height_tween.ResetToBeginning ();
				
				position_tween.PlayForward ();
				height_tween.PlayForward ();
			
				TweenPosition shadow_tween = ball_shadow.GetComponent<TweenPosition> ();
				if (shadow_tween.direction == AnimationOrTween.Direction.Reverse) {
					shadow_tween.Toggle ();
				}
			
				shadow_tween.ResetToBeginning ();
			
				shadow_tween.PlayForward ();
			
			} else {
			
				level_text.SetActive (false);
				enter_text.SetActive (false);
				platform.GetComponent<UISprite> ().depth = 4;
				prop.GetComponent<UISprite> ().depth = 5;
				ball.GetComponent<UISprite> ().depth = 6;
				ball_shadow.GetComponent<UISprite> ().depth = 5;
			
				// With the tweens stopped, the ball is placed at (0, 84) and its shadow at (73,
				// 0), so every background button shows the same static pose.
				ball.GetComponent<TweenPosition> ().enabled = false;
				ball.GetComponent<TweenHeight> ().enabled = false;
				ball.transform.localPosition = new Vector3 (0, 84, 0);
				ball_shadow.GetComponent<TweenPosition> ().enabled = false;
				ball_shadow.transform.localPosition = new Vector3 (73, 0, 0);
			}
		}
	}
}
