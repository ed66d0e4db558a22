/*
 * Draws a fading trail of afterimages for a skinned character. After enable starts action, each
 * cycle bakes the current pose into a pooled mesh. If the object moves during the next half
 * interval, that mesh becomes a GhostInfo with its own material. Update draws each ghost in place
 * and fades it after its delay. When a ghost reaches alpha 0, its mesh goes back to the pool and
 * cleanMesh removes the entry. The ten meshes made in Start cap how many ghosts exist at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GhostInfo
{
	public Mesh mesh;
	public Vector3 position;
	public Quaternion rotate;
	public float delay;
	public Material material;
}

public class GhostAction : MonoBehaviour
{
	
	/// <summary>
	/// Length of one bake-and-record cycle in seconds, split into two equal waits.
	/// </summary>
	public float elapse= 0.06f;
	public float speed = 3;
	public string material_clone=string.Empty;
	public float delay=0;
	private List<GhostInfo> ghosts = new List<GhostInfo>();
	private List<Mesh> meshPool = new List<Mesh>();
	private BaseControl cntl;
	private SkinnedMeshRenderer skin_mesh_renderer;
	
	void Start()
	{
		for(int i=0;i<10;i++)
			meshPool.Add(new Mesh());
	}
	
	void Update() 
	{
		if(ghosts.Count>0) {
			for(int i=0;i<ghosts.Count;i++) {
				GhostInfo info = ghosts[i];
				Color color = info.material.color;
				info.delay -= Time.deltaTime;
				if(info.delay<=0) {
					// For example, with speed 3, an alpha of 0.8 fades out about 0.27 s after the
					// delay ends.
					color.a -= Time.deltaTime * speed;
					info.material.SetFloat("_Alpha",color.a);
				}
				
				if(color.a<=0) {
					color.a = 0;
					info.material.color = color;
					// The ghost's own material goes at the end of the frame, after cleanMesh.
					DestroyObject(info.material);
					// The mesh becomes reusable for a later bake.
					meshPool.Add(info.mesh);
					info.mesh = null;
				}
				else {
					info.material.color = color;
					Graphics.DrawMesh(info.mesh,info.position,info.rotate,info.material,LayerMask.NameToLayer("Player"));
				}
				
			}	
			// Entries are removed after the loop, since removing them inside the indexed loop
			// would skip ghosts.
			cleanMesh();
		}
	}

	void OnDestroy()
	{
		for(int i=0;i<meshPool.Count;i++) {
			DestroyObject(meshPool[i]);
		}
		// Ghosts still fading hold their own mesh and material.
		for(int i=0;i<ghosts.Count;i++) {
			DestroyObject(ghosts[i].mesh);
			DestroyObject(ghosts[i].material);
		}
		ghosts.Clear();
	}

	public void enable()
	{
		skin_mesh_renderer = GetComponentInChildren<SkinnedMeshRenderer>();
		StartCoroutine(action());
	}
	
	
	public void cleanMesh()
	{
		ghosts.RemoveAll(delegate(GhostInfo obj){
			// Matches the exact 0 that Update writes when a ghost finishes fading.
			return obj.material.color.a==0;
		});
	}
	
	IEnumerator action()
	{
		while(true) {
			
			if(cntl==null) {
				cntl = GetComponent<BaseControl>();
			}
			
			// Waits 0.1 s while the character is missing or dead, has no Animation, is playing
			// "ready", or no pooled mesh is free.
			if(cntl==null || cntl.hp<=0 || cntl.anim==null || cntl.anim.IsPlaying("ready") || meshPool.Count==0) {
				yield return new WaitForSeconds(0.1f);
				continue;
			}
			
			Vector3 last_position = transform.position;
			Quaternion last_quaternion = skin_mesh_renderer.transform.rotation;
			Mesh last_mesh = meshPool[0];
			// Applies the current animation pose so BakeMesh captures it.
			cntl.anim.Sample();
			skin_mesh_renderer.BakeMesh(last_mesh);
			
			yield return new WaitForSeconds(elapse/2);
			
			Vector3 new_position = transform.position;
			// If the object has not moved, the mesh stays at the front of the pool and is baked
			// again next cycle.
			if(new_position!=last_position) {
				meshPool.RemoveAt(0);
				GhostInfo info = new GhostInfo();
				info.mesh = last_mesh;
				info.position = last_position;
				info.rotate = last_quaternion;
				// Each ghost gets its own material instance, so each one fades independently.
				info.material = Instantiate(Resources.Load("player/"+material_clone)) as Material;
				info.material.color = new Color(1,1,1,0.8f);
				info.material.SetFloat("_Alpha",0.8f);
				info.delay = delay;
				ghosts.Add(info);
			}
			
			yield return new WaitForSeconds(elapse/2);
		}
	}
}
