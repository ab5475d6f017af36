// Stand-in for Unity's coroutine yield types: YieldInstruction, Coroutine, WaitForSeconds, WaitUntil, AsyncOperation and the rest.
using System;
using System.Collections;

namespace UnityEngine
{
	public class YieldInstruction { }

	// Handle of a started coroutine; another coroutine yielding it waits until it ends.
	public sealed class Coroutine : YieldInstruction
	{
		internal bool done;
		internal Frames.Routine routine;
		internal Coroutine() { }
	}

	// The coroutine runner waits until isDone; the frame loop raises completed once isDone reads true.
	public class AsyncOperation : YieldInstruction
	{
		bool doneFlag;
		Action<AsyncOperation> completedHandlers;

		public AsyncOperation() { Frames.TrackOperation(this); }

		public virtual bool isDone { get { return doneFlag; } }
		public virtual float progress { get { return isDone ? 1f : 0f; } }
		public bool allowSceneActivation { get; set; } = true;
		public int priority { get; set; }

		// A handler added after completion is called at once (as in Unity).
		public event Action<AsyncOperation> completed
		{
			add { completedHandlers += value; if (isDone) InvokeCompleted(); }
			remove { completedHandlers -= value; }
		}

		// Calls each handler not yet called, once.
		protected internal void InvokeCompleted()
		{
			Action<AsyncOperation> h = completedHandlers;
			completedHandlers = null;
			if (h != null) h(this);
		}

		// Marks the operation done and raises completed.
		protected internal void Complete()
		{
			doneFlag = true;
			InvokeCompleted();
		}
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }

	// Waited on while keepWaiting is true (polled once a frame).
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public virtual void Reset() { }
	}

	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		float until = -1f;
		public float waitTime { get; set; }
		public WaitForSecondsRealtime(float time) { waitTime = time; }
		public override bool keepWaiting
		{
			get
			{
				if (until < 0f) until = Time.realtimeSinceStartup + waitTime;
				if (Time.realtimeSinceStartup < until) return true;
				until = -1f;
				return false;
			}
		}
		public override void Reset() { until = -1f; }
	}

	public sealed class WaitUntil : CustomYieldInstruction
	{
		readonly Func<bool> predicate;
		public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
		public override bool keepWaiting { get { return !predicate(); } }
	}

	public sealed class WaitWhile : CustomYieldInstruction
	{
		readonly Func<bool> predicate;
		public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
		public override bool keepWaiting { get { return predicate(); } }
	}
}
