/*
 * A room two levels high that adds four upper-level openings and exits to those of Room. Its ids
 * in stairTemplates are offset by LevelGeneration.LAST_ROOM, so with LAST_ROOM at 6 they are 7 and
 * 8, and the constructor adds the offset back to its argument. The base call with -1 finds no
 * plain template, which closes all normal openings before the stairs table sets them.
 */
using System.Collections;
using Boo.Lang;

[System.Serializable]
public class StairsRoom : Room
{
	[System.NonSerialized]
	public static Hashtable stairTemplates = new Hash {
		{
			1 + LevelGeneration.LAST_ROOM,
			new Hash {{ "upperLevel_westHighOpen", true },
				{ "upperLevel_eastHighOpen", true },
				{ "upperLevel_westGroundOpen", false },
				{ "upperLevel_eastGroundOpen", false },
				{ "westHighOpen", false },
				{ "eastHighOpen", true },
				{ "westGroundOpen", true },
				{ "eastGroundOpen", true }}
		},
		{
			2 + LevelGeneration.LAST_ROOM,
			new Hash {{ "upperLevel_westHighOpen", true },
				{ "upperLevel_eastHighOpen", true },
				{ "upperLevel_westGroundOpen", true },
				{ "upperLevel_eastGroundOpen", true },
				{ "westHighOpen", true },
				{ "eastHighOpen", true },
				{ "westGroundOpen", true },
				{ "eastGroundOpen", true }}
		}
	};

	public bool upperLevel_westGroundOpen;

	public bool upperLevel_eastGroundOpen;

	public bool upperLevel_westHighOpen;

	public bool upperLevel_eastHighOpen;

	/// <summary>
	/// connectRooms fills these when a room on the level below links to this stairs room.
	/// </summary>
	public Hashtable upperLevel_westGroundExit;
	public Hashtable upperLevel_eastGroundExit;
	public Hashtable upperLevel_westHighExit;
	public Hashtable upperLevel_eastHighExit;

	/// <summary>
	/// An id with no stairs entry leaves every opening closed, upper and normal alike.
	/// </summary>
	public StairsRoom(int n) : base(-1)
	{
		template = n + LevelGeneration.LAST_ROOM;
		height = 2;
		var stairHash = (Hashtable)stairTemplates[template];
		if (stairHash != null)
		{
			upperLevel_westGroundOpen = (bool)stairHash["upperLevel_westGroundOpen"];
			upperLevel_eastGroundOpen = (bool)stairHash["upperLevel_eastGroundOpen"];
			upperLevel_westHighOpen = (bool)stairHash["upperLevel_westHighOpen"];
			upperLevel_eastHighOpen = (bool)stairHash["upperLevel_eastHighOpen"];
			westGroundOpen = (bool)stairHash["westGroundOpen"];
			eastGroundOpen = (bool)stairHash["eastGroundOpen"];
			westHighOpen = (bool)stairHash["westHighOpen"];
			eastHighOpen = (bool)stairHash["eastHighOpen"];
		}
		else
		{
			upperLevel_westGroundOpen = false;
			upperLevel_eastGroundOpen = false;
			upperLevel_westHighOpen = false;
			upperLevel_eastHighOpen = false;
		}
	}
}
