// Stand-in for the Daikon Forge GUI library: the concrete controls (labels, buttons, panels,
// sprites, progress bar, slider, checkbox) keeping the state the game sets on them.
using System.Collections;
using UnityEngine;

public class dfLabel : dfControl
{
	public string Text = "";
}

public class dfRichTextLabel : dfControl
{
	public string Text = "";
}

public class dfButton : dfControl
{
	public enum ButtonState { Default, Focus, Hover, Pressed, Disabled }

	public string Text = "";
	public string BackgroundSprite = "";
	public dfAtlas Atlas { get; set; }
	public ButtonState State = ButtonState.Default;

	public dfButton() { CanFocus = true; }
}

public class dfPanel : dfControl
{
}

public class dfSprite : dfControl
{
	public string SpriteName = "";
	public dfAtlas Atlas { get; set; }
}

public class dfSlicedSprite : dfSprite
{
}

public class dfTextureSprite : dfControl
{
	public Texture Texture;
}

/// <summary>A texture sprite that downloads its texture from URL.</summary>
public class dfWebSprite : dfTextureSprite
{
	string url;

	public string URL
	{
		get { return url; }
		set
		{
			if (value == url) return;
			url = value;
			if (!string.IsNullOrEmpty(url) && gameObject.activeInHierarchy) StartCoroutine(download(url));
		}
	}

	IEnumerator download(string from)
	{
		var www = new WWW(from);
		yield return www;
		if (string.IsNullOrEmpty(www.error) && from == url) Texture = www.texture;
	}
}

public class dfProgressBar : dfControl
{
	float max = 1f, value;

	/// <summary>The value is kept between 0 and MaxValue.</summary>
	public float MaxValue { get { return max; } set { max = value; Value = this.value; } }
	public float Value { get { return value; } set { this.value = Mathf.Max(0f, Mathf.Min(max, value)); } }
}

public class dfSlider : dfControl
{
}

public class dfCheckbox : dfControl
{
	public bool IsChecked;
}
