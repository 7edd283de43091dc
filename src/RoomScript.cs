/*
 * Sets up a loaded room scene from its Room record and draws a map of explored rooms. When the
 * loaded level matches the current room's template, ApplyRoomData walks the hierarchy. It turns
 * children of spawn-named objects into hidden spawn areas and children of passages into doors. It
 * then recreates saved objects, or builds and saves them on a first visit. PlaceObject drops an
 * object at a free point in a spawn area. A door name in DoorScript.nom is passed to a
 * DoorScript's Enter after loading.
 */
using System;
using System.Collections;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;
using Array = UnityScript.Lang.Array;
using Random = UnityEngine.Random;

[Serializable]
public class RoomScript : MonoBehaviour
{
	protected System.Type cameraClass;

	[NonSerialized]
	public static bool drawMap = true;

	private Texture2D graphTex;

	private Array spawnAreas;

	public virtual void Awake()
	{
		// It is set in Awake so that Start, which runs later, adds this controller type to the
		// main camera.
		cameraClass = typeof (DualCameraController);
	}

	public virtual void Start()
	{
		Camera p = GameObject.FindWithTag ("MainCamera").camera;
		p.gameObject.AddComponent (cameraClass);

        if (LevelGeneration.currentRoom != null)
            LevelGeneration.currentRoom.discovered = true;
	}
	
	
	public virtual void ApplyRoomData (Room room)
	{
		// Rebuilt on each call; the hierarchy walk below appends to it, and PlaceObject picks from
		// it.
		spawnAreas = new Array();
		
		ApplyTransformData (transform, room);
		
		// check for objects that were already placed in the scene
		Hashtable placedObjects = (Hashtable)room.objects["placed"];
		Entry p;
		GameObject go;
		
		// A saved table means the room was visited before, so objects are recreated at their saved
		// positions instead of being placed again.
		if (placedObjects != null)
		{
			foreach (string placement in placedObjects.Keys)
			{
				p = Encyclopedia.Lookup (placement);
				go = p.CreateObject ((Vector3)placedObjects[placement], Quaternion.identity);
			}
		}
		else if (room.objects["toPlace"] != null)
		{
			// we don't have previous info about this room, construct room contents
			
			// no reason to not have taken care of this at Awake. This way it's consistent with
			// reloading levels, I guess.
			
			placedObjects = new Hash();
			
			foreach (string placement in (IEnumerable)room.objects["toPlace"])
			{
				p = Encyclopedia.Lookup (placement);
				go = p.CreateObject (Vector3.zero, Quaternion.identity);
				p.PlaceObject (go);
				// Keys are placement names, so repeated names share one entry holding the last
				// position written.
				placedObjects[placement] = go.transform.position;
			}
			
			// save this array and its placed items
			room.objects["placed"] = placedObjects;
		}
	}
	
	public virtual void ApplyTransformData (Transform t, Room room)
	{
		// apply the transform to this parent object, then check for children.
		Renderer myRenderer = t.GetComponentInChildren<Renderer>(); // none under an empty marker or a light
		Bounds myBounds = myRenderer ? myRenderer.bounds : default(Bounds);
		
		if (t.parent)
		{
			// The parent's lowercased name decides the role, so each child under a spawn or
			// passage object is handled, not the named object itself.
			string parentName = t.parent.name.ToLower();
			
			// special spawn area
			if (parentName.Contains ("spawn"))
			{
				// don't go deeper if this is an object that shouldn't have children.
				Renderer rend = t.gameObject.GetComponentInChildren<Renderer>();
				// Writing at index length appends the renderer bounds; hiding the renderer keeps
				// the area invisible in play.
				spawnAreas[spawnAreas.length] = rend.bounds;
				rend.enabled = false;
			}
			else if (parentName.Contains ("passage"))
			{
				// set up the npc door stuff just because we have no time
				if (parentName.Contains("npcdoor"))
				{
					t.gameObject.collider.isTrigger = true;
					t.gameObject.renderer.enabled = false;
					t.gameObject.AddComponent(typeof(NPCDoorController));
				}
				
				// pass off exit spawns to this individual method
				t.gameObject.tag = "passage";
				// Upper-level exit flags are read from room by property parentName at run time. Only the
				// first matching branch applies, and a passage whose exit is absent keeps only its
				// tag.
				if (parentName.Contains ("upperlevel"))
				{
					if (RuntimeServices.ToBool(UnityRuntimeServices.GetProperty(room, "upperLevel_westGroundExit")) && parentName.Contains("westground"))
						ApplyDoor(t);
					else if (RuntimeServices.ToBool(UnityRuntimeServices.GetProperty(room, "upperLevel_eastGroundExit")) && parentName.Contains("eastground"))
						ApplyDoor (t);
					else if (RuntimeServices.ToBool(UnityRuntimeServices.GetProperty(room, "upperLevel_westHighExit")) && parentName.Contains("westhigh"))
						ApplyDoor(t);
					else if (RuntimeServices.ToBool(UnityRuntimeServices.GetProperty(room, "upperLevel_eastHighExit")) && parentName.Contains("easthigh"))
						ApplyDoor(t);

				}
				else
				{
					// in the future, this is a method somewhere else, perhaps
					// with determining data by size and type?
					if (room.westGroundExit != null && parentName.Contains("westground"))
						ApplyDoor (t);
					else if (room.eastGroundExit != null && parentName.Contains("eastground"))
						ApplyDoor (t);
					else if (room.westHighExit != null && parentName.Contains("westhigh"))
						ApplyDoor (t);
					else if (room.eastHighExit != null && parentName.Contains("easthigh"))
						ApplyDoor (t);
				}
			}
		}
		
		// Recursion enters every child whatever this object's role, so nested spawn and passage
		// markers are found at any depth.
		foreach (Transform child in t)
		{
			ApplyTransformData (child, room);
		}
	}
	
