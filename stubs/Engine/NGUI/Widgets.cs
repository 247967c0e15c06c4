// Stand-in for NGUI's widgets and controls: rects, widgets, labels, sprites, panels, buttons, toggles and the
// layout helpers. Nothing is drawn or laid out; they keep the values the scripts set and run the clicks.
using System.Collections.Generic;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	[System.Serializable]
	public class AnchorPoint
	{
		public Transform target;
		public int absolute;
	}

	public AnchorPoint leftAnchor = new AnchorPoint();
	public AnchorPoint rightAnchor = new AnchorPoint();
	public AnchorPoint bottomAnchor = new AnchorPoint();
	public AnchorPoint topAnchor = new AnchorPoint();

	public abstract float alpha { get; set; }
}

public class UIWidget : UIRect
{
	public Color color = Color.white;
	public int width = 100;
	public int height = 100;
	public int depth;

	public override float alpha { get { return color.a; } set { color.a = value; } }
}

public class UILabel : UIWidget
{
	public string text = "";
	public int fontSize = 16;
	public void ProcessText(bool forceUpdate, bool shouldBeVisible) { }
}

public class UISprite : UIWidget
{
	public string spriteName = "";
	public UIAtlas atlas;
}

public class UITexture : UIWidget
{
	public Texture mainTexture;
}

public class UIAtlas : MonoBehaviour { }

public class UIPanel : UIRect
{
	public int depth;
	float mAlpha = 1f;
	public override float alpha { get { return mAlpha; } set { mAlpha = value; } }
}

public class UIWidgetContainer : MonoBehaviour { }

public class UIButtonColor : UIWidgetContainer
{
	public Color hover = new Color(0.88f, 0.88f, 0.88f, 1f);
	public Color pressed = new Color(0.7f, 0.7f, 0.7f, 1f);
	Color mDefault = Color.white;
	public Color defaultColor { get { return mDefault; } set { mDefault = value; } }
	public void UpdateColor(bool instant) { }
}

/// <summary>OnClick runs onClick when the button is enabled.</summary>
public class UIButton : UIButtonColor
{
	public List<EventDelegate> onClick = new List<EventDelegate>();

	void OnClick()
	{
		if (enabled) EventDelegate.Execute(onClick);
	}
}

/// <summary>OnClick runs onClick when enabled.</summary>
public class UIEventTrigger : MonoBehaviour
{
	public List<EventDelegate> onClick = new List<EventDelegate>();

	void OnClick()
	{
		if (enabled) EventDelegate.Execute(onClick);
	}
}

/// <summary>A click flips value; onChange runs on each change.</summary>
public class UIToggle : UIWidgetContainer
{
	public List<EventDelegate> onChange = new List<EventDelegate>();
	bool mValue;

	public bool value
	{
		get { return mValue; }
		set
		{
			if (mValue == value) return;
			mValue = value;
			EventDelegate.Execute(onChange);
		}
	}

	void OnClick()
	{
		if (enabled) value = !value;
	}
}

/// <summary>There is no sound.</summary>
public class UIPlaySound : MonoBehaviour
{
	public void Play() { }
}

/// <summary>No layout: the renderer is not rebuilt.</summary>
public class UITable : UIWidgetContainer
{
	public void Reposition() { }
}

/// <summary>No layout: the renderer is not rebuilt.</summary>
public class UIScrollView : MonoBehaviour
{
	public void ResetPosition() { }
}

/// <summary>No layout: the renderer is not rebuilt.</summary>
public class UICenterOnChild : MonoBehaviour { }

/// <summary>Text entry: keeps value and shows it on its label.</summary>
public class UIInput : UIWidgetContainer
{
	public UILabel label;
	string mValue = "";
	public string value
	{
		get { return mValue; }
		set { mValue = value ?? ""; if (label != null) label.text = mValue; }
	}
}
