/*
 * Builds a random map of Room and StairsRoom objects spread over several floors, and stores it in
 * the static rooms list. generateLevel creates a fresh generator and seeds the object pools.
 * generateMap then indexes the templates by opening, builds floor 0 from the west entrance, and
 * adds one or two lower floors, each starting from the stairs room of the floor above. fillMap
 * adds the quest items last. generateFloor chains rooms along x, picking matching templates
 * through generateRoom and wiring exits with connectRooms. The templates index exists only while
 * generateMap runs, so generateRoom cannot be used outside it.
 */
using System.Collections;
using Boo.Lang;
using UnityEngine;
using UnityScript.Lang;
using Random = UnityEngine.Random;

[System.Serializable]
public class LevelGeneration
{
	/// <summary>
	/// Every room of the map in build order, set at the end of generateMap; fillMap draws from it,
	/// so it must be set before fillMap runs.
	/// </summary>
	[System.NonSerialized]
	public static Array rooms;

	[System.NonSerialized]
	public static Room currentRoom;

	/// <summary>
	/// The latest stairs room built; the next floor reuses it as its first room, so consecutive
	/// floors share it.
	/// </summary>
	private StairsRoom currentStairs;

	private Hashtable templates;

	/// <summary>
	/// Template ids up to this value are plain rooms and higher ids are stairs; generateRoom
	/// subtracts it and the StairsRoom constructor adds it back.
	/// </summary>
	[System.NonSerialized]
	public static int LAST_ROOM = 6;

	public static void Reset()
	{
		rooms = null;
		currentRoom = null;
	}

	public static void generateLevel()
	{
		var lvl = new LevelGeneration();
		ObjectPlacement.seedPools();
		lvl.generateMap("west");
		// Runs last because it needs the static rooms list and each room's toPlace array set by
		// fillRoom.
		fillMap();
	}

	/// <summary>
	/// Returns "rooms" and "stairs" maps from opening name to the template ids that have it open.
	/// With the shown tables, rooms["westHighOpen"] is [1, 2, 6] and stairs["westHighOpen"] is [8].
	/// </summary>
	public virtual Hashtable generateTemplatesHash()
	{
		Hashtable roomsByEntrance = new Hash();

		Array entrances = new Array(
			"westGroundOpen",
			"eastGroundOpen",
			"westHighOpen",
			"eastHighOpen"
		);

		foreach (object entrance in entrances)
		{
			roomsByEntrance[entrance] = new Array();
		}

		foreach (object templateId in Room.templates.Keys)
		{
			foreach (object side in entrances)
			{
				Hashtable roomHash = (Hashtable)Room.templates[templateId];
				if ((bool)roomHash[side])
				{
					((Array)roomsByEntrance[side]).Push(templateId);
				}
			}
		}

		Hashtable stairsByEntrance = new Hash();

		// Stairs also index their upper-level openings, so the stairs map has eight keys.
		entrances = entrances.Concat(new string[] {
			"upperLevel_westGroundOpen",
			"upperLevel_eastGroundOpen",
			"upperLevel_westHighOpen",
			"upperLevel_eastHighOpen"
		});

		foreach (object entrance in entrances)
		{
			stairsByEntrance[entrance] = new Array();
		}

		foreach (object templateId in StairsRoom.stairTemplates.Keys)
		{
			foreach (object enter in entrances)
			{
				Hashtable roomHash = (Hashtable)StairsRoom.stairTemplates[templateId];
				if ((bool)roomHash[enter])
				{
					((Array)stairsByEntrance[enter]).Push(templateId);
				}
			}
		}

		Hashtable result = new Hash();
		result.Add("rooms", roomsByEntrance);
		result.Add("stairs", stairsByEntrance);
		return result;
	}

	public virtual void generateMap(string entrance)
	{
		templates = generateTemplatesHash();
		Array floor = generateFloor(0, entrance);
		// Integer Random.Range excludes the maximum, so lvls is 2 or 3 and the loop adds floors at
		// level -1 and, for 3, at -2.
		int lvls = Random.Range(2, 4);
		for (int k = 1; k < lvls; ++k)
		{
			ObjectPlacement.floorPool.extendFrom(ObjectPlacement.unusedPool);
			Array floor2 = generateFloor(-k, null);
			// Entry 0 of a lower floor is currentStairs, which is already in floor from the level
			// above, so it is dropped to keep each room once.
			floor2.RemoveAt(0);
			floor = floor.Concat(floor2);
		}
		templates = null;
		rooms = floor;
	}

