// Stand-in for Unity's player loop: the static frame driver that the host and the tests call to make time pass.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	// One Step() is one frame: Start for new scripts, FixedUpdate, Update, Invokes, coroutines, LateUpdate,
	// completed async operations, end-of-frame coroutines, then the objects destroyed during the frame go,
	// then the scenes asked for during the frame load.
	public static class Frames
	{
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<Routine> routines = new List<Routine>();
		static readonly Queue<Routine> ready = new Queue<Routine>();
		static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
		static readonly List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
		static readonly List<AsyncOperation> operations = new List<AsyncOperation>();
		static bool pumping;
		static int fixedPasses, endPasses;
		static float fixedAccumulator;

		sealed class InvokeEntry
		{
			internal MonoBehaviour owner;
			internal string method;
			internal float at;
			internal float repeat;
			internal int frame;
		}

		/// <summary>Runs one frame.</summary>
		public static void Step()
		{
			// What was destroyed between frames (by the host's taps, which Unity handles within a frame) is gone
			// before the next frame, as at the end of the frame that handled the tap.
			DestroyPending();
			// Every frame moves Time.time forward by the same amount, Time.fixedStep scaled by
			// Time.timeScale, so runs repeat exactly; in Unity a frame's delta follows the real
			// time that frame took.
			float dt = Time.fixedStep * Time.timeScale;
			Time.frameCount++;
			Time.time += dt;
			// Unscaled time also grows by a fixed step each frame, not by wall-clock time as in
			// Unity, so here it follows the frame count.
			Time.unscaledTime += Time.fixedStep;

			foreach (MonoBehaviour b in behaviours.ToArray())
			{
				if (b.started || !b.awoken || !b.isActiveAndEnabled) continue;
				b.started = true;
				IEnumerator r = Messages.Send(b, "Start") as IEnumerator;
				if (r != null && Object.Alive(b)) StartRoutine(b, r, null);
			}

			fixedAccumulator += dt;
			while (Time.fixedDeltaTime > 0f && fixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
			{
				fixedAccumulator -= Time.fixedDeltaTime;
				SendToRunning("FixedUpdate");
				fixedPasses++;
				ResumeWaiting(s => s.wait is WaitForFixedUpdate && s.waitPass < fixedPasses);
			}

			SendToRunning("Update");
			RunInvokes();
			ResumeWaiting(Due);
			SendToRunning("LateUpdate");
			RaiseCompletedOperations();
			endPasses++;
			ResumeWaiting(s => s.wait is WaitForEndOfFrame && s.waitPass < endPasses);
			DestroyPending();
			SceneManagement.SceneManager.RunPendingLoads();
			// What a loaded scene's Awake destroyed (a second copy of a kept object) is gone before any Start, as in Unity.
			DestroyPending();
		}

		/// <summary>Runs as many frames as make the given number of (unscaled) seconds.</summary>
		public static void Run(float seconds)
		{
			int n = (int)Math.Ceiling(seconds / Time.fixedStep - 1e-4);
			for (int i = 0; i < n; i++) Step();
		}

		/// <summary>Destroys every object, drops every coroutine and Invoke, and sets time back to 0.</summary>
		public static void Reset()
		{
			foreach (GameObject go in objects.ToArray())
				if (Object.Alive(go) && go.transform.parentT == null) DestroyNow(go);
			objects.Clear();
			behaviours.Clear();
			routines.Clear();
			ready.Clear();
			invokes.Clear();
			pendingDestroys.Clear();
			lock (operations) operations.Clear();
			fixedAccumulator = 0f;
			Time.time = 0f;
			Time.unscaledTime = 0f;
			Time.frameCount = 0;
			Time.timeScale = 1f;
			SceneManagement.SceneManager.ResetState();
		}

		// Scene change: destroys every root object not kept by DontDestroyOnLoad.
		internal static void UnloadScene()
		{
			foreach (GameObject go in objects.ToArray())
				if (Object.Alive(go) && go.transform.parentT == null && !go.keptOnLoad) DestroyNow(go);
		}

		internal static GameObject[] Objects() { return objects.ToArray(); }

		internal static void Register(GameObject go)
		{
			go.registered = true;
			objects.Add(go);
		}

		static void SendToRunning(string message)
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (b.started && b.isActiveAndEnabled) Messages.Send(b, message);
		}

		// ---- scripts: adding, activation, enabling ----

		internal static void ComponentAdded(Component c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (b == null) return;
			behaviours.Add(b);
			if (b.gameObject.activeInHierarchy) Activate(b);
		}

		internal static void AddBehaviour(MonoBehaviour b) { behaviours.Add(b); }

		// Awake (once), then OnEnable if enabled.
		internal static void Activate(MonoBehaviour b)
		{
			if (!b.awoken)
			{
				b.awoken = true;
				Messages.Send(b, "Awake");
			}
			if (b.enabledFlag && !b.enableCalled && Object.Alive(b) && b.gameObject.activeInHierarchy)
			{
				b.enableCalled = true;
				Messages.Send(b, "OnEnable");
			}
		}

		static void Deactivate(MonoBehaviour b)
		{
			if (b.enableCalled)
			{
				b.enableCalled = false;
				Messages.Send(b, "OnDisable");
			}
		}

		// Called after a change of activeSelf or of parent: sends Awake/OnEnable or OnDisable down the hierarchy.
		internal static void ActiveChanged(GameObject go, bool before)
		{
			if (go.destroyed || !go.registered) return;
			bool after = go.activeInHierarchy;
			if (before == after) return;
			Propagate(go, after);
		}

		static void Propagate(GameObject go, bool active)
		{
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour b = c as MonoBehaviour;
				if (b == null || b.destroyed) continue;
				if (active) Activate(b);
				else
				{
					Deactivate(b);
					StopRoutines(b, s => true);
				}
			}
			foreach (Transform child in go.transform.children.ToArray())
				if (child.gameObject.activeSelfFlag) Propagate(child.gameObject, active);
		}

		internal static void EnabledChanged(Behaviour behaviour)
		{
			MonoBehaviour b = behaviour as MonoBehaviour;
			if (b == null || b.destroyed || b.owner == null || !b.awoken || !b.gameObject.activeInHierarchy) return;
			if (b.enabledFlag) Activate(b);
			else Deactivate(b);
		}

		// ---- destroying ----

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			pendingDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		static void DestroyPending()
		{
			foreach (KeyValuePair<Object, float> p in pendingDestroys.ToArray())
			{
				if (p.Value > Time.time + 1e-5f) continue;
				pendingDestroys.Remove(p);
				if (Object.Alive(p.Key)) DestroyNow(p.Key);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			GameObject go = obj as GameObject;
			if (go != null) { DestroyGameObject(go); return; }
			Component c = obj as Component;
			if (c == null) { obj.destroyed = true; return; }
			if (c is Transform)
			{
				Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
				return;
			}
			MonoBehaviour b = c as MonoBehaviour;
			if (b != null)
			{
				Deactivate(b);
				if (b.awoken) Messages.Send(b, "OnDestroy");
				Forget(b);
			}
			c.destroyed = true;
			if (c.owner != null) c.owner.components.Remove(c);
		}

		static void DestroyGameObject(GameObject go)
		{
			List<GameObject> tree = new List<GameObject>();
			Collect(go, tree);
			if (go.activeInHierarchy)
				foreach (GameObject g in tree)
					if (g.activeInHierarchy)
						foreach (Component c in g.components.ToArray())
							if (c is MonoBehaviour) Deactivate((MonoBehaviour)c);
			foreach (GameObject g in tree)
				foreach (Component c in g.components.ToArray())
				{
					MonoBehaviour b = c as MonoBehaviour;
					if (b != null && b.awoken && !b.destroyed) Messages.Send(b, "OnDestroy");
				}
			foreach (GameObject g in tree)
			{
				foreach (Component c in g.components)
				{
					if (c is MonoBehaviour) Forget((MonoBehaviour)c);
					c.destroyed = true;
				}
				g.destroyed = true;
				g.registered = false;
				objects.Remove(g);
			}
			Transform t = go.transform;
			if (t.parentT != null) t.parentT.children.Remove(t);
			t.parentT = null;
		}

		static void Collect(GameObject go, List<GameObject> tree)
		{
			tree.Add(go);
			foreach (Transform child in go.transform.children) Collect(child.gameObject, tree);
		}

		static void Forget(MonoBehaviour b)
		{
			behaviours.Remove(b);
			StopRoutines(b, s => true);
			invokes.RemoveAll(e => ReferenceEquals(e.owner, b));
		}

		// ---- Invoke ----

		internal static void AddInvoke(MonoBehaviour b, string method, float delay, float repeat)
		{
			invokes.Add(new InvokeEntry { owner = b, method = method, at = Time.time + delay, repeat = repeat, frame = Time.frameCount });
		}

		internal static void CancelInvokes(MonoBehaviour b, string method)
		{
			invokes.RemoveAll(e => ReferenceEquals(e.owner, b) && (method == null || e.method == method));
		}

		internal static bool IsInvoking(MonoBehaviour b, string method)
		{
			return invokes.Exists(e => ReferenceEquals(e.owner, b) && e.method == method);
		}

		static void RunInvokes()
		{
			foreach (InvokeEntry e in invokes.ToArray())
			{
				if (e.at > Time.time + 1e-5f || e.frame >= Time.frameCount || !invokes.Contains(e)) continue;
				if (e.repeat > 0f) e.at += e.repeat;
				else invokes.Remove(e);
				if (!Object.Alive(e.owner)) continue;
				System.Reflection.MethodInfo m = Messages.FindByName(e.owner.GetType(), e.method, 0);
				if (m == null)
				{
					Debug.LogError("Trying to Invoke method: " + e.owner.GetType().Name + "." + e.method + " couldn't be called.");
					continue;
				}
				try { m.Invoke(e.owner, System.Reflection.BindingFlags.DoNotWrapExceptions, null, null, null); }
				catch (Exception ex) { Debug.LogException(ex, e.owner); }
			}
		}

		// ---- coroutines ----

		internal sealed class Routine
		{
			internal MonoBehaviour owner;
			internal IEnumerator root;
			internal string methodName;
			internal Coroutine handle;
			internal object wait;
			internal float waitUntil;
			internal int waitFrame;
			internal int waitPass;
			internal Routine child;
			internal readonly List<Routine> waiters = new List<Routine>();
			internal bool finished;
		}

		internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Routine r = NewRoutine(owner, routine, methodName);
			Advance(r);
			Pump();
			return r.handle;
		}

		static Routine NewRoutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			Routine r = new Routine { owner = owner, root = routine, methodName = methodName, handle = new Coroutine() };
			r.handle.routine = r;
			routines.Add(r);
			return r;
		}

		// Runs the routine to its next yield and records what it waits on.
		static void Advance(Routine r)
		{
			if (r.finished) return;
			bool more;
			try { more = r.root.MoveNext(); }
			catch (Exception e)
			{
				Debug.LogException(e, r.owner);
				more = false;
			}
			if (r.finished) return;
			if (!more) { Finish(r); return; }
			object y = r.root.Current;
			r.wait = y;
			r.waitFrame = Time.frameCount;
			if (y is WaitForEndOfFrame) r.waitPass = endPasses;
			if (y is WaitForFixedUpdate) r.waitPass = fixedPasses;
			WaitForSeconds ws = y as WaitForSeconds;
			if (ws != null) r.waitUntil = Time.time + ws.seconds;
			Coroutine other = y as Coroutine;
			if (other != null && !other.done) other.routine.waiters.Add(r);
			IEnumerator nested = y as IEnumerator;
			if (nested != null)
			{
				Routine c = NewRoutine(r.owner, nested, null);
				r.child = c;
				r.wait = c.handle;
				c.waiters.Add(r);
				Advance(c);
			}
		}

		static void Finish(Routine r)
		{
			r.finished = true;
			r.handle.done = true;
			routines.Remove(r);
			foreach (Routine w in r.waiters)
				if (!w.finished) ready.Enqueue(w);
			r.waiters.Clear();
		}

		// Resumes the routines whose awaited coroutine has ended.
		static void Pump()
		{
			if (pumping) return;
			pumping = true;
			try
			{
				while (ready.Count > 0)
				{
					Routine r = ready.Dequeue();
					if (r.finished) continue;
					if (!Object.Alive(r.owner) || !r.owner.gameObject.activeInHierarchy) { Kill(r); continue; }
					r.child = null;
					Advance(r);
				}
			}
			finally { pumping = false; }
		}

		static bool Due(Routine r)
		{
			object y = r.wait;
			if (y is WaitForFixedUpdate || y is WaitForEndOfFrame || r.waitFrame >= Time.frameCount) return false;
			if (y is WaitForSeconds) return Time.time + 1e-5f >= r.waitUntil;
			Coroutine c = y as Coroutine;
			if (c != null) return c.done && !ready.Contains(r);
			AsyncOperation op = y as AsyncOperation;
			if (op != null) return op.isDone;
			return true;
		}

		static void ResumeWaiting(Predicate<Routine> due)
		{
			foreach (Routine r in routines.ToArray())
			{
				if (r.finished) continue;
				if (!Object.Alive(r.owner) || !r.owner.gameObject.activeInHierarchy) { Kill(r); continue; }
				if (r.child != null) continue;
				if (!due(r)) continue;
				Advance(r);
				Pump();
			}
			Pump();
		}

		static void Kill(Routine r)
		{
			if (r.finished) return;
			r.finished = true;
			r.handle.done = true;
			routines.Remove(r);
			if (r.child != null) Kill(r.child);
			foreach (Routine w in r.waiters)
				if (!w.finished) ready.Enqueue(w);
			r.waiters.Clear();
		}

		internal static void StopRoutines(MonoBehaviour owner, Predicate<Routine> match)
		{
			foreach (Routine r in routines.ToArray())
				if (ReferenceEquals(r.owner, owner) && !r.finished && match(r)) Kill(r);
			Pump();
		}

		// ---- async operations: completed is raised from the frame loop once isDone reads true ----

		internal static void TrackOperation(AsyncOperation op) { lock (operations) operations.Add(op); }

		static void RaiseCompletedOperations()
		{
			AsyncOperation[] ops;
			lock (operations) ops = operations.ToArray();
			foreach (AsyncOperation op in ops)
			{
				bool done;
				try { done = op.isDone; }
				catch (Exception e) { Debug.LogException(e); done = true; }
				if (!done) continue;
				lock (operations) operations.Remove(op);
				try { op.InvokeCompleted(); }
				catch (Exception e) { Debug.LogException(e); }
			}
		}
	}
}
