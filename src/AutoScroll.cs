/*
 * Scrolls a UIScrollView upward each frame at scroll_speed until final_entry rises above world y
 * -0.5 or the user finishes a drag. ResetScrollview puts the position and clip offset back to zero
 * and starts the scroll again.
 */
using UnityEngine;

public class AutoScroll : MonoBehaviour {
	public GameObject final_entry;
	public float scroll_speed;
	private UIScrollView m_scrollview;
	private bool scroll_complete;
	// Use this for initialization
	void Start () {
		scroll_complete = false;
		m_scrollview = GetComponent<UIScrollView>();

		m_scrollview.onDragFinished += scrollViewDragged;
	
	}
	
	// Update is called once per frame
	void Update () {
		
		if(!scroll_complete){
			m_scrollview.MoveAbsolute(new Vector3(0, Time.deltaTime * scroll_speed, 0));

			// Tests final_entry's world-space y, so where the scroll stops depends on where the
			// scene places the list.
			if(final_entry.transform.position.y > -0.5f) scroll_complete = true;
		}
	}

	public void scrollViewDragged () {
	
		scroll_complete = true;
	
	}

	public void ResetScrollview()
	{
		// reset position
		Debug.Log("Reset scrollview");

		m_scrollview.transform.localPosition = Vector3.zero;
		// Reset offset
		m_scrollview.GetComponent<UIPanel>().clipOffset = Vector2.zero;

		scroll_complete = false;

	}
}