	/// <summary>
	/// Grows a chain outward from entry 0: leftManualBound is the end at highest x and
	/// rightManualBound the end at lowest x. Returns the rooms in build order.
	/// </summary>
	public virtual Array generateFloor(int level, string entrance)
	{
		Array rooms = new Array();
		int length = Random.Range(4, 6);
		Debug.Log("generating " + length + " rooms");
		// length is 4 or 5 and stairsPos falls in 1..length-2, so entry 0 is never the stairs
		// slot; with length 4, stairsPos is 1 or 2.
		int stairsPos = Random.Range(1, length - 1);
		int index = 0;
		// A lower floor starts from the stairs room above, which keeps its own gridPos and is not
		// refilled.
		if (currentStairs != null)
		{
			rooms[0] = currentStairs;
		}
		else
		{
			if (!string.IsNullOrEmpty(entrance))
			{
				rooms[0] = generateRoom((index != stairsPos) ? 1 : 2, entrance, true, false);
				// The first room gets a ground exit marked town on the entrance side.
				if (entrance == "west")
				{
					((Room)rooms[0]).westGroundExit = new Hash {{ "town", true }};
				}
				else
				{
					((Room)rooms[0]).eastGroundExit = new Hash {{ "town", true }};
				}
			}
			else
			{
				rooms[0] = generateRoom((index != stairsPos) ? 1 : 2);
			}
			((Room)rooms[0]).gridPos = Vector2.zero;
			fillRoom((Room)rooms[0]);
		}
		Room leftManualBound = (Room)rooms[0];
		Room rightManualBound = (Room)rooms[0];
		index = 1;
		while (index < length)
		{
			int size = ((index != stairsPos) ? 1 : 2);
			bool goWest;
			// A given entrance grows the chain in one direction only; with none, each room picks a
			// side at random.
			if (!string.IsNullOrEmpty(entrance))
			{
				if (entrance == "west")
				{
					goWest = true;
				}
				else
				{
					goWest = false;
				}
			}
			else
			{
				goWest = Random.Range(0, 2) == 0;
			}
			bool upper;
			if (goWest)
			{
				// A bound above this level is cast to StairsRoom, so the new room must match its
				// upper-level east openings rather than its normal ones.
				upper = leftManualBound.gridPos.y > level;
				if (upper)
				{
					StairsRoom stairs = (StairsRoom)leftManualBound;
					rooms[index] = generateRoom(size, "west", stairs.upperLevel_eastGroundOpen, stairs.upperLevel_eastHighOpen);
				}
				else
				{
					rooms[index] = generateRoom(size, "west", leftManualBound.eastGroundOpen, leftManualBound.eastHighOpen);
				}
				((Room)rooms[index]).gridPos = new Vector2(leftManualBound.gridPos.x + 1, level);
				connectRooms(leftManualBound, (Room)rooms[index]);
				leftManualBound = (Room)rooms[index];
			}
			else
			{
				upper = rightManualBound.gridPos.y > level;
				if (upper)
				{
					StairsRoom stairs = (StairsRoom)rightManualBound;
					rooms[index] = generateRoom(size, "east", stairs.upperLevel_westGroundOpen, stairs.upperLevel_westHighOpen);
				}
				else
				{
					rooms[index] = generateRoom(size, "east", rightManualBound.westGroundOpen, rightManualBound.westHighOpen);
				}
				((Room)rooms[index]).gridPos = new Vector2(rightManualBound.gridPos.x - 1, level);
				connectRooms((Room)rooms[index], rightManualBound);
				rightManualBound = (Room)rooms[index];
			}
			fillRoom((Room)rooms[index]);
			// Only the stairs slot has size 2 and draws from the stairs templates, so
			// currentStairs becomes this floor's stairs room for the next floor.
			if (size > 1)
			{
				currentStairs = (StairsRoom)rooms[index];
			}
			++index;
		}
		return rooms;
	}

