/*
 * End-to-end game tests that start from the Start scene with a fixed random seed. They then walk
 * the player through doors, press buttons and keys, and check rooms, NPCs, quests, the HUD and
 * menus. Play resets all static game state through Fresh before loading, so every test begins from
 * the same generated level. Walk, Door and Before move the player or a target instead of
 * simulating steering. Most tests end with Clean, which fails on any logged error or exception.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using Xunit;
using Array = UnityScript.Lang.Array;

public class GameJobTests {
	/// <summary>
	/// Kept alive across scene loads by G6. It records the data of the last playerInstantiated
	/// notification so the respawned player can be compared.
	/// </summary>
	class Listener : MonoBehaviour {
		public object got;
		void playerInstantiated(Notification n) { got = n.data; }
	}

	// The game from its Start scene: level generated, Town loaded, player spawned.
	internal static GameObject Play(int seed) {
		// Scenes must be registered before LoadScene; the two frames let the Start scene generate
		// the level and open the Town.
		Fresh(seed);
		Scenes.Register();
		EngineHost.LoadScene("Start");
		EngineHost.Frames(2);
		return PlayerController.player;
	}

	/// <summary>
	/// Static fields outlive a single test, so each one that game code keeps is cleared here before
	/// the seed is fixed. Without this, one test's level, quest or saved NPCs would leak into the
	/// next.
	/// </summary>
	static void Fresh(int seed) {
		EngineHost.Reset();
		LevelGeneration.Reset();
		ObjectPlacement.Reset();
		PlayerController.Reset();
		Quest.activeQuest = null;
		Encyclopedia._entries = null;
		DoorScript.nom = null;
		NPCManager.savedNPCs = new Array();
		UnityEngine.Random.seed = seed;
	}

	static Vector3 Door(string passage) {
		// A passage's door is its first child.
		return GameObject.Find(passage).transform.GetChild(0).position;
	}

	// Waits out any fade, then puts the player into the passage's door and runs frames until the scene is replaced.
	static void Walk(string passage) {
		while (Transition.Fading()) EngineHost.Frame();
		// Captured before moving the player, so the loop can tell when the scene has been
		// replaced.
		GameObject room = GameObject.FindWithTag("room");
		PlayerController.player.transform.position = Door(passage);
		// Unity's overloaded null check turns true once the room object is destroyed. That ends
		// the loop early, and no frames run at all if there was no room to begin with.
		for (int i = 0; room != null && i < 100; i++) EngineHost.Frame();
	}

	static GameObject Before(GameObject player, GameObject target) {
		// Places the target 0.7 units along +x from the player, where Fire1 tests expect it to be
		// in front.
		target.transform.position = player.transform.position + new Vector3(0.7f, 0, 0);
		return target;
	}

	static void Clean() {
		Assert.DoesNotContain(EngineHost.Log, l => l.StartsWith("Error") || l.StartsWith("Exception"));
	}

	[Fact]
	public void G1_GeneratingTheLevelBuildsConnectedFloorsOfFilledRoomsThenOpensTheTown() {
		// Seed 3 must give 2 or 3 floors, with 4 or 5 rooms on the first floor and 3 or 4 on each
		// later one; for 2 floors that means 7 to 9 rooms.
		Play(3);
		Room[] rooms = LevelGeneration.rooms.Cast<Room>().ToArray();
		int floors = rooms.Select(r => r.gridPos.y).Distinct().Count();
		Assert.InRange(floors, 2, 3);
		Assert.InRange(rooms.Length, 4 + 3 * (floors - 1), 5 + 4 * (floors - 1));
		// Every floor above the lowest has exactly one stairs room.
		Assert.Equal(floors - 1, rooms.Count(r => r is StairsRoom && r.gridPos.y > rooms.Min(o => o.gridPos.y)));
		Assert.All(rooms, r => Assert.True(((Array)r.objects["toPlace"]).length >= 2));
		Assert.Equal("Town", Application.loadedLevelName);
		Assert.Same(rooms[0], LevelGeneration.currentRoom.eastGroundExit["room"]);
		Clean();
	}

	[Fact]
	public void G1_TheTextWindowShowsWhatTheStartSceneLogged() {
		Fresh(3);
		System.IO.StringWriter output = new System.IO.StringWriter();
		System.IO.TextWriter before = System.Console.Out;
		// "quit" on stdin ends Program.Main's loop; stdout is swapped back in finally even if Main
		// throws.
		System.Console.SetIn(new System.IO.StringReader("quit"));
		System.Console.SetOut(output);
		try { Program.Main(new string[0]); } finally { System.Console.SetOut(before); }
		Assert.NotEmpty(EngineHost.Log);
		// The text window must begin with every log line, in order, joined by newlines.
		Assert.StartsWith(string.Join(System.Environment.NewLine, EngineHost.Log), output.ToString());
	}

	[Fact]
	public void G2_RoomsPlaceTheirObjectsOnceRecreateThemOnReturnAndDrawTheMap() {
		GameObject player = Play(1);
		Walk("eastGround_passage");
		Room first = LevelGeneration.currentRoom;
		Hashtable placed = (Hashtable)first.objects["placed"];
		Array toPlace = (Array)first.objects["toPlace"];
		// Only objects whose names are keys of the room's placed table count, and there must be
		// one for each toPlace entry.
		GameObject[] things = Object.FindObjectsOfType(typeof(Transform)).Select(t => ((Transform)t).gameObject).Where(g => placed.Contains(g.name)).ToArray();
		Assert.Equal(toPlace.length, things.Length);
		Assert.All(placed.Keys.Cast<string>(), n => Assert.Contains(things, t => t.name == n && t.transform.position == (Vector3)placed[n]));
		Assert.False(GameObject.Find("area").renderer.enabled);
		// The player arrives 1 unit east of the west ground door it came in through.
		Assert.Equal(Door("westGround_passage") + new Vector3(1, 0, 0), player.transform.position);
		EngineHost.Frame();
		// The map is drawn as a 100-pixel-wide texture on the next GUI frame.
		Assert.Contains(EngineHost.screen, i => i.kind == "Texture" && i.rect.width == 100);
		// Leaves through whichever east exit exists, then comes back. The placed table must be the
		// same object and every thing must return to its stored position.
		string ahead = first.eastGroundExit != null ? "Ground" : "High";
		Walk("east" + ahead + "_passage");
		Assert.Same((first.eastGroundExit ?? first.eastHighExit)["room"], LevelGeneration.currentRoom);
		Walk("west" + ahead + "_passage");
		Assert.Same(placed, first.objects["placed"]);
		Assert.All(placed.Keys.Cast<string>(), n => Assert.Equal((Vector3)placed[n], GameObject.Find(n).transform.position));
		Assert.True(first.discovered);
		Clean();
	}

	[Fact]
	public void G3_WalkingIntoADoorLoadsTheRoomBehindItAndAFadeBlocksASecondLoad() {
		GameObject player = Play(2);
		// Standing in the door starts a fade. Stepping out and back in during the fade must log
		// "transitioning!" and not start a second load.
		player.transform.position = Door("eastGround_passage");
		EngineHost.Frames(10);
		Assert.True(Transition.Fading());
		player.transform.position = Vector3.zero;
		EngineHost.Frame();
		player.transform.position = Door("eastGround_passage");
		EngineHost.Frame();
		Assert.Contains("transitioning!", EngineHost.Log);
		EngineHost.Frames(50);
		Assert.Same(LevelGeneration.rooms[0], LevelGeneration.currentRoom);
		// The loaded scene index equals the room's template number.
		Assert.Equal(LevelGeneration.currentRoom.template, Application.loadedLevel);
		Walk("westGround_passage");
		Assert.Equal("Town", Application.loadedLevelName);
		Clean();
	}

	[Fact]
	public void G15_OnARoomsFarFloorTheViewPansToTheSecondCameraAndBack() {
		GameObject player = Play(2);
		Walk("eastGround_passage");
		while (Transition.Fading()) EngineHost.Frame();
		Transform view = Camera.main.transform;
		// Standing at z 12 on the room's far floor pans the camera to z 20, and returning pans it
		// back to 0. Each pan logs "offscreen!" once, so two are expected.
		player.transform.position = new Vector3(0, 0, 12);
		EngineHost.Frames(80);
		Assert.Equal(20, view.position.z);
		player.transform.position = Vector3.zero;
		EngineHost.Frames(80);
		Assert.Equal(0, view.position.z);
		Assert.Equal(2, EngineHost.Log.Count(l => l == "offscreen!"));
		Clean();
	}

	[Fact]
	public void G4_TheTownSpawnsWalkingNpcsAroundThePlayerAndCullsThemAtTheNpcDoor() {
		GameObject player = Play(4);
		// The player's only child SphereCollider has radius 40, the space in which town NPCs are
		// kept.
		SphereCollider space = (SphereCollider)player.GetComponentsInChildren(typeof(SphereCollider)).Single();
		Assert.Equal(40, space.radius);
		EngineHost.Frames(400);
		GameObject[] npcs = GameObject.FindGameObjectsWithTag("transient");
		Assert.InRange(npcs.Length, 2, TownScript.maxNPCs);
		// Picks an NPC that is still walking, so its movement can be checked below.
		NPCWalkerController npc = npcs.Select(n => n.GetComponent<NPCWalkerController>()).First(n => n.agent.remainingDistance > 2);
		Assert.Equal("Adult:" + npc.characterName, npc.name);
		Assert.Equal(npc.realGoal, npc.agent.destination);
		Vector3 from = npc.transform.position;
		// Standing next to the NPC must not stop it walking; its label shows the NPC's character
		// name.
		player.transform.position = from + new Vector3(2, 0, 2);
		EngineHost.Frames(30);
		Assert.NotEqual(from, npc.transform.position);
		Assert.Equal(npc.characterName, npc.GetComponentInChildren<exSpriteFont>().text);
		// An NPC that didn't start at the npcdoor passage is put into that door and must be
		// destroyed within two frames.
		GameObject other = npcs.First(n => n.GetComponent<NPCWalkerController>().startDoor.transform.parent.name != "npcdoor_passage");
		other.transform.position = Door("npcdoor_passage");
		EngineHost.Frames(2);
		Assert.True(other == null);
		Clean();
	}

	[Fact]
	public void G5_TalkingToAnNpcOffersAQuestWhoseItemsCompleteIt() {
		GameObject player = Play(5);
		EngineHost.Frames(300);
		NPCWalkerController npc = Before(player, GameObject.FindGameObjectsWithTag("transient")[0]).GetComponent<NPCWalkerController>();
		EngineHost.Button("Fire1");
		EngineHost.Frames(2);
		Assert.Contains(EngineHost.screen, i => i.text.StartsWith("please find me "));
		EngineHost.Click("OK!");
		EngineHost.Frame();
		Quest quest = Quest.activeQuest;
		Assert.Same(npc.quest, quest);
		// The quest's count equals the number of copies of its item spread over all rooms' toPlace
		// lists.
		Assert.Equal(quest.count, LevelGeneration.rooms.Cast<Room>().Sum(r => ((Array)r.objects["toPlace"]).Cast<string>().Count(n => n == quest.itemTarget)));
		Inventory inventory = player.GetComponent<Inventory>();
		// One more than needed is added; handing in the quest takes exactly count and leaves 1.
		inventory.addItem(quest.itemTarget, quest.count + 1);
		EngineHost.Button("Fire1");
		EngineHost.Frames(2);
		EngineHost.Click("yes!");
		EngineHost.Frames(2);
		Assert.Contains(EngineHost.screen, i => i.text == "thank you so much!");
		Assert.Null(Quest.activeQuest);
		Assert.Equal(1, inventory.itemCount(quest.itemTarget));
		Clean();
	}

	[Fact]
	public void G6_ThePlayerIsSpawnedOnceMovesByAxesAndRestartsTheGameWhenDead() {
		GameObject player = Play(6);
		Listener listener = (Listener)new GameObject("listener").AddComponent(typeof(Listener));
		Object.DontDestroyOnLoad(listener);
		Assert.NotNull(GameObject.FindWithTag("HUD"));
		Vector3 start = player.transform.position;
		EngineHost.Axis("Horizontal", 1);
		EngineHost.Frames(10);
		EngineHost.Axis("Horizontal", 0);
		Assert.True(player.transform.position.x > start.x + 0.2f);
		Walk("eastGround_passage");
		Walk("westGround_passage");
		Assert.Same(player, GameObject.FindGameObjectsWithTag("Player").Single());
		Walk("eastGround_passage");
		Clean();
		PlayerController pc = player.GetComponent<PlayerController>();
		// HP starts at 99. The first hit takes it to 49 and the second, in the same frame, does
		// nothing. After 60 frames a third hit kills, and within 130 frames the old player is
		// gone, Town is loaded again, and the listener got the new player.
		pc.enemyHit(50);
		pc.enemyHit(50);
		Assert.Equal(49, pc.hitpoints.currentHP);
		EngineHost.Frames(60);
		pc.enemyHit(50);
		EngineHost.Frames(130);
		Assert.True(player == null);
		Assert.Equal("Town", Application.loadedLevelName);
		Assert.Same(PlayerController.player, listener.got);
	}

	[Fact]
	public void G7_FacingAThingAndPressingFire1RunsItsInteraction() {
		GameObject player = Play(9);
		Walk("eastGround_passage");
		Hashtable placed = (Hashtable)LevelGeneration.currentRoom.objects["placed"];
		GameObject item = Before(player, placed.Keys.Cast<string>().Select(GameObject.Find).First(t => t.GetComponent<Carryable>()));
		string name = item.name;
		EngineHost.Button("Fire1");
		EngineHost.Frames(2);
		Assert.Equal(1, player.GetComponent<Inventory>().itemCount(name));
		Assert.False(placed.Contains(name));
		Assert.True(item == null);
		Before(player, Encyclopedia.Lookup("mushroom").CreateObject(Vector3.zero, Quaternion.identity));
		EngineHost.Button("Fire1");
		EngineHost.Frame();
		Assert.Contains("I ate a mushroom", EngineHost.Log);
		Clean();
	}

	[Fact]
	public void G7_AThingPickedUpInTheTownLeavesIt() {
		GameObject player = Play(7);
		GameObject cube = Before(player, Encyclopedia.Lookup("cube").CreateObject(Vector3.zero, Quaternion.identity));
		EngineHost.Button("Fire1");
		EngineHost.Frames(2);
		Assert.Equal(1, player.GetComponent<Inventory>().itemCount("cube"));
		Assert.True(cube == null);
		Clean();
	}

	[Fact]
	public void G8_TheInventoryListsItsItemsOnIAndFire2DismissesIt() {
		GameObject player = Play(8);
		Inventory inventory = player.GetComponent<Inventory>();
		inventory.addItem("rock");
		inventory.addItem("rock", 2);
		EngineHost.Key("i");
		EngineHost.Frames(2);
		Assert.Equal(0, Time.timeScale);
		// Adding 1 and then 2 rock shows as a single "3 rock" button; the open inventory sets
		// timeScale to 0 until Fire2 closes it.
		Assert.Contains(EngineHost.screen, i => i.kind == "Button" && i.text == "3 rock");
		EngineHost.Button("Fire2");
		EngineHost.Frames(2);
		Assert.Equal(1, Time.timeScale);
		Assert.DoesNotContain(EngineHost.screen, i => i.text == "3 rock");
	}

	[Fact]
	public void G9_TheHudShowsTheItemBoxAndHpBarAndEOpensTheEncyclopedia() {
		GameObject player = Play(9);
		player.GetComponent<PlayerController>().enemyHit(33);
		EngineHost.Frame();
		GUIItem back = EngineHost.screen.Single(i => i.text == "bar back"), front = EngineHost.screen.Single(i => i.text == "bar front");
		// After 33 damage out of 99, the front bar is 66/99 of the back bar's width.
		Assert.Equal(back.rect.width * 66 / 99, front.rect.width, 2);
		Assert.Contains(EngineHost.screen, i => i.kind == "Box" && i.text == "?");
		EngineHost.Key("e");
		EngineHost.Frames(2);
		Assert.NotNull(GameObject.Find("EncyclopediaMenu"));
		Assert.Contains(EngineHost.screen, i => i.text == "Encyclopedia");
	}

	[Fact]
	public void G10_TheEncyclopediaMenuCreatesANamedThingWithItsComponentsInTheRoom() {
		GameObject player = Play(10);
		Walk("eastGround_passage");
		EngineHost.Key("e");
		EngineHost.Frames(2);
		// Field 0 is the encyclopedia's text input. The entered name must produce an object named
		// the same, with both words' components and the cube sprite, placed inside the room's area
		// bounds.
		EngineHost.Fill(0, "red cube");
		EngineHost.Frame();
		EngineHost.Click("okay");
		EngineHost.Frame();
		GameObject cube = GameObject.Find("red cube");
		Assert.NotNull(cube.GetComponent<Red>());
		Assert.NotNull(cube.GetComponent<Carryable>());
		exSprite sprite = cube.GetComponentInChildren<exSprite>();
		Assert.Equal("cube", sprite.atlas.elementNames[sprite.index]);
		Assert.True(GameObject.Find("area").renderer.bounds.Contains(cube.transform.position));
		Assert.Equal(1, Time.timeScale);
		Clean();
	}
}
