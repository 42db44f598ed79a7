using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A fresh player for each test: its own preferences file, the game's Assets, the log kept.</summary>
public abstract class GameTest : IDisposable
{
	protected readonly StringWriter log = new StringWriter();
	protected readonly string temp_dir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

	/// <summary>The repository's Assets folder, wherever the tests were built.</summary>
	protected static readonly string assets = Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(SourcePath())), "Assets");

	static string SourcePath([CallerFilePath] string path = "")
	{
		return path;
	}

	protected GameTest()
	{
		Directory.CreateDirectory(temp_dir);
		Host.RegisterScenes();
		Engine.data_path = assets;
		PlayerPrefs.file_path = Path.Combine(temp_dir, "prefs.txt");
		Engine.Output = log;
		Engine.Reset();
		UnityEngine.Random.seed = 1;
	}

	public void Dispose()
	{
		Engine.Output = Console.Out;
		try { Directory.Delete(temp_dir, true); } catch (IOException) { }
	}

	protected void Load(string scene)
	{
		Engine.LoadScene(scene);
	}

	/// <summary>Builds the objects as a scene file would: they wake after the builder returns.</summary>
	protected void Build(Action build)
	{
		Engine.RegisterScene("_fx_test", build);
		Load("_fx_test");
	}

	protected void Frames(int n)
	{
		Engine.Frames(n);
	}

	/// <summary>Runs frames until the condition holds; fails after the limit.</summary>
	protected void FramesUntil(Func<bool> condition, int limit, string what)
	{
		for (int i = 0; i < limit; i++)
		{
			if (condition())
				return;
			Engine.Frame();
		}
		Assert.True(condition(), "not reached: " + what + "\n" + Tail());
	}

	protected string Tail()
	{
		string[] lines = log.ToString().Split('\n');
		return string.Join("\n", lines.Skip(Math.Max(0, lines.Length - 40)).ToArray());
	}

	protected void Command(string line)
	{
		new Commands(log).Run(line);
	}

	/// <summary>Whether the GUI drew the text last frame.</summary>
	protected static bool Drawn(string text)
	{
		return GUI.drawn.Any(r => r.text == text);
	}
}
