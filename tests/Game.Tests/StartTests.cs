using System;
using System.IO;
using Player;
using UnityEngine;
using Xunit;
using static Game.Tests.TestKit;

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
			WithPrefsFile(() =>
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
			});
		}
	}
}
