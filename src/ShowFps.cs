/*
 * Counts rendered frames and, each time more than updateInterval seconds of real time have passed,
 * shows the average frame time and frame rate for that window on a red text object it creates on
 * first use. Disabling the component destroys that object.
 */
using UnityEngine;

//[FileName: ShowFps.cs]
//[Purpose: Shows frames/second and FPS]
[System.Serializable]
[ExecuteInEditMode]
public class ShowFps : MonoBehaviour {
	
//	Shows frames/second and FPS
	private GUIText gui;
	
	private float updateInterval = 1.0f;
	
	private double lastInterval;
	
	private int frames;
	
	// Use this for initialization
	void Start () 
	{
		lastInterval = Time.realtimeSinceStartup;
		frames = 0;
		Application.targetFrameRate = -1;
	}
	
	void OnDisable() 
	{
		if (gui)
			DestroyImmediate(gui.gameObject);
	}
	
	// Update is called once per frame
	void Update () 
	{
		frames++;
		float timeNow = Time.realtimeSinceStartup;
		
		if (timeNow > lastInterval + updateInterval) 
		{
			if(!gui)
			{
				GameObject go = new GameObject("FPS Display",typeof(GUIText));
				go.hideFlags = HideFlags.HideAndDontSave;
				go.transform.position = new Vector3(0,0);
				gui = go.guiText;
				gui.color = Color.red;
				gui.fontSize = 24;
				gui.pixelOffset = new Vector2(50, 200);
			}
			
			// Averages over the whole window, so 90 frames over 1.5 s gives 60.00FPS and 16.7ms.
			float fps = frames / ((float)(timeNow - lastInterval));
			float ms = 1000.0f / Mathf.Max(fps, 0.00001f);
			gui.text = ms.ToString("f1") + "ms " + fps.ToString("f2")+ "FPS";
			frames = 0;
			lastInterval = timeNow;
			
		}
	}
}
