/*
 * Keeps the object holding the sprite atlas list alive across scene loads.
 */
using UnityEngine;

[System.Serializable]
public class Atlases : MonoBehaviour{
	
	public exAtlas[] atlases;
	
	public void Awake(){
		DontDestroyOnLoad(gameObject);
	}
	
}
