// Stand-in for UnityEngine.Input: keys and one pointer (the mouse and a single touch) as the host
// set them (Host.SetKey, Host.SetPointer), read once at the start of each frame, so Down/Up hold
// for the one frame where the state changed; the device's acceleration in g as the host set it
// (Host.SetAcceleration).
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0,
		Escape = 27,
	}

	public enum TouchPhase
	{
		Began = 0,
		Moved = 1,
		Stationary = 2,
		Ended = 3,
		Canceled = 4,
	}

	public partial struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static partial class Input
	{
		// What the host set, and the frame's current and previous readings of it.
		internal static readonly HashSet<KeyCode> hostKeys = new HashSet<KeyCode>();
		internal static Vector2 hostPointer;
		internal static bool hostDown;
		internal static Vector3 hostAcceleration;
		private static HashSet<KeyCode> keys = new HashSet<KeyCode>();
		private static HashSet<KeyCode> lastKeys = new HashSet<KeyCode>();
		private static Vector2 pointer;
		private static Vector2 lastPointer;
		private static bool down;
		private static bool lastDown;

		internal static void NextFrame()
		{
			lastKeys = keys;
			keys = new HashSet<KeyCode>(hostKeys);
			lastPointer = pointer;
			lastDown = down;
			pointer = hostPointer;
			down = hostDown;
		}

		internal static void Clear()
		{
			hostKeys.Clear();
			keys.Clear();
			lastKeys.Clear();
			hostPointer = pointer = lastPointer = Vector2.zero;
			hostDown = down = lastDown = false;
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return keys.Contains(key) && !lastKeys.Contains(key);
		}

		public static bool GetKeyUp(KeyCode key)
		{
			return !keys.Contains(key) && lastKeys.Contains(key);
		}

		public static Vector3 acceleration
		{
			get { return hostAcceleration; }
		}

		public static Vector3 mousePosition
		{
			get { return pointer; }
		}

		public static bool GetMouseButton(int button)
		{
			return button == 0 && down;
		}

		public static bool GetMouseButtonDown(int button)
		{
			return button == 0 && down && !lastDown;
		}

		public static bool GetMouseButtonUp(int button)
		{
			return button == 0 && !down && lastDown;
		}

		// One touch while the pointer is down, and in the frame it is released (Ended).
		public static int touchCount
		{
			get { return down || lastDown ? 1 : 0; }
		}

		public static Touch GetTouch(int index)
		{
			if (index < 0 || index >= touchCount)
			{
				throw new System.ArgumentException("Index out of bounds.");
			}
			TouchPhase phase = !lastDown ? TouchPhase.Began : !down ? TouchPhase.Ended : pointer != lastPointer ? TouchPhase.Moved : TouchPhase.Stationary;
			return new Touch { fingerId = 0, position = pointer, phase = phase };
		}
	}

	public static partial class Host
	{
		public static void SetAcceleration(Vector3 acceleration)
		{
			Input.hostAcceleration = acceleration;
		}
	}
}
