// Stand-in for NGUI's UIScrollView and UICenterOnChild: the view moves its transform and its panel's
// clip offset together, so the visible region stays put while the content slides; drags come as
// the OnPress/OnDrag messages.
using System;
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	public Action onDragFinished;
	bool dragged;

	public UIPanel panel { get { return GetComponent<UIPanel>(); } }

	public void MoveRelative(Vector3 relative)
	{
		transform.localPosition += relative;
		UIPanel p = panel;
		if (p != null) p.clipOffset = new Vector2(p.clipOffset.x - relative.x, p.clipOffset.y - relative.y);
	}

	// A world-space offset, turned into the view's local space.
	public void MoveAbsolute(Vector3 absolute)
	{
		MoveRelative(transform.InverseTransformPoint(absolute) - transform.InverseTransformPoint(Vector3.zero));
	}

	void OnPress(bool pressed)
	{
		if (!pressed && dragged && onDragFinished != null) onDragFinished();
		dragged = false;
	}

	void OnDrag(Vector2 delta)
	{
		dragged = true;
		MoveRelative(new Vector3(delta.x, delta.y, 0f));
	}
}

public class UICenterOnChild : MonoBehaviour
{
	public Action onFinished;
	public GameObject centeredObject { get; private set; }

	// Moves the scroll view at once so the target sits at the centre of the panel's clip region.
	public void CenterOn(Transform target)
	{
		UIScrollView view = GetComponentInParent<UIScrollView>();
		UIPanel p = view.panel;
		Vector2 centre = p != null ? p.clipOffset : Vector2.zero;
		Vector3 local = view.transform.InverseTransformPoint(target.position);
		view.MoveRelative(new Vector3(centre.x - local.x, centre.y - local.y, 0f));
		centeredObject = target.gameObject;
		if (onFinished != null) onFinished();
	}
}
