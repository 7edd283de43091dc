// The host's part of the start: builds the scenes and prefabs the engine would load, loads the scene
// named on the command line and hands over to the engine stand-in's text window.
using UnityEngine;

public static class Program {
	public static void Main(string[] args) {
		Scenes.Register();
		EngineHost.LoadScene(args.Length > 0 ? args[0] : "Start");
		foreach (string line in EngineHost.Log) System.Console.WriteLine(line);
		EngineHost.Run(System.Console.In, System.Console.Out);
	}
}
