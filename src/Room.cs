/*
 * Describes one map room: its grid cell, template id, height, the ground and high openings on each
 * side, the exits wired to neighbours, and the objects to place. The constructor copies the four
 * opening flags from the static templates table, and an unknown id leaves all openings closed.
 */
using System.Collections;
using Boo.Lang;
using UnityEngine;

[System.Serializable]
public class Room
{
	[System.NonSerialized]
	public static Hashtable templates = new Hash {
		{
			1,
			new Hash {{ "westGroundOpen", true },
			{ "eastGroundOpen", true },
			{ "westHighOpen", true },
			{ "eastHighOpen", true }}
		},
		{
			2,
			new Hash {{ "westGroundOpen", true },
				{ "eastGroundOpen", true },
				{ "westHighOpen", true },
				{ "eastHighOpen", true }}
		},
		{
			3,
			new Hash {{ "westGroundOpen", true },
				{ "eastGroundOpen", true },
				{ "westHighOpen", false },
				{ "eastHighOpen", false }}
		},
		{
			4,
			new Hash {{ "westGroundOpen", true },
				{ "eastGroundOpen", true },
				{ "westHighOpen", false },
				{ "eastHighOpen", true }}
		},
		{
			5,
			new Hash {{ "westGroundOpen", true },
				{ "eastGroundOpen", true },
				{ "westHighOpen", false },
				{ "eastHighOpen", true }}
		},
		{
			6,
			new Hash {{ "westGroundOpen", true },
				{ "eastGroundOpen", true },
				{ "westHighOpen", true },
				{ "eastHighOpen", true }}
		}
	};

	public Vector2 gridPos;

	public int template;

	public int height;

	public bool westGroundOpen;

	public bool eastGroundOpen;

	public bool westHighOpen;

	public bool eastHighOpen;

	/// <summary>
	/// Each exit stays null until connectRooms or the town entrance in generateFloor sets it.
	/// </summary>
	public Hashtable westGroundExit;
	public Hashtable eastGroundExit;
	public Hashtable westHighExit;
	public Hashtable eastHighExit;

	public bool discovered;

	/// <summary>
	/// Both entries start null; fillRoom sets toPlace during generation and fillMap appends to it.
	/// </summary>
	public Hashtable objects = new Hash {{ "toPlace", null }, { "placed", null }};

	public Room(int templateId)
	{
		template = templateId;
		height = 1;
		var roomHash = (Hashtable)templates[template];
		if (roomHash != null)
		{
			westGroundOpen = (bool)roomHash["westGroundOpen"];
			eastGroundOpen = (bool)roomHash["eastGroundOpen"];
			westHighOpen = (bool)roomHash["westHighOpen"];
			eastHighOpen = (bool)roomHash["eastHighOpen"];
		}
		else
		{
			westGroundOpen = false;
			eastGroundOpen = false;
			westHighOpen = false;
			eastHighOpen = false;
		}
	}
}
