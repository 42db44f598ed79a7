// The start: does the part of the Unity player and its scene files. It registers a builder for
// each scene, loads the first one and runs the engine stand-in's loop on commands typed on
// standard input, one a line (see README.md).
using System;
using System.IO;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		Host.Start(args.Length > 0 ? args[0] : Host.first_scene);
		Commands commands = new Commands(Console.Out);
		string line;
		while (!Engine.quit_requested && (line = Console.ReadLine()) != null)
			commands.Run(line);
		if (!Engine.quit_requested)
			Application.Quit();
		Engine.Frame();
		return 0;
	}
}
