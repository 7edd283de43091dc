// The scenes and prefabs that the engine would load, built with the project's own classes. Scene indices
// follow the order added: Start 0, the room templates 1 to 8 (7 and 8 the stairs rooms), then Town,
// Training and Competition. Missing art is a blank placeholder: one atlas holding the sprite names the
// game asks for, empty animation clips, font and sound, and 1x1 textures.
using System;
using UnityEngine;

public static class Scenes {
	static readonly string[] sprites = { "cube", "cylinder", "sphere", "chair", "table", "bed", "mushroom", "grass 1", "grass 2", "grass 3",
		"herb", "gear", "potion", "rock", "blood 1", "blood 2", "blood 3", "blood 4", "blood 5" };
	static readonly string[] animated = { "grey knight", "bandit", "bandit2", "magician", "shopkeeper", "monk", "dog", "hopper", "bat", "patroller", "hunter" };
	static readonly Vector3 one = new Vector3(1, 1, 1);

	public static void Register() {
		exAtlas atlas = new exAtlas();
		atlas.name = "placeholder";
		atlas.elementNames = sprites;
		EngineHost.AddAsset("atlases/placeholder", atlas);
		foreach (string prefix in animated) {
			Clip("animations/" + prefix + " - attack", WrapMode.Once);
			Clip("animations/" + prefix + " - move", WrapMode.Loop);
		}
		EngineHost.AddAsset("Krungthep", new exBitmapFont());
		EngineHost.AddAsset("audio/hurt", new AudioClip());
		GameObject player = Prefabs();

		EngineHost.AddScene("Start", delegate {
			Make("Atlases", null, Vector3.zero, typeof(Atlases)).GetComponent<Atlases>().atlases = new exAtlas[] { atlas };
			Make("Level Generation", null, Vector3.zero, typeof(TestLevelGenerationScript));
		});
		for (int i = 1; i <= 8; i++) {
			int template = i;
			EngineHost.AddScene("Room" + template, delegate {
				Transform room = Room("Room" + template, typeof(RoomScript), new Vector3(20, 0.1f, 16));
				Passages(room, "", 2);
				if (template > LevelGeneration.LAST_ROOM) Passages(room, "upperLevel_", 6);
				// floor beyond the main camera's view (z over 10), under the second camera that the view pans to
				Box("far floor", room, new Vector3(0, 0, 16), new Vector3(20, 0.1f, 16), false);
				GameObject second = MainCamera(20);
				second.name = "Second Camera";
				second.tag = "SecondCamera";
			});
		}
		EngineHost.AddScene("Town", delegate {
			Transform town = Room("Town", typeof(TownScript), new Vector3(30, 0.1f, 20));
			Passage("westGround_passage", town, new Vector3(-12, 0, 0));
			Passage("eastGround_passage", town, new Vector3(12, 0, 0));
			Passage("npcdoor_passage", town, new Vector3(0, 0, 8));
			Make("Player Spawn", null, new Vector3(-4, 0, 0), typeof(PlayerSpawnController)).GetComponent<PlayerSpawnController>().prefab = player;
		});
		GameObject[] subjects = { Subject("Hunter", typeof(HunterAI_training)), Subject("Gazelle", typeof(GazelleAI_training)) };
		EngineHost.AddScene("Training", delegate { Training(false, subjects); });
		EngineHost.AddScene("Competition", delegate { Training(true, subjects); });
	}

	// "Controller", a hunter population and a gazelle population (the second only runs in a competitive run),
	// each copying its test subject prefab into lanes that are copies of the test level.
	static void Training(bool competitive, GameObject[] subjects) {
		TrainingController controller = Make("Controller", null, Vector3.zero, typeof(TrainingController)).GetComponent<TrainingController>();
		controller.doCompetitiveRun = competitive;
		GameObject level = Box("Test Level", Make("Levels", null, Vector3.zero).transform, Vector3.zero, new Vector3(10, 0.1f, 10), false);
		Camera lane = Make("Lane Camera", Make("Lane Cameras", null, Vector3.zero).transform, new Vector3(0, 20, 0), typeof(Camera)).camera;
		lane.transform.rotation = Quaternion.Euler(new Vector3(90, 0, 0));
		GameObject[] marks = { Make("Start 1", null, new Vector3(0, 0, -4)), Box("Target 1", null, new Vector3(0, 0, 4), one, false),
			Make("Start 2", null, new Vector3(-3, 0, -3)), Box("Target 2", null, new Vector3(3, 0, 3), one, false) };
		controller.populationObjects = new GameObject[2];
		for (int p = 0; p < 2; p++) {
			PopulationController population = Make(subjects[p].name + "s", null, new Vector3(0, 0, -20 - 10 * p), typeof(PopulationController)).GetComponent<PopulationController>();
			population.settingsObject = controller.gameObject;
			population.isPrimary = p == 0;
			population.refs.testLevel = level;
			population.refs.firstCamera = lane;
			population.refs.testSubject = subjects[p];
			population.refs.courses = new Course[marks.Length / 2];
			for (int i = 0; i < population.refs.courses.Length; i++) {
				population.refs.courses[i] = new Course();
				population.refs.courses[i].startPosition = marks[2 * i];
				population.refs.courses[i].target = marks[2 * i + 1];
			}
			controller.populationObjects[p] = population.gameObject;
		}
		MainCamera();
	}

