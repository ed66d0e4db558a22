using UnityEngine;

// This class is an abstract of Texture2D in Unity package
public class TextureResource : Resource
{
	public TextureResource(string name, string url) : base(name, url) { }

	public override bool implement()
	{
		// Parse only after the base download succeeds.
		if (base.implement()) {
			parse(www.texture);
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Subclass hook; the default ignores the texture.
	/// </summary>
	public virtual void parse(Texture2D texture) { }	
}
