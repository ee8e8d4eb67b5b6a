// Stand-in for the NGUI widget plug-in, written for this project from what its scripts call: widgets hold
// colour, alpha, pivot, text and texture, and TweenAlpha fades a widget. Not NGUI's code; nothing is drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public enum Pivot { Left, Center, Right }

	public Color color = new Color(1f, 1f, 1f, 1f);
	public Pivot pivot = Pivot.Center;

	/// <summary>The colour's alpha.</summary>
	public float alpha
	{
		get { return color.a; }
		set { color.a = value; }
	}
}

public class UILabel : UIWidget
{
	public string text = "";
}

public class UITexture : UIWidget
{
	public Texture mainTexture;
}

public class UISprite : UIWidget
{
	public enum Type { Simple, Sliced, Tiled }

	public virtual Type type { get { return Type.Simple; } }
}

public class UISlicedSprite : UISprite
{
	public override Type type { get { return Type.Sliced; } }
}

/// <summary>Fades the widget on its object from its alpha now to a new one, in real time.</summary>
public class TweenAlpha : MonoBehaviour
{
	UIWidget mWidget;
	float mFrom, mTo, mDuration, mElapsed;

	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha tween = go.GetComponent<TweenAlpha>() ?? go.AddComponent<TweenAlpha>();
		tween.mWidget = go.GetComponent<UIWidget>();
		tween.mFrom = tween.mWidget.alpha;
		tween.mTo = alpha;
		tween.mDuration = duration;
		tween.mElapsed = 0f;
		tween.enabled = duration > 0f;
		if (duration <= 0f) tween.mWidget.alpha = alpha;
		return tween;
	}

	void Update()
	{
		mElapsed += Time.unscaledDeltaTime;
		float p = Mathf.Min(1f, mElapsed / mDuration);
		mWidget.alpha = mFrom + (mTo - mFrom) * p;
		if (p >= 1f) enabled = false;
	}
}
