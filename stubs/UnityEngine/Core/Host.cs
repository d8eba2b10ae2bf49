// The host surface of the engine stand-in: what Unity's player does around the game. A test or
// the runner registers scene builders, loads scenes, runs frames and sets the input.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static partial class Host
	{
		private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static string pendingLevel;
		internal static double time;
		internal static double unscaledTime;
		private static double fixedTime;

		// The last log lines (at most 1000), as "Level: message".
		public static readonly List<string> Log = new List<string>();

		// The last address given to Application.OpenURL.
		public static string OpenedUrl { get; internal set; }

		// Destroys every object (sending OnDisable/OnDestroy), then forgets scenes, PlayerPrefs
		// memory (the file is read again on next use), time, input, screen size and the log.
		public static void Reset()
		{
			foreach (GameObject go in gameObjects.ToArray())
			{
				if (go.transform.parent == null)
				{
					DestroyNow(go);
				}
			}
			foreach (GameObject go in gameObjects.ToArray())
			{
				MarkDestroyed(go);
			}
			behaviours.Clear();
			coroutines.Clear();
			pendingDestroys.Clear();
			pendingStarts.Clear();
			scenes.Clear();
			pendingLevel = null;
			Application.loadedLevelName = "";
			OpenedUrl = null;
			PlayerPrefs.Forget();
			time = unscaledTime = fixedTime = 0;
			Time.frameCount = 0;
			Time.timeScale = 1f;
			Time.fixedDeltaTime = Time.step;
			Input.Clear();
			SetAcceleration(Vector3.zero);
			SetScreen(1280, 720);
			AudioListener.volume = 1f;
			GUI.pendingClicks.Clear();
			GUI.Drawn.Clear();
			Social.Reset();
			Log.Clear();
		}

		public static void RegisterScene(string name, Action build)
		{
			scenes[name] = build;
		}

		// Application.LoadLevel done at once.
		public static void LoadScene(string name)
		{
			Application.LoadLevel(name);
			LoadPendingLevel();
		}

		// A prefab asset: an object outside the scene (no messages, not found by Find, kept across
		// level loads) to Instantiate from. Its clones are ordinary scene objects.
		public static GameObject Prefab(string name, params Type[] components)
		{
			GameObject go = new GameObject(name);
			go.m_IsPrefab = true;
			foreach (Type type in components)
			{
				go.AddComponent(type);
			}
			return go;
		}

		public static void SetKey(KeyCode key, bool down)
		{
			if (down)
			{
				Input.hostKeys.Add(key);
			}
			else
			{
				Input.hostKeys.Remove(key);
			}
		}

		// The pointer (mouse button 0 and a single touch), in screen pixels from the bottom left.
		public static void SetPointer(Vector2 position, bool down)
		{
			Input.hostPointer = position;
			Input.hostDown = down;
		}

		public static void SetScreen(int width, int height)
		{
			Screen.width = width;
			Screen.height = height;
		}

		// One frame: input, pending Starts, FixedUpdate (per fixed step of scaled time), Update,
		// coroutines, LateUpdate, OnGUI, then the end-of-frame destroys and level load.
		public static void Frame()
		{
			Time.frameCount++;
			unscaledTime += Time.step;
			time += Time.step * Time.timeScale;
			Input.NextFrame();
			RunStarts();
			while (fixedTime + Time.fixedDeltaTime <= time + 1e-6)
			{
				fixedTime += Time.fixedDeltaTime;
				Time.inFixedUpdate = true;
				SendToStarted("FixedUpdate");
				Time.inFixedUpdate = false;
			}
			SendToStarted("Update");
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.Due)
				{
					c.Step();
				}
			}
			SendToStarted("LateUpdate");
			GUI.Drawn.Clear();
			SendToStarted("OnGUI");
			DestroyDue();
			LoadPendingLevel();
		}

		// Runs frames until that much unscaled time has passed.
		public static void Run(float seconds)
		{
			int frames = (int)Math.Ceiling(seconds / Time.step - 1e-4);
			for (int i = 0; i < frames; i++)
			{
				Frame();
			}
		}

		// OnApplicationQuit to every awake behaviour of the scene, then PlayerPrefs.Save().
		public static void Quit()
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
			{
				if (b.m_Awoken && !b.m_Destroyed)
				{
					Send(b, "OnApplicationQuit", null, false);
				}
			}
			PlayerPrefs.Save();
		}

		private static void LoadPendingLevel()
		{
			string name = pendingLevel;
			if (name == null)
			{
				return;
			}
			pendingLevel = null;
			foreach (GameObject go in gameObjects.ToArray())
			{
				if (go.transform.parent == null && !go.m_DontDestroyOnLoad && !go.m_IsPrefab)
				{
					DestroyNow(go);
				}
			}
			Application.loadedLevelName = name;
			if (scenes.TryGetValue(name, out Action build))
			{
				build();
			}
			else
			{
				Debug.LogError("Level '" + name + "' couldn't be loaded: no scene of that name was registered.");
			}
		}

		internal static void Write(string level, object message)
		{
			string line = level + ": " + message;
			Console.WriteLine(line);
			Log.Add(line);
			if (Log.Count > 1000)
			{
				Log.RemoveAt(0);
			}
		}
	}
}
