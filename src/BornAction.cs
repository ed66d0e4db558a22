/*
 * On start, slides the "body" child up from 4 units below its rest position over one second, after
 * a one-second delay, and then removes the tween. It also switches every mesh and skinned-mesh
 * material under the object to the "Custom/Normal Mapping" shader and passes the object's current
 * world height to it as _LandY.
 */
using UnityEngine;

public class BornAction : MonoBehaviour {

	// Use this for initialization
	void Start () {
		TweenPosition tp = transform.Find("body").gameObject.AddComponent<TweenPosition>();
		tp.from = new Vector3(0,-4,0);
		tp.to =Vector3.zero;
		tp.delay = 1;
		tp.duration=1;
		// The tween calls onBornFinish by name on eventReceiver, which is this object, not "body".
		tp.callWhenFinished="onBornFinish";
		tp.eventReceiver=gameObject;
		MeshRenderer[] meshRenderers = transform.GetComponentsInChildren<MeshRenderer>();
		for(int i=0;i<meshRenderers.Length;i++) {
			Material material = meshRenderers[i].material;
			material.shader = Shader.Find("Custom/Normal Mapping");
			material.SetFloat("_LandY",transform.position.y);
		}

		SkinnedMeshRenderer[] skinMeshRenderers = transform.GetComponentsInChildren<SkinnedMeshRenderer>();
		for(int i=0;i<skinMeshRenderers.Length;i++) {
			Material material = skinMeshRenderers[i].material;
			material.shader = Shader.Find("Custom/Normal Mapping");
			material.SetFloat("_LandY",transform.position.y);
		}
	}

	// Update is called once per frame
	void Update () {
	
	}

	void onBornFinish()
	{
		// Removes the finished tween from the same "body" child that Start found, so it no longer
		// runs there.
		Destroy(transform.Find("body").GetComponent<TweenPosition>());
	}
}
