/*
 * On Awake, generates the level data and then loads the Town scene.
 */
using UnityEngine;
using System;

[Serializable]
public class TestLevelGenerationScript : MonoBehaviour
{
	public virtual  void Awake()
	{
		LevelGeneration.generateLevel();
		Debug.Log("loading town");
		Application.LoadLevel("Town");
	}
}