	/// <summary>
	/// Picks a random template from the "stairs" map for size above 1, else from "rooms", keyed by
	/// side plus opening kind. When ground and high are both true, one kind is chosen at random, so
	/// side "west" may give key "westHighOpen". Ids above LAST_ROOM become StairsRoom(id -
	/// LAST_ROOM), so 8 gives StairsRoom(2).
	/// </summary>
	public virtual Room generateRoom(int size, string side, bool ground, bool high)
	{
		Room output = null;
		if (string.IsNullOrEmpty(side))
		{
			side = ((Random.Range(0, 2) != 1) ? "west" : "east");
		}
		string extend = string.Empty;
		if (ground && high)
		{
			extend = ((Random.Range(0, 2) != 1) ? "HighOpen" : "GroundOpen");
		}
		else
		{
			if (ground)
			{
				extend = "GroundOpen";
			}
			else
			{
				if (high)
				{
					extend = "HighOpen";
				}
				else
				{
					Debug.LogError("A ROOM NEEDS AT LEAST ONE EXIT");
				}
			}
		}
		Array roomArray = (Array)((Hashtable)templates[(size != 1) ? "stairs" : "rooms"])[side + extend];
		int roomID = (int)roomArray[Random.Range(0, roomArray.length)];
		if (roomID > LAST_ROOM)
		{
			output = new StairsRoom(roomID - LAST_ROOM);
		}
		else
		{
			output = new Room(roomID);
		}
		// Template 1 has all four openings open, so it is narrowed to the kinds the neighbour
		// offers, closing those on both sides.
		if (output.template == 1)
		{
			if (side == "west" || side == "east")
			{
				if (!ground)
				{
					output.westGroundOpen = false;
					output.eastGroundOpen = false;
				}
				if (!high)
				{
					output.westHighOpen = false;
					output.eastHighOpen = false;
				}
			}
		}
		return output;
	}

	public virtual Room generateRoom(int size)
	{
		return generateRoom(size, null, true, true);
	}

	/// <summary>
	/// Links left (lower x) and right on each opening kind both offer. Each side stores a Hash with
	/// the neighbour under "room", and "upper" is true when that neighbour is entered at its upper
	/// level. Across levels, the higher room is cast to StairsRoom and its upperLevel openings are
	/// used.
	/// </summary>
	public virtual void connectRooms(Room left, Room right)
	{
		bool wasConnected = false;
		if (left.gridPos.y == right.gridPos.y)
		{
			if (right.westGroundOpen && left.eastGroundOpen)
			{
				right.westGroundExit = new Hash {{ "room", left }, { "upper", false }};
				left.eastGroundExit = new Hash {{ "room", right }, { "upper", false }};
				wasConnected = true;
			}
			if (right.westHighOpen && left.eastHighOpen)
			{
				right.westHighExit = new Hash {{ "room", left }, { "upper", false }};
				left.eastHighExit = new Hash {{ "room", right }, { "upper", false }};
				wasConnected = true;
			}
		}
		else
		{
			if (left.gridPos.y > right.gridPos.y)
			{
				StairsRoom upperLeft = (StairsRoom)left;
				if (right.westGroundOpen && upperLeft.upperLevel_eastGroundOpen)
				{
					right.westGroundExit = new Hash {{ "room", left }, { "upper", true }};
					upperLeft.upperLevel_eastGroundExit = new Hash {{ "room", right }, { "upper", false }};
					wasConnected = true;
				}
				if (right.westHighOpen && upperLeft.upperLevel_eastHighOpen)
				{
					right.westHighExit = new Hash {{ "room", left }, { "upper", true }};
					upperLeft.upperLevel_eastHighExit = new Hash {{ "room", right }, { "upper", false }};
					wasConnected = true;
				}
			}
			else
			{
				StairsRoom upperRight = (StairsRoom)right;
				if (upperRight.upperLevel_westGroundOpen && left.eastGroundOpen)
				{
					upperRight.upperLevel_westGroundExit = new Hash {{ "room", left }, { "upper", false }};
					left.eastGroundExit = new Hash {{ "room", right }, { "upper", true }};
					wasConnected = true;
				}
				if (upperRight.upperLevel_westHighOpen && left.eastHighOpen)
				{
					upperRight.upperLevel_westHighExit = new Hash {{ "room", left }, { "upper", false }};
					left.eastHighExit = new Hash {{ "room", right }, { "upper", true }};
					wasConnected = true;
				}
			}
		}
		if (!wasConnected)
		{
			Debug.LogError("error! failed to connect rooms! ");
		}
	}

	public virtual void fillRoom(Room room)
	{
		room.objects["toPlace"] = ObjectPlacement.randomObjects();
	}

	/// <summary>
	/// Pushes the active quest's target item count times into the toPlace lists of random rooms;
	/// the same room can be drawn more than once.
	/// </summary>
	public static void fillMap()
	{
		if (Quest.activeQuest != null)
		{
			for (int i = 0; i < Quest.activeQuest.count; ++i)
			{
				Room r = (Room)rooms[Random.Range(0, rooms.length)];
				((Array)r.objects["toPlace"]).Push(Quest.activeQuest.itemTarget);
			}
		}
	}
}
