/*
 * Moves the player between generated rooms. Entering a door's trigger reads the lowercased parent
 * name and finds the matching exit table on LevelGeneration.currentRoom. It then either switches
 * currentRoom and loads that room's template or loads the Town scene. The static nom and upper
 * survive the load, so Enter can place the player beside the matching door of the new room.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class DoorScript : MonoBehaviour{
	[System.NonSerialized]
	public static string nom;
	[System.NonSerialized]
	public static bool upper;
	
	public void OnTriggerEnter(Collider other){
		if(other.gameObject != PlayerController.player) return;
		if(Transition.Fading()){
			Debug.Log("transitioning!",gameObject);
			return;
		}
		
		// The name picks the exit: "upperlevel" selects the upper set, then westground,
		// eastground, westhigh and easthigh are tried in that order. So "UpperLevel_EastHigh" maps
		// to upperLevel_eastHighExit.
		string dirName = gameObject.transform.parent.name.ToLower();
		 
		 nom = dirName;
		 
		 Room room = LevelGeneration.currentRoom;
		 Hashtable current = null;
		 
		if(dirName.Contains("upperlevel")){
		 if(dirName.Contains("westground")){
		 	current = ((StairsRoom)room).upperLevel_westGroundExit;
		 }else if(dirName.Contains("eastground")){
		 	current = ((StairsRoom)room).upperLevel_eastGroundExit;
		 }else if(dirName.Contains("westhigh")){
		 	current = ((StairsRoom)room).upperLevel_westHighExit;
		 }else if(dirName.Contains("easthigh")){
		 	current = ((StairsRoom)room).upperLevel_eastHighExit;
		 }else
		 	Debug.LogError("ERROR. can't find exit",gameObject);
		 }else{
		 if(dirName.Contains("westground")){
		 	current = room.westGroundExit;
		 }else if(dirName.Contains("eastground")){
		 	current = room.eastGroundExit;
		 }else if(dirName.Contains("westhigh")){
		 	current = room.westHighExit;
		 }else if(dirName.Contains("easthigh")){
		 	current = room.eastHighExit;
		 }else
		 	Debug.LogError("ERROR. can't find exit",gameObject);
		 }
		 // A room entry takes priority over a town entry; with neither, an error is logged and the
		 // current room's template is loaded again.
		 if(IsSet(current["room"])){
		 LevelGeneration.currentRoom=(Room)current["room"];
		 upper = (bool)current["upper"];
		 }else{
		 	if(IsSet(current["town"])){
		 		Transition.LoadLevel("Town",1,1.5f,Color.black);
		 		return;
		 	}else{
		 	Debug.LogError("ERROR:exit room not found:" + dirName,gameObject);
		 	}
		 }
		Transition.LoadLevel(LevelGeneration.currentRoom.template,1,1.5f,Color.black);
	}
	
	/// <summary>
	/// A bool counts only when true; any other value counts when it is not null.
	/// </summary>
	private static bool IsSet(object value){
		if(value is bool) return (bool)value;
		return value != null;
	}
	
	public void Enter(string nom){
	
		// Only the static field is cleared; the parameter keeps the name. Leaving west arrives 1
		// unit west of the new room's east passage, and the other sides mirror this.
		DoorScript.nom=null;
		float dist = 1f;
		
		Vector3 spawnPoint = Vector3.zero;
		
		if(nom.Contains("westground")){
		 	spawnPoint = findSpawnPoint(prefix(nom) + "eastGround_passage");
		 	spawnPoint.x-=dist;
		 }else if(nom.Contains("eastground")){
		 	spawnPoint = findSpawnPoint(prefix(nom) + "westGround_passage");
		 	spawnPoint.x+=dist;
		 }else if(nom.Contains("westhigh")){
		 	spawnPoint = findSpawnPoint(prefix(nom) + "eastHigh_passage");
		 	spawnPoint.x-=dist;
		 }else if(nom.Contains("easthigh")){
		 	spawnPoint = findSpawnPoint(prefix(nom) + "westHigh_passage");
		 	spawnPoint.x+=dist;
		}
		 
		GameObject player = PlayerController.player;
		player.transform.position = spawnPoint;
	}
	
	/// <summary>
	/// The argument is ignored; only the static upper flag chooses the prefix.
	/// </summary>
	public string prefix(string nom){
		return (upper) ? "upperLevel_":"";
	}
	
	public Vector3 findSpawnPoint(string nom){
		GameObject obj = GameObject.Find(nom);
		GameObject mesh = null;
		
		if(obj){
		foreach(Transform child in obj.transform)
			if(child.gameObject.name.ToLower().Contains("mesh")){
				mesh=child.gameObject;
				break;
			}
				
		}
		
		// With no child whose name contains "mesh", the error is logged and the editor pauses.
		if(!mesh){
			Debug.LogError("error! can't find entrance door! " + nom,gameObject);
			Debug.Break();
		}
		
		Debug.Log("spawn point",mesh);
		return Geometry.findCenter(mesh);
	}
}
