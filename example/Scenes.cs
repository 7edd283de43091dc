// The scenes and prefabs that the engine would load, built with the project's own classes.
using UnityEngine;

public static class Scenes {
	public static void Register() {
	}
}
