using System;
using System.IO;
using Player;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// What the test classes share: typed commands at the player, objects laid out as a prefab has
	// them, and a PlayerPrefs file of the test's own.
	internal static class TestKit
	{
		// Runs the commands; each must print nothing (a tap that finds no control prints why).
		public static void Play(params string[] lines)
		{
			foreach (string line in lines)
			{
				Assert.Equal("", Commands.Execute(line));
			}
		}

		public static GameObject Inactive(string name)
		{
			GameObject gameObject = new GameObject(name);
			gameObject.SetActive(false);
			return gameObject;
		}

		public static T Inactive<T>(string name) where T : Component
		{
			return Inactive(name).AddComponent<T>();
		}

		// Parented first, so a child of a prefab is part of the prefab before it gets components.
		public static GameObject Child(GameObject parent, string name)
		{
			GameObject child = new GameObject(name);
			child.transform.parent = parent.transform;
			return child;
		}

		public static T Child<T>(GameObject parent, string name) where T : Component
		{
			return Child(parent, name).AddComponent<T>();
		}

		// Runs the test with PlayerPrefs kept in a file of its own, removed afterwards.
		public static void WithPrefsFile(Action test)
		{
			string path = Path.Combine(Path.GetTempPath(), "playerprefs-" + Guid.NewGuid() + ".txt");
			Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", path);
			try
			{
				test();
			}
			finally
			{
				Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", null);
				File.Delete(path);
				Host.Reset();
			}
		}
	}
}
