using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in's state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Plays the example program as a player types it.</summary>
static class Play
{
	/// <summary>A fresh start of the program with seed 1, then the commands; returns what was printed.</summary>
	internal static string Fresh(params string[] commands)
	{
		Host.Boot();
		Host.Command("seed 1");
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

	internal static GameObject Player()
	{
		return GameObject.FindGameObjectWithTag("Player");
	}

	/// <summary>Places a copy of a prefab in the scene, as a spawner would.</summary>
	internal static GameObject Spawn(GameObject prefab, float x, float y, float z, float turn = 0)
	{
		return (GameObject)UnityEngine.Object.Instantiate(prefab, new Vector3(x, y, z), Quaternion.Euler(0, turn, 0));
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
