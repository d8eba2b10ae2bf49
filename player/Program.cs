using System;
using System.IO;

namespace Player
{
	/// <summary>
	/// The start: plays Unity's part. Loads the first scene and runs the commands read from
	/// standard input, one a line, echoing each; PlayerPrefs are kept in the file PLAYERPREFS_PATH
	/// names (playerprefs.txt here by default), so a second run goes on from the first. What the
	/// Fuse server sends as remote configuration is read from the file FUSE_CONFIG_PATH names,
	/// one "key=value" a line.
	/// </summary>
	public static class Program
	{
		public static void Main()
		{
			if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("PLAYERPREFS_PATH")))
			{
				Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", Path.GetFullPath("playerprefs.txt"));
			}
			string fuseConfig = Environment.GetEnvironmentVariable("FUSE_CONFIG_PATH");
			if (!string.IsNullOrEmpty(fuseConfig))
			{
				foreach (string pair in File.ReadAllLines(fuseConfig))
				{
					string[] keyValue = pair.Split(new[] { '=' }, 2);
					FuseSDK.GameConfiguration[keyValue[0]] = keyValue.Length > 1 ? keyValue[1] : "";
				}
			}
			Scenes.Start();
			string line;
			while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
			{
				Console.WriteLine("> " + line);
				string output = Commands.Execute(line);
				if (output.Length > 0)
				{
					Console.WriteLine(output);
				}
			}
			Console.WriteLine("> quit");
			Commands.Execute("quit");
		}
	}
}