	public virtual void ApplyDoor (Transform t)
	{
		// As a trigger, the door stops blocking movement and reports overlaps instead.
		t.gameObject.collider.isTrigger = true;
		t.gameObject.renderer.enabled = false;
		
		t.gameObject.AddComponent(typeof(DoorScript));
	}
	
	
	public virtual void PlaceObject (GameObject obj)
	{
		// Points take a random x and z inside the area, with y at its vertical middle.
		Bounds area = (Bounds)spawnAreas[Random.Range (0, spawnAreas.length)];
		Func<Bounds, Vector3> rand = delegate(Bounds b)
		{
			return new Vector3 (Random.Range (b.min.x, b.max.x), (b.min.y+b.max.y)/2, Random.Range (b.min.z, b.max.z));
		};
		
		Vector3 spawnPoint = rand(area);
		
		bool overlap = true;
		int attempts = 0; // because who knows what weirdness breaks possible spawns
		
		// Objects without a collider keep their current position.
		if (!obj.collider)
			return;
		
		while (overlap)
		{
			// The probe radius is the collider's z extent. Any overlap nudges the point 0.01 along
			// z, and passing the area's far z edge restarts at a new random point.
			Collider[] cols = Physics.OverlapSphere (spawnPoint, obj.collider.bounds.extents.z);	// fuck 'em, use extents
			if (cols.Length > 0)
			{
				spawnPoint.z += 0.01f;
				if (spawnPoint.z > area.max.z)
				{
					spawnPoint = rand(area);
				}
			}
			else
			{
				overlap = false;
			}
			
			attempts ++;
			// After 251 checks the search stops, and the last point is used even if it still
			// overlaps.
			if (attempts > 250)
			{
				
				Debug.LogError ("too many iterations:" + obj.collider, obj);
				if (cols.Length > 0)
					Debug.Log ("collision:" + cols[0], obj);
				overlap = false;
			}
		}
		
		obj.transform.position = spawnPoint;
	}
	
	public virtual void OnLevelWasLoaded (int level)
	{
		Debug.Log ("LOAD " + level, gameObject);

        // Room data is applied only when the loaded scene index equals the current room's
        // template.
        if (LevelGeneration.currentRoom != null && level == LevelGeneration.currentRoom.template)
		    ApplyRoomData (LevelGeneration.currentRoom);

		if (!String.IsNullOrEmpty(DoorScript.nom))
		{
			// This needs a DoorScript among the children, which ApplyDoor adds to passages whose
			// exits exist.
			DoorScript d = (gameObject.GetComponentInChildren<DoorScript>());
			d.Enter (DoorScript.nom);
		}
	}
	
	public virtual void OnGUI()
	{
		if (!drawMap || LevelGeneration.currentRoom == null)
			return;
		
		int scale = 1;
		Color color = default(Color);
		
		// The map is built on the first draw and kept for the life of this component, so it shows
		// discovery state as of that moment.
		if (!graphTex)
		{
			graphTex = new Texture2D (100, 100);
			graphTex.wrapMode = TextureWrapMode.Clamp;
			graphTex.filterMode = FilterMode.Point;
			graphTex.mipMapBias = -0.5f;
			
			color = new Color (0.2f, 0.2f, 0.6f, 0.5f);
			int x;
			int y;
			for (y = 0; y < graphTex.height; y++)
			{
				for (x = 0; x < graphTex.width; x++)
					graphTex.SetPixel (x, y, color);
			}
			
			Vector2 origin = LevelGeneration.currentRoom.gridPos;
			Vector2 center = new Vector2 (Mathf.Floor (graphTex.width / 2), Mathf.Floor (graphTex.height / 2));
			
			foreach (Room room in LevelGeneration.rooms)
			{
				if (room == LevelGeneration.currentRoom)
					color = Color.red;
				else
					color = room.discovered ? Color.black : Color.grey;
				
				// Each grid step is 6 pixels: a 4-pixel room and a 2-pixel gap. A room 2 cells
				// tall is 4*2+1*2 = 10 pixels high, and a room offset (2, -1) from the current one
				// is drawn at x 62, y 56 from the center (50, 50).
				Vector2 offset = room.gridPos - origin;
				int roomHeight = 4 * room.height + (room.height - 1) * 2;
				x = (int)(center.x + offset.x * 6);
				y = (int)(center.y - offset.y * 6);
				TextureDraw.DrawRect (graphTex, new Rect (x, y, 4, roomHeight), color, true);
			}
			
			graphTex.Apply ();
		}
		
		GUILayout.BeginArea (new Rect (5, 5, graphTex.width * scale, graphTex.height * scale), string.Empty, "Box");
		GUI.DrawTexture (new Rect (0, 0, graphTex.width * scale, graphTex.height * scale), graphTex);
		GUILayout.EndArea ();
	}
}
