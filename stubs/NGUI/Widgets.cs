// Stand-in for NGUI's widgets and UI roots (UIWidget, UILabel, UISprite, UITexture, UISlider, UIRoot,
// UIPanel, UICamera): they keep what the code sets; drawing is not done.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public int depth;
	public float alpha = 1f;
	public int height = 100;
}

public class UILabel : UIWidget
{
	public string text = "";
}

public class UISprite : UIWidget
{
	public string spriteName;
}

public class UITexture : UIWidget
{
	public Texture mainTexture;
}

public class UISlider : MonoBehaviour
{
	float v;
	// Called when a drag changes the value; kept as data so that a copy calls the copied target.
	public System.Collections.Generic.List<EventDelegate> onChange = new System.Collections.Generic.List<EventDelegate>();
	public float value
	{
		get { return v; }
		set { float old = v; v = Mathf.Clamp01(value); if (v != old) onChange.ForEach(d => d.target.SendMessage(d.methodName)); }
	}
}

[System.Serializable]
public class EventDelegate
{
	public MonoBehaviour target;
	public string methodName;

	public EventDelegate()
	{
	}

	public EventDelegate(MonoBehaviour target, string methodName)
	{
		this.target = target;
		this.methodName = methodName;
	}
}

public class UIRoot : MonoBehaviour
{
	public int maximumHeight = 1536;
}

public class UIPanel : MonoBehaviour
{
	// Offset of the clip region's centre from the panel's origin, in the panel's local space.
	public Vector2 clipOffset;
}

public static class UICamera
{
	// Receives the presses that hit no widget.
	public static GameObject fallThrough;
}
