// Stand-in for the Unity engine (not Unity's code): scripts, coroutines and invokes.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;

		public static void print(object message)
		{
			Debug.Log(message);
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Scheduler.Start(this, routine, null);
		}

		public Coroutine StartCoroutine(string method_name)
		{
			return StartCoroutine(method_name, null);
		}

		public Coroutine StartCoroutine(string method_name, object value)
		{
			object result = Messages.Invoke(this, method_name, value, value != null);
			IEnumerator routine = result as IEnumerator;
			if (routine == null)
			{
				Debug.LogError("StartCoroutine: " + method_name + " is not a coroutine of " + GetType().Name);
				return null;
			}
			return Scheduler.Start(this, routine, method_name);
		}

		public void StopCoroutine(string method_name)
		{
			Scheduler.Stop(this, method_name);
		}

		public void StopAllCoroutines()
		{
			Scheduler.Stop(this, null);
		}

		public void Invoke(string method_name, float time)
		{
			Scheduler.AddInvoke(this, method_name, time);
		}

		public void CancelInvoke(string method_name)
		{
			Scheduler.CancelInvoke(this, method_name);
		}
	}

	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string method_name;
		internal bool done;
		internal object waiting;
		internal float wake_time;
		internal Coroutine waiting_for;
	}

	/// <summary>Runs the coroutines and the invokes, one step a frame.</summary>
	internal static class Scheduler
	{
		internal static List<Coroutine> running = new List<Coroutine>();
		static List<InvokeItem> invokes = new List<InvokeItem>();

		class InvokeItem
		{
			public MonoBehaviour owner;
			public string method_name;
			public float time;
		}

		internal static void Reset()
		{
			running.Clear();
			invokes.Clear();
		}

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string method_name)
		{
			Coroutine co = new Coroutine { owner = owner, routine = routine, method_name = method_name };
			// An inactive or destroyed owner gets a coroutine already marked done, with no
			// message, where Unity logs an error that the coroutine could not be started.
			if (!owner.gameObject.active || owner.destroyed)
			{
				co.done = true;
				return co;
			}
			running.Add(co);
			Step(co);
			return co;
		}

		internal static void Stop(MonoBehaviour owner, string method_name)
		{
			foreach (Coroutine co in running)
				if (co.owner == (object)owner && (method_name == null || co.method_name == method_name))
					co.done = true;
			running.RemoveAll(c => c.done);
		}

		internal static void StopAllOf(GameObject go)
		{
			foreach (Coroutine co in running)
				if (ReferenceEquals(co.owner.gameObject, go))
					co.done = true;
			running.RemoveAll(c => c.done);
		}

		/// <summary>Runs the coroutine up to its next yield and notes what it waits for.</summary>
		static void Step(Coroutine co)
		{
			if (co.done)
				return;
			bool more;
			try
			{
				more = co.routine.MoveNext();
			}
			catch (Exception e)
			{
				co.done = true;
				Debug.LogException(e);
				return;
			}
			if (!more)
			{
				co.done = true;
				return;
			}
			object y = co.routine.Current;
			co.waiting = y;
			co.waiting_for = null;
			// A yielded WaitForFixedUpdate, null or any other value is not matched below, so the
			// coroutine resumes in the next RunAfterUpdate, while Unity resumes WaitForFixedUpdate
			// after the physics step.
			if (y is WaitForSeconds)
				co.wake_time = Time.time + ((WaitForSeconds)y).seconds;
			else if (y is Coroutine)
				co.waiting_for = (Coroutine)y;
			else if (y is IEnumerator)
				co.waiting_for = Start(co.owner, (IEnumerator)y, null);
		}

		static bool Alive(Coroutine co)
		{
			if (co.done)
				return false;
			if (co.owner.destroyed || co.owner.gameObject == null || co.owner.gameObject.destroyed || !co.owner.gameObject.active)
			{
				co.done = true;
				return false;
			}
			return true;
		}

		/// <summary>Resumes the coroutines that wait for the frame or for time (after Update).</summary>
		internal static void RunAfterUpdate()
		{
			foreach (Coroutine co in running.ToArray())
			{
				if (!Alive(co))
					continue;
				object y = co.waiting;
				if (y is WaitForEndOfFrame)
					continue;
				if (y is WaitForSeconds && Time.time < co.wake_time)
					continue;
				if (co.waiting_for != null && !co.waiting_for.done)
					continue;
				Step(co);
			}
			running.RemoveAll(c => c.done);
		}

		internal static void RunEndOfFrame()
		{
			foreach (Coroutine co in running.ToArray())
				if (Alive(co) && co.waiting is WaitForEndOfFrame)
					Step(co);
			running.RemoveAll(c => c.done);
		}

		internal static void AddInvoke(MonoBehaviour owner, string method_name, float time)
		{
			invokes.Add(new InvokeItem { owner = owner, method_name = method_name, time = Time.time + time });
		}

		internal static void CancelInvoke(MonoBehaviour owner, string method_name)
		{
			invokes.RemoveAll(i => i.owner == (object)owner && (method_name == null || i.method_name == method_name));
		}

		internal static void RunInvokes()
		{
			foreach (InvokeItem item in invokes.ToArray())
			{
				if (!invokes.Contains(item) || Time.time < item.time)
					continue;
				if (item.owner.destroyed || item.owner.gameObject.destroyed)
				{
					invokes.Remove(item);
					continue;
				}
				invokes.Remove(item);
				Messages.Invoke(item.owner, item.method_name, null, false);
			}
		}
	}
}
