// Stand-in of Unity's engine for this project: MonoBehaviour (invokes, coroutines) and the yield instructions.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	/// A running coroutine: a stack of enumerators (a yielded IEnumerator runs nested) and what it waits on.
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done;
		internal object waitOn;        // null, WaitForEndOfFrame, a Coroutine, or something with isDone
		internal double resumeAt;      // for WaitForSeconds (scaled time)
		internal int yieldFrame;       // the frame it last yielded in: it resumes in a later one
		internal Coroutine() { }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, live, started, startQueued;
		internal List<Coroutine> routines;
		internal List<PlayerLoop.InvokeEntry> invokes;

		internal override void ResetCopiedState()
		{
			base.ResetCopiedState();
			awoken = live = started = startQueued = false;
			routines = null; invokes = null;
		}
		internal override void OnAttach() { PlayerLoop.behaviours.Add(this); }

		// ---- invokes (scaled time; they go on while the object is inactive) ----
		public void Invoke(string methodName, float time) { PlayerLoop.AddInvoke(this, methodName, time, -1f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { PlayerLoop.AddInvoke(this, methodName, time, repeatRate); }
		public void CancelInvoke(string methodName) { PlayerLoop.CancelInvokes(this, methodName); }
		public bool IsInvoking(string methodName) { return PlayerLoop.IsInvoking(this, methodName); }

		// ---- coroutines ----
		public Coroutine StartCoroutine(IEnumerator routine) { return PlayerLoop.StartCoroutine(this, routine); }
	}
}
