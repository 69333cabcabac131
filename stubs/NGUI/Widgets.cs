// Stand-in for NGUI's widgets and tweens: labels, sprites, textures, sliders and buttons hold what
// they show; TypewriterEffect types its label's text and TweenAlpha fades, then calls back.
using System;
using UnityEngine;

public class UILabel : MonoBehaviour
{
	public string text = "";
}

public class UISprite : MonoBehaviour
{
	public string spriteName;
}

public class UITexture : MonoBehaviour
{
	public Texture mainTexture;
}

public class UISlider : MonoBehaviour
{
	public float value;
}

public class UIButtonColor : MonoBehaviour
{
	public enum State
	{
		Normal,
		Hover,
		Pressed,
		Disabled
	}

	public State state;

	public void SetState (State state, bool immediate)
	{
		this.state = state;
	}
}

public class UIButton : UIButtonColor
{
	public string normalSprite, pressedSprite;
}

// Shows its label's text a few characters at a time
public class TypewriterEffect : MonoBehaviour
{
	public int charsPerSecond = 20;
	UILabel label;
	string text;
	float shown;

	void Start ()
	{
		label = GetComponent<UILabel> ();
		text = label.text;
	}

	void Update ()
	{
		shown = Math.Min (text.Length, shown + charsPerSecond * Time.deltaTime);
		label.text = text.Substring (0, (int)shown);
	}
}

public class TweenAlpha : MonoBehaviour
{
	public float from = 1, to = 1, duration = 1, value = 1;
	float elapsed;
	EventDelegate onFinished;

	public void SetOnFinished (EventDelegate del)
	{
		onFinished = del;
	}

	// Stops at the end and calls back once
	void Update ()
	{
		elapsed += Time.deltaTime;
		value = from + (to - from) * Math.Min (1, elapsed / duration);
		if (elapsed < duration)
			return;
		enabled = false;
		onFinished?.Execute ();
	}
}

// Calls a method of the target by name
public class EventDelegate
{
	readonly MonoBehaviour target;
	readonly string methodName;

	public EventDelegate (MonoBehaviour target, string methodName)
	{
		this.target = target;
		this.methodName = methodName;
	}

	public void Execute () => Engine.Method (target.GetType (), methodName, 0).Invoke (target, null);
}

public static class NGUITools
{
	// Both bounds included
	public static int RandomRange (int min, int max) => UnityEngine.Random.Range (min, max + 1);
}
