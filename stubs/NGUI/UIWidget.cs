// Stand-in for NGUI's widgets (UIWidget, UISprite, UILabel, UITexture) and UIAtlas: they hold their values, nothing is drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour {
	public Color color = Color.white;
	public int width = 100;     // size in pixels, read by NGUITools.UpdateWidgetCollider
	public int height = 100;

	public float alpha { get { return color.a; } set { color.a = value; } }
}

public class UISprite : UIWidget {
	public UIAtlas atlas;
	public string spriteName;
	float mFillAmount = 1f;

	public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }

	// NGUI sizes the widget to the sprite's size in the atlas; the stand-in atlas holds no sprite sizes.
	public void MakePixelPerfect() { }
}

public class UILabel : UIWidget {
	public string text = "";
}

public class UITexture : UIWidget {
	public Texture mainTexture;
}

// A sprite atlas (loaded with Resources.Load(name, typeof(UIAtlas))); it holds no sprites here.
public class UIAtlas : MonoBehaviour {
}
