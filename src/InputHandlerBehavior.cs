/*
 * Passes presses and drags that reach this object on to the optional m_input_delegate and
 * m_drag_delegate subscribers, and sends the Escape (back) key to
 * LifeCycleManager.BackButtonPressed.
 */
using UnityEngine;

public class InputHandlerBehavior : MonoBehaviour
{

	public delegate void setTouchFromInput(bool touch);
	public setTouchFromInput m_input_delegate;
	
	public delegate void setDragFromInput(Vector2 delta);
	public setDragFromInput m_drag_delegate;

	// Use this for initialization
	void Start ()
	{
		// Making this object the UI camera's fallThrough target lets it receive presses and drags
		// that hit no other UI element.
		UICamera.fallThrough = gameObject;
	}

	void OnPress (bool isDown)
	{
		if (m_input_delegate != null) {
			m_input_delegate (isDown);
		}
	}

	void OnDrag (Vector2 delta)
	{
		if (m_drag_delegate != null) {
			m_drag_delegate (delta);	
		}
	}

	void Update ()
	{
		if (Input.GetKeyDown (KeyCode.Escape)) {
			Debug.Log ("BACK BUTTON PRESSED");
			LifeCycleManager.BackButtonPressed ();
		}
	
	}

}
