/*
 * Runs the town room with a follow camera. A 40-unit trigger sphere is hung under the player as
 * the NPC simulation space. Tick keeps spawning NPCs that walk from one passage to another, up to
 * maxNPCs. OnLevelWasLoaded records the town as the current room, and its east ground exit leads
 * to the first generated room.
 */
using System;
using System.Collections;
using Boo.Lang;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class TownScript : RoomScript
{
	public Room townRoom;
	[NonSerialized]
	public static  int maxNPCs = 20;

	public SphereCollider simulationSpace;

	public virtual  void Awake()
	{
		base.Awake();
		cameraClass = typeof(FollowCameraController);
	}

	public virtual  void OnDestroy()
	{
		// The sphere hangs under the player rather than under this object, so it has to be
		// destroyed by hand.
		UnityEngine.Object.Destroy(simulationSpace.gameObject);
	}

	public virtual  void Start()
	{
		base.Start();

		// add simulation space
		GameObject spaceObject = new GameObject("simulation space");
		spaceObject.transform.parent = PlayerController.player.transform;
		simulationSpace = (SphereCollider)spaceObject.AddComponent(typeof(SphereCollider));
		simulationSpace.isTrigger = true;
		simulationSpace.radius = 40.0f;
		SimulationSpace spaceScript = (SimulationSpace)spaceObject.AddComponent(typeof(SimulationSpace));
		spaceScript.town = this;

		StartCoroutine_Auto(Tick());
	}

	public virtual  void OnLevelWasLoaded(int level)
	{
		townRoom = new Room(1);
		townRoom.eastGroundExit = new Hash{
			{"room", LevelGeneration.rooms[0]},
			{"upper", false}
		};
		townRoom.template = level;
		townRoom.objects["placed"] = new Hashtable();
		LevelGeneration.currentRoom = townRoom;

		base.OnLevelWasLoaded(level);
	}

	public virtual  IEnumerator Tick()
	{
		while (true)
		{
			yield return new WaitForSeconds((UnityEngine.Random.value * 3f) - 1f);

			// Integer Range gives 0, 1 or 2, so each wake-up spawns with a one-in-three chance.
			float roll = UnityEngine.Random.Range(0,3);
			if (roll == 0){
				if (GameObject.FindGameObjectsWithTag("transient").Length < maxNPCs) {
					GameObject npc = NPCManager.RandomNPC();

					GameObject startDoor = findTarget();
					((NPCWalkerController)npc.GetComponent(typeof(NPCWalkerController))).startDoor = startDoor;

					// place them at a door
					Vector3 startCenter = Geometry.findCenter(startDoor);
					// The destination picked below is drawn again until its centre differs from
					// this start, so the town needs two passages with distinct centres.
					npc.transform.position = startCenter;

					// find a path
					Vector3 destination = startCenter;
					while (destination == startCenter) destination = Geometry.findCenter(findTarget());
					
					NavMeshAgent agent =(NavMeshAgent)npc.AddComponent("NavMeshAgent");
					agent.SetDestination(destination);
					((NPCWalkerController)npc.GetComponent(typeof(NPCWalkerController))).realGoal = destination;
					yield return null;
				}
			}
		
		}
	}

	public virtual  GameObject findTarget()
	{
		GameObject[] passageways = GameObject.FindGameObjectsWithTag("passage");
		// Integer Range excludes the length, so any passage can be picked; at least one must
		// exist.
		return passageways[UnityEngine.Random.Range(0, passageways.Length)];
	}

	public virtual  void cullNPC(GameObject npc)
	{
		UnityEngine.Object.Destroy(npc);
	}
	
}
