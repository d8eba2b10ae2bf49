// Stand-ins for UnityEngine.YieldInstruction, Coroutine and WaitForSeconds. A coroutine steps its
// IEnumerator: null (or any other value) waits a frame, WaitForSeconds waits scaled time, a
// Coroutine waits until that one is done, and a yielded IEnumerator runs nested in place.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class YieldInstruction
	{
	}

	public sealed partial class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;

		public WaitForSeconds(float seconds)
		{
			m_Seconds = seconds;
		}
	}

	public sealed partial class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator routine;
		internal readonly string methodName;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done;
		internal Coroutine waitingFor;
		internal double resumeTime;
		internal int steppedFrame;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			this.owner = owner;
			this.routine = routine;
			this.methodName = methodName;
			stack.Push(routine);
		}

		// Due when its frame has passed, its wait has elapsed and the one it waits for is done.
		internal bool Due
		{
			get { return !done && steppedFrame < Time.frameCount && Host.time >= resumeTime - 1e-6 && (waitingFor == null || waitingFor.done); }
		}

		// Runs until the next yield that waits; an exception ends the coroutine and is logged.
		internal void Step()
		{
			steppedFrame = Time.frameCount;
			waitingFor = null;
			resumeTime = 0;
			while (!done)
			{
				IEnumerator top = stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (System.Exception e)
				{
					Debug.LogException(e);
					Finish();
					return;
				}
				if (!more)
				{
					stack.Pop();
					if (stack.Count == 0)
					{
						Finish();
					}
					continue;
				}
				object current = top.Current;
				if (current is IEnumerator nested)
				{
					stack.Push(nested);
					continue;
				}
				if (current is Coroutine other)
				{
					if (other.done)
					{
						continue;
					}
					waitingFor = other;
				}
				else if (current is WaitForSeconds wait)
				{
					resumeTime = Host.time + wait.m_Seconds;
				}
				return;
			}
		}

		internal void Finish()
		{
			done = true;
			Host.coroutines.Remove(this);
			foreach (Coroutine waiter in Host.coroutines.ToArray())
			{
				if (waiter.waitingFor == this && !waiter.done)
				{
					waiter.Step();
				}
			}
		}
	}
}
