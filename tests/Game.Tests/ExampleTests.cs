/*
 * Runs the example host as a child dotnet process, writes the commands to its standard input and
 * reads all of its output until it exits.
 */
using System.Diagnostics;
using System.IO;
using Xunit;

/// <summary>The game as a person runs it: the example host with commands on its standard input.</summary>
public class ExampleTests
{
	static string Run (string commands, out bool ended)
	{
		ProcessStartInfo start = new ProcessStartInfo ("dotnet", Path.Combine (System.AppContext.BaseDirectory, "example.dll"));
		start.RedirectStandardInput = true;
		start.RedirectStandardOutput = true;
		// A fresh data folder for each run keeps saved accounts and server choices from carrying
		// over.
		start.Environment ["GAME_DATA"] = Path.Combine (Path.GetTempPath (), "game-tests", System.Guid.NewGuid ().ToString ("N"));
		using (Process game = Process.Start (start)) {
			game.StandardInput.Write (commands);
			// Reading all output before WaitForExit keeps a full output pipe from blocking the
			// child.
			string output = game.StandardOutput.ReadToEnd ();
			game.WaitForExit ();
			ended = output.Contains ("game ended");
			return output;
		}
	}

	[Fact]
	public void BackKeyOnTheLoginScreenAsksThenQuits ()
	{
		bool ended;
		string output = Run ("send NoSuch Foo\nkey Escape\nwait 0.2\nshow\nsend PanelNotice OnOK\nwait 2\nshow\n", out ended);
		Assert.Contains ("no object NoSuch\n", output);
		Assert.Contains ("notice: 确定要退出游戏吗？", output);
		Assert.False (ended, "ExitGame ends the process at once");
		// Splitting on the level line and subtracting one counts the loads, which must be exactly
		// one.
		Assert.Equal (1, output.Split ("level: StateLogin").Length - 1);
	}
}
