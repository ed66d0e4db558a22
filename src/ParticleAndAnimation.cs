/*
 * Replays every particle system and legacy animation under the object, inactive ones included, in
 * either looping or one-shot mode; Start plays once. Both modes are also offered as inspector
 * context-menu commands.
 */
using UnityEngine;

public class ParticleAndAnimation : MonoBehaviour
{

	void Start ()
	{
		PlayOnce ();
	}

	[ContextMenu("Play Loop")]
	public void PlayLoop ()
	{
		ParticleSystem[] systems = GetComponentsInChildren<ParticleSystem> (true);
		foreach (ParticleSystem ps in systems) {
			ps.loop = true;
			ps.Play ();
		}
		
		Animation[] animations = GetComponentsInChildren<Animation> (true);
		foreach (Animation a in animations) {
			a.wrapMode = WrapMode.Loop;
			a.Play ();
		}
		
		Animator animator = GetComponentInChildren<Animator> ();
		if (null != animator) {
			// Only the first clip of layer 0's current state is handled: it gets the wrap mode and
			// restarts from normalized time 0, played by the clip's name as a state name.
			AnimationInfo[] clipInfo = animator.GetCurrentAnimationClipState (0);
			
			foreach (AnimationInfo ai in clipInfo) {
				ai.clip.wrapMode = WrapMode.Loop;
				animator.Play (ai.clip.name, -1, 0);
				break;
			}
		}
	}

	[ContextMenu("Play Once")]
	public void PlayOnce ()
	{
		ParticleSystem[] systems = GetComponentsInChildren<ParticleSystem> (true);
		foreach (ParticleSystem ps in systems) {
			ps.loop = false;
			ps.Play ();
		}
		
		Animation[] animations = GetComponentsInChildren<Animation> (true);
		foreach (Animation a in animations) {
			a.wrapMode = WrapMode.Once;
			a.Play ();
		}
		
		Animator animator = GetComponentInChildren<Animator> ();
		if (null != animator) {
			AnimationInfo[] clipInfo = animator.GetCurrentAnimationClipState (0);
			
			foreach (AnimationInfo ai in clipInfo) {
				ai.clip.wrapMode = WrapMode.Once;
				animator.Play (ai.clip.name, -1, 0);
				break;
			}
		}
	}
}
