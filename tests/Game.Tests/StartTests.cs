using System;
using System.IO;
using Player;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// The start (part 5): the player program reads typed commands, one a line, and keeps
	// PlayerPrefs in the file PLAYERPREFS_PATH names, so a second run goes on from the first.
	public class StartTests
	{
		// A run of the program with the commands piped in; returns what it printed.
		private static string Run(string commands)
		{
			Host.Reset();
			TextReader input = Console.In;
			TextWriter output = Console.Out;
			StringWriter printed = new StringWriter();
			Console.SetIn(new StringReader(commands));
			Console.SetOut(printed);
			try
			{
				Program.Main();
			}
			finally
			{
				Console.SetIn(input);
				Console.SetOut(output);
			}
			return printed.ToString();
		}

		[Fact]
		public void ASessionEchoesAndRunsEachCommandAndASecondRunGoesOnFromTheFirst()
		{
			string path = Path.Combine(Path.GetTempPath(), "playerprefs-" + Guid.NewGuid() + ".txt");
			Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", path);
			try
			{
				string first = Run("tap ButtonOK\ntap ButtonTouchMode\nwait 0.5\ntap SteeringWheelSlider\ntap ButtonCareer\nshow\n");
				Assert.Contains("> tap ButtonOK\n", first);
				Assert.Contains("menus: OcMainMenu > MissionSelectMenu\n", first);
				Assert.Contains("touch mode SteeringWheelSlider", first);
				Assert.EndsWith("> quit\n", first.Replace("\r", ""));

				string second = Run("show\nquit\nshow\n");
				Assert.Contains("scene Startup", second);
				Assert.Contains("touch mode SteeringWheelSlider", second);
				Assert.Equal(2, second.Split("> show").Length);
				Assert.EndsWith("> quit\n", second.Replace("\r", ""));
			}
			finally
			{
				Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", null);
				File.Delete(path);
			}
		}

		[Fact]
		public void MistakesInACommandAreToldAndChangeNothing()
		{
			Host.Reset();
			Scenes.Start();
			Assert.Equal("Unknown command \"fly\". Commands: tap, hold, back, wait, crash, show, quit.", Commands.Execute("fly away"));
			Assert.Equal("Missing arguments: wait", Commands.Execute("wait"));
			Assert.Equal("Not a number in: wait soon", Commands.Execute("wait soon"));
			Assert.Equal("No control \"ButtonCareer\" on screen.", Commands.Execute("tap ButtonCareer"));
			Assert.Equal("No car \"Player\" in the level.", Commands.Execute("crash Player Rex 50"));
			Assert.Equal("", Commands.Execute("# a comment"));
			Assert.Equal("Startup", Application.loadedLevelName);
		}
	}
}
