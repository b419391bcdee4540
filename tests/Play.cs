using System;
using System.IO;
using Xunit;

// The engine stand-in's state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Plays the example program as a player types it.</summary>
static class Play
{
	/// <summary>A fresh start of the program, then the commands; returns what was printed.</summary>
	internal static string Fresh(params string[] commands)
	{
		Host.Boot();
		return Commands(commands);
	}

	internal static string Commands(params string[] commands)
	{
		return Printed(() => Array.ForEach(commands, Host.Command));
	}

	/// <summary>What the `show` command prints.</summary>
	internal static string Screen()
	{
		return Printed(Host.Show);
	}

	internal static string Printed(Action action)
	{
		TextWriter console = Console.Out;
		StringWriter printed = new StringWriter();
		Console.SetOut(printed);
		try
		{
			action();
		}
		finally
		{
			Console.SetOut(console);
		}
		return printed.ToString();
	}
}