	// A training creature: body, motor, the training AI and a trigger sphere as its detection sphere.
	static GameObject Subject(string name, Type ai) {
		return EngineHost.AddPrefab(name, delegate {
			GameObject subject = Make(name, null, Vector3.zero, typeof(MeshRenderer), typeof(BoxCollider), typeof(Rigidbody), typeof(CharacterMotor), ai);
			subject.layer = 10;
			SphereCollider sphere = Make("detection sphere", subject.transform, Vector3.zero, typeof(SphereCollider)).GetComponent<SphereCollider>();
			sphere.radius = 10;
			sphere.isTrigger = true;
			return subject;
		});
	}

	// A room object tagged "room" with its floor (the ground a patroller feels for, under the walking plane),
	// a spawn area and the main camera.
	static Transform Room(string name, Type script, Vector3 size) {
		GameObject room = Box(name, null, Vector3.zero, size, false);
		room.tag = "room";
		BoxCollider floor = room.AddComponent<BoxCollider>();
		floor.size = size;
		floor.center = new Vector3(0, -0.9f, 0);
		room.AddComponent(script);
		Box("area", Make("spawn", room.transform, Vector3.zero).transform, Vector3.zero, new Vector3(12, 0.1f, 8), false);
		MainCamera();
		return room.transform;
	}

	static void Passages(Transform room, string prefix, float z) {
		Passage(prefix + "westGround_passage", room, new Vector3(-9, 0, -z));
		Passage(prefix + "eastGround_passage", room, new Vector3(9, 0, -z));
		Passage(prefix + "westHigh_passage", room, new Vector3(-9, 0, z));
		Passage(prefix + "eastHigh_passage", room, new Vector3(9, 0, z));
	}

	// A passage and its "mesh" child, which RoomScript turns into a door or an NPC door.
	static void Passage(string name, Transform room, Vector3 position) {
		Box("mesh", Make(name, room, position).transform, position, new Vector3(0.5f, 0.1f, 2), true);
	}

	static GameObject Prefabs() {
		EngineHost.AddPrefab("node", delegate { return Box("node", null, Vector3.zero, one, false); });
		EngineHost.AddPrefab("Display", delegate { return Make("Display", null, Vector3.zero, typeof(NetDisplay)); });
		EngineHost.AddPrefab("HUD", delegate {
			HUDController hud = Make("HUD", null, Vector3.zero, typeof(HUDController)).GetComponent<HUDController>();
			hud.barBack = Blank("bar back");
			hud.barFront = Blank("bar front");
			hud.barLimit = Blank("bar limit");
			return hud.gameObject;
		});
		EngineHost.AddPrefab("Adult", delegate {
			return Sprite(Make("Adult", null, Vector3.zero, typeof(Rigidbody), typeof(BoxCollider), typeof(CharacterMotor), typeof(NPCWalkerController)), true);
		});
		EngineHost.AddPrefab("Generic", delegate { return Sprite(Box("Generic", null, Vector3.zero, one, true), false); });
		EngineHost.AddPrefab("Generic_anim", delegate { return Sprite(Box("Generic_anim", null, Vector3.zero, one, true), true); });
		EngineHost.AddPrefab("Null", delegate { return Box("Null", null, Vector3.zero, one, true); });
		EngineHost.AddPrefab("Corpse", delegate { return Sprite(Box("Corpse", null, Vector3.zero, one, false), false); });
		EngineHost.AddPrefab("LeviLiquid", delegate {
			GameObject drop = Make("LeviLiquid", null, Vector3.zero, typeof(MeshRenderer), typeof(Rigidbody), typeof(SphereCollider));
			drop.GetComponent<SphereCollider>().radius = 0.1f;
			return drop;
		});
		return EngineHost.AddPrefab("Player", delegate {
			GameObject player = Make("Player", null, Vector3.zero, typeof(Rigidbody), typeof(BoxCollider), typeof(Animation), typeof(CharacterMotor),
				typeof(Inventory), typeof(PlayerInputController), typeof(PlayerController));
			player.tag = "Player";
			return Sprite(player, true);
		});
	}

	static GameObject Make(string name, Transform parent, Vector3 position, params Type[] components) {
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.position = position;
		foreach (Type t in components) go.AddComponent(t);
		return go;
	}

	// A box as the engine would draw it: mesh bounds of that size, a renderer and, when solid, a box collider.
	static GameObject Box(string name, Transform parent, Vector3 position, Vector3 size, bool solid) {
		GameObject go = Make(name, parent, position, typeof(MeshFilter), typeof(MeshRenderer));
		go.GetComponent<MeshFilter>().mesh.bounds = new Bounds(Vector3.zero, size);
		if (solid) go.AddComponent<BoxCollider>().size = size;
		return go;
	}

	// The owner's sprite child: an exSprite, or for an animated one also its animation and SpriteController.
	static GameObject Sprite(GameObject owner, bool animated) {
		GameObject sprite = Make("sprite", owner.transform, owner.transform.position, typeof(exSprite));
		if (animated) { sprite.AddComponent<exSpriteAnimation>(); sprite.AddComponent<SpriteController>(); }
		return owner;
	}

	// A camera looking down from 20 units over z; its view spans 20 units of z.
	static GameObject MainCamera(float z = 0) {
		GameObject cam = Make("Main Camera", null, new Vector3(0, 20, z), typeof(Camera));
		cam.tag = "MainCamera";
		cam.transform.rotation = Quaternion.Euler(new Vector3(90, 0, 0));
		return cam;
	}

	static Texture2D Blank(string name) {
		Texture2D texture = new Texture2D(1, 1);
		texture.name = name;
		return texture;
	}

	static void Clip(string path, WrapMode wrapMode) {
		exSpriteAnimClip clip = new exSpriteAnimClip();
		clip.name = path.Substring(path.IndexOf('/') + 1);
		clip.wrapMode = wrapMode;
		clip.length = 0.5f;
		EngineHost.AddAsset(path, clip);
	}
}
