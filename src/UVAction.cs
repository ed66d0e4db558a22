using UnityEngine;

//[FileName: UVAction.cs]
//[Purpose: UV动作]
[System.Serializable]
public class UVAction : MonoBehaviour {
	
	public float scrollSpeed = 0.01f;	// 滚动速度
	public float tileU = 1.0f;			// 平铺设置
	public float tileV = 1.0f;			// 平铺设置
	public bool loop = false;			// 标记是否循环
	
	private float offsetX = 0.0f;
	private float offsetY = 0.0f;
	
	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
		float offset = scrollSpeed * Time.deltaTime;
		
		offsetX +=offset;
		
		bool completed = false;
		
		if(offsetX >= tileU)
		{
			// Subtracting tileU keeps any overshoot, so the scrolling speed stays even across the
			// wrap.
			if(loop)
				offsetX -= tileU;
			else
			{
				offsetX = tileU;
				completed = true;
			}
		}
		
		renderer.material.SetTextureOffset("_MainTex", new Vector2(offsetX, offsetY));
		
		// 完成这个动作
		if(completed)
		{
			// Runs after the final offset is applied, so the texture stays at tileU once this
			// component is gone.
			DestroyImmediate(this);
		}
	}
	
	private object singleTexSize = null;
}
