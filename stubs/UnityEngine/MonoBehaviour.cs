// Stand-in for Unity 4's MonoBehaviour, Coroutine, YieldInstruction and WaitForSeconds (UnityEngine).
using System;
using System.Collections;

namespace UnityEngine {
	public class MonoBehaviour : Behaviour {
		internal bool awoken, started;

		public MonoBehaviour() { }

		public void Invoke(string methodName, float time) { Engine.invokes.Add(new Engine.Call(this, methodName, time, -1)); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.invokes.Add(new Engine.Call(this, methodName, time, repeatRate)); }
		public void CancelInvoke() { Engine.cancelInvokes(this, null); }
		public void CancelInvoke(string methodName) { Engine.cancelInvokes(this, methodName); }

		public Coroutine StartCoroutine(IEnumerator routine) { return start(routine, null); }
		public Coroutine StartCoroutine(string methodName) {
			var m = Engine.find(GetType(), methodName, 0);
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			return start(Engine.invoke(m, this, null) as IEnumerator, methodName);
		}

		Coroutine start(IEnumerator routine, string methodName) {
			if (routine == null) return null;
			if (!alive(go) || !go.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { owner = this, routine = routine, name = methodName };
			Engine.coroutines.Add(co);
			Engine.advance(co);
			return co;
		}

		// Like Unity: stops only the coroutines started by that name.
		public void StopCoroutine(string methodName) {
			foreach (var co in Engine.coroutines) if (co.owner == (object)this && co.name == methodName) co.done = true;
		}
		public void StopAllCoroutines() { Engine.stopCoroutines(this); }
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction {
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	/// <summary>
	/// When a coroutine yields one of these, this stub resumes the caller on the next frame. Unity
	/// instead resumes the caller only when the yielded coroutine has finished.
	/// </summary>
	public sealed class Coroutine : YieldInstruction {
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string name;      // set when started by name
		internal double waitUntil; // scaled time
		internal WWW www;          // waits until www.isDone
		internal int frame;        // frame of the last step: no second step in the same frame
		internal bool done;
		internal Coroutine() { }
	}
}
