// The start's setup: where the game's data is, the scene builders, the first scene.
using System;
using System.IO;
using System.Reflection;
using UnityEngine;

public static partial class Host
{
	public const string first_scene = "_Publisher_Logos";
	static bool registered;

	/// <summary>The Assets folder: beside the working folder or above the program's own folder.</summary>
	public static string FindAssets()
	{
		foreach (string start in new string[] { Directory.GetCurrentDirectory(), AppDomain.CurrentDomain.BaseDirectory })
			for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
				if (Directory.Exists(Path.Combine(d.FullName, "Assets")) && File.Exists(Path.Combine(d.FullName, "Game.sln")))
					return Path.Combine(d.FullName, "Assets");
		return Path.GetFullPath("Assets");
	}

	/// <summary>Registers every scene's builder, once.</summary>
	public static void RegisterScenes()
	{
		if (registered)
			return;
		registered = true;
		Engine.data_path = FindAssets();
		// The project's Script Execution Order: Level.Update runs after the blocks', so a block that
		// raises NeedDelete (and sends its mana and hidden bonus) is taken off the board in the same frame.
		Engine.execution_order[typeof(Level)] = 100;
		// Resources don't depend on the scene: the object a sound plays on is there for every scene.
		GamePrefabs.SoundObjects();
		foreach (MethodInfo m in typeof(Scenes).GetMethods(BindingFlags.Public | BindingFlags.Static))
			foreach (SceneAttribute scene in m.GetCustomAttributes(typeof(SceneAttribute), false))
				Engine.RegisterScene(scene.name, (Action)Delegate.CreateDelegate(typeof(Action), m));
	}

	/// <summary>A fresh player at the given scene.</summary>
	public static void Start(string scene)
	{
		RegisterScenes();
		Engine.Reset();
		Engine.LoadScene(scene);
	}
}

/// <summary>Marks a method of Scenes as the builder of the scene of that name.</summary>
[AttributeUsage(AttributeTargets.Method)]
public class SceneAttribute : Attribute
{
	public readonly string name;
	public SceneAttribute(string name) { this.name = name; }
}
