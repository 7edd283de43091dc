/*
 * Creates NPC objects and keeps a pool of saved NPC walkers for reuse. RandomNPC instantiates the
 * "Adult" resource and tags it transient. When the pool is not empty, it has a 25 in 100 chance of
 * copying a saved NPC's name, quest and memorable flag and removing that NPC from the pool.
 * Otherwise it picks a name at random from a fixed list.
 */
using UnityEngine;
using Object = UnityEngine.Object;

[System.Serializable]
public class NPCManager
{
	[System.NonSerialized]
	public static UnityScript.Lang.Array savedNPCs = new UnityScript.Lang.Array();

	public static GameObject RandomNPC()
	{
		GameObject npcObject = (GameObject)Object.Instantiate(Resources.Load("Adult"));
		npcObject.tag = "transient";

		var npc = npcObject.GetComponent<NPCWalkerController>();

		// Random.Range(0, 100) yields 0..99, so values 0..24 give the 25 in 100 chance.
		if (NPCManager.savedNPCs.length > 0 && Random.Range(0, 100) < 25)
		{
			var other = (NPCWalkerController)NPCManager.savedNPCs[Random.Range(0, NPCManager.savedNPCs.length)];
			npc.characterName = other.characterName;
			npc.quest = other.quest;
			npc.memorable = other.memorable;
			NPCManager.savedNPCs.Remove(other);
		}
		else
		{
			string[] nameList = new string[] {
				"Tommie Schneider",
				"Rachael George",
				"Bobby Mcbride",
				"Georgia Foster",
				"Iris Estrada",
				"Charles Hayes",
				"Arnold Carroll",
				"Opal Neal",
				"Lonnie Flores",
				"Omar Fuller",
				"Dora Massey",
				"Jonathan Nichols",
				"Hubert Parks",
				"Lucia Mcguire",
				"Luke Cortez",
				"John Park",
				"Ella Hammond",
				"Jacquelyn Higgins",
				"Jonathon Barker",
				"Randall Fleming",
				"Darren Cobb",
				"Percy Leonard",
				"Priscilla Joseph",
				"Ray Santiago",
				"Sean Wise",
				"Lynn Nash",
				"Brenda Hernandez",
				"Arthur Herrera",
				"Terrell Reynolds",
				"Kathryn Alvarez",
				"Cedric Sharp",
				"Brad Barton",
				"Noel Hawkins",
				"Darin Burton",
				"Marshall Shelton",
				"Alma Henry",
				"Elvira Dean",
				"Jennifer Hodges",
				"Jill Ball",
				"Tim Washington",
				"Shelley Osborne",
				"Karl Woods",
				"Roy Floyd",
				"Adrian Adkins",
				"Velma Chambers",
				"Angelo Pierce",
				"Marlon Ryan",
				"Jorge Johnston",
				"Leo Smith",
				"Johanna Roy"
			};

			npc.characterName = nameList[UnityEngine.Random.Range(0, nameList.Length)];
		}

		npcObject.name = "Adult:" + npc.characterName;

		return npcObject;
	}

	public static void AddNPC(NPCWalkerController npc)
	{
		// The pool is copied into a typed array only to search it, so a walker already saved is
		// not added twice.
		if (System.Array.IndexOf((NPCWalkerController[])NPCManager.savedNPCs.ToBuiltin(typeof(NPCWalkerController)), npc) < 0)
		{
			NPCManager.savedNPCs.Push(npc);
		}
	}
}
