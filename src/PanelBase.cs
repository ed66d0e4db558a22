/*
 * Base for UI panels, plus static helpers that find a named child and set its label, sprite,
 * texture, slider or fill. activePanel arms a one-shot flag that the next onUpdate consumes to
 * call onFirstUpdate once. The label and sprite setters return quietly when the child or component
 * is missing.
 */
using UnityEngine;
using System.Collections;

public class PanelBase : MonoBehaviour
{
	public bool isPersisten;
	public bool isModel = true;
	protected bool firstUpdate;

	void Start ()
	{
		
	}

	/// <summary>
	/// Overrides must call the base method, or onFirstUpdate never runs after activation.
	/// </summary>
	public virtual void activePanel ()
	{
		firstUpdate = true;
	}

	public virtual void deactivePanel ()
	{
	
	}

	public bool isVisible ()
	{
		return this.gameObject.activeSelf;
	}

	public virtual void onFirstUpdate ()
	{
	}

	/// <summary>
	/// Runs onFirstUpdate at most once per activation, before a subclass continues its own
	/// per-frame work; overrides must call this base method.
	/// </summary>
	public virtual void onUpdate ()
	{
		if (firstUpdate) {
			onFirstUpdate ();
			firstUpdate = false;
		}
	}

	/// <summary>
	/// Transform.Find also accepts a slash path such as "root/label", reaching deeper than direct
	/// children.
	/// </summary>
	public static void setLabelText (Transform root, string name, string text)
	{
		Transform obj = root.transform.Find (name);
		if (obj == null) {
			return;
		}
		UILabel label = obj.GetComponent<UILabel> ();
		if (label == null) {
			return;
		}
		label.text = text;
	}

	public void setLabelText (string name, string text)
	{
		setLabelText (transform, name, text);
	}

	public static void setSpriteName (Transform root, string name, string spriteName)
	{
		Transform obj = root.transform.Find (name);
		if (obj == null) {
			return;
		}
		UISprite sprite = obj.GetComponent<UISprite> ();
		if (sprite == null) {
			return;
		}
		sprite.spriteName = spriteName;
		sprite.MakePixelPerfect ();
	}
	
	public static void setSpriteColor (Transform root, string name, Color clr)
	{
		Transform obj = root.transform.Find (name);
		if (obj == null) {
			return;
		}
		UISprite sprite = obj.GetComponent<UISprite> ();
		if (sprite == null) {
			return;
		}
		sprite.color = clr;
	}

	/// <summary>
	/// An empty atlasName, or one that fails to load, leaves the current atlas in place, but the
	/// sprite name is still applied.
	/// </summary>
	public static void setSpriteName (Transform root, string name, string atlasName, string spriteName)
	{
		Transform obj = root.transform.Find (name);
		if (obj == null) {
			return;
		}

		UISprite sprite = obj.GetComponent<UISprite> ();
		if (sprite == null) {
			return;
		}

		if (!string.IsNullOrEmpty (atlasName)) {
			UIAtlas atlas = Resources.Load (atlasName, typeof(UIAtlas)) as UIAtlas;
			if (atlas) {
				sprite.atlas = atlas;
			}
		}
		sprite.spriteName = spriteName;
		sprite.MakePixelPerfect ();
	}

	public static void setBtnNormalSprite (Transform btnTransform, string spriteName)
	{
		UIButton btn = btnTransform.GetComponent<UIButton> ();
		if (btn == null) {
			return;
		}
		btn.normalSprite = spriteName;
	}

	public void setSpriteName (string name, string spriteName)
	{
		setSpriteName (transform, name, spriteName);
	}
	
	public void setTexture (string name, string texname)
	{
		Transform obj = transform.Find (name);
		if (obj == null) {
			return;
		}
		UITexture tex = obj.GetComponent<UITexture> ();
		if (tex == null) {
			return;
		}
		// Resources.Load returns null for a missing path, and the as cast gives null for an asset
		// that is not a Texture2D; either way the texture is cleared.
		tex.mainTexture = Resources.Load (texname) as Texture2D;
	}
	
	public static void setSliderProgress (Transform root, string name, float val)
	{
		Transform obj = root.Find (name);
		if (obj == null) {
			return;
		}
		UISlider slider = obj.GetComponent<UISlider> ();
		slider.value = val;
		slider.ForceUpdate ();
	}
	
	public void setSliderProgress (string name, float val)
	{
		setSliderProgress (transform, name, val);
	}
	
	public static void setSpriteFilled (Transform root, string name, float val)
	{
		Transform obj = root.Find (name);
		if (obj == null) {
			return;
		}
		UISprite sprite = obj.GetComponent<UISprite> ();
		sprite.fillAmount = val;
	}
	
	public void setSpriteFilled (string name, float val)
	{
		setSpriteFilled (transform, name, val);
	}
	
	public static GameObject addGameObjectToParent (Transform parent, Object res, string objName)
	{
		if (res == null) {
			return null;
		}
		GameObject obj = Instantiate (res) as GameObject;
		// Setting parent keeps the world transform, so local scale and position are reset
		// afterwards to place the object at the parent's origin at unit scale.
		obj.transform.parent = parent;
		obj.transform.name = objName;
		obj.transform.localScale = Vector3.one;
		obj.transform.localPosition = Vector3.zero;
		
		return obj;
	}

	public static GameObject addGameObjectToParent (Transform parent, string prefab, string objName)
	{
		return addGameObjectToParent (parent, Resources.Load (prefab), objName);
	}

	public static void clearGameObjects(Transform list)
	{
		if(list == null){
			return;   
		}
		// Children are copied first because destroying inside the index loop would shrink the
		// child count and skip every other child.
		ArrayList children = new ArrayList ();        
		for(int i = 0; i < list.GetChildCount(); ++i)
		{
			children.Add (list.GetChild(i));
		}

		for(int i = 0; i < children.Count; ++i)
		{
			Object.DestroyImmediate (((Transform)children[i]).gameObject);
		}
	}
}
