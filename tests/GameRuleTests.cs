/*
 * Rule tests for level generation links, Pool.extendFrom, speech bubbles, inventory selection,
 * encyclopedia lookups, quests, room setup and doors. Most build their objects directly after
 * EngineHost.Reset and fix the random seed wherever generation is involved. They reach exit fields
 * by reflection, using Back to name the opposite exit. Tests that set static fields such as
 * Quest.activeQuest or Encyclopedia._entries clear them again before returning.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using Xunit;
using Array = UnityScript.Lang.Array;

public class GameRuleTests {
	/// <summary>
	/// Strips any upperLevel_ prefix, swaps west and east (both four letters, so Substring(4) keeps
	/// the rest), then adds the prefix back when upper is set. For example,
	/// "upperLevel_eastHighExit" with upper false gives "westHighExit".
	/// </summary>
	static string Back(string field, bool upper) {
		string s = field.Replace("upperLevel_", "");
		return (upper ? "upperLevel_" : "") + (s.StartsWith("west") ? "east" : "west") + s.Substring(4);
	}

	[Fact]
	public void LevelGenerationExitsLeadBackTheFirstRoomToTownAndQuestItemsAreAdded() {
		int upperExits = 0;
		for (int seed = 1; seed <= 12; seed++) {
			EngineHost.Reset();
			LevelGeneration.Reset();
			UnityEngine.Random.seed = seed;
			// The active quest puts seed % 4 + 1 herbs into the level, from 1 to 4.
			Quest.activeQuest = new Quest { count = seed % 4 + 1, itemTarget = "herb" };
			LevelGeneration.generateLevel();
			Room[] rooms = LevelGeneration.rooms.Cast<Room>().ToArray();
			Assert.Equal(rooms.Length, rooms.Distinct().Count());
			Assert.True((bool)rooms[0].westGroundExit["town"]);
			Assert.Equal(seed % 4 + 1, rooms.Sum(r => ((Array)r.objects["toPlace"]).Cast<object>().Count(o => (string)o == "herb")));
			// Every exit field except the first room's link to town must point to a generated room
			// whose opposite exit points straight back. The back exit's upper flag must match
			// whether this field is an upper-level one.
			foreach (Room r in rooms) foreach (var f in r.GetType().GetFields().Where(f => f.Name.EndsWith("Exit"))) {
				Hashtable exit = (Hashtable)f.GetValue(r);
				if (exit == null || exit.Contains("town") && r == rooms[0]) continue;
				Room to = (Room)exit["room"];
				Assert.Contains(to, rooms);
				Hashtable back = (Hashtable)to.GetType().GetField(Back(f.Name, (bool)exit["upper"])).GetValue(to);
				Assert.Same(r, back["room"]);
				Assert.Equal(f.Name.StartsWith("upperLevel_"), (bool)back["upper"]);
				if ((bool)exit["upper"]) upperExits++;
			}
		}
		Quest.activeQuest = null;
		Assert.True(upperExits > 0);
		Assert.DoesNotContain(EngineHost.Log, l => l.StartsWith("Error") || l.StartsWith("Exception"));
	}

	[Fact]
	public void PoolExtendFromMovesNamesOutOfTheSourceAndAShortSourceMovesNothing() {
		EngineHost.Reset();
		UnityEngine.Random.seed = 1;
		// Seed 1 fixes which names are moved.
		Pool source = new Pool(new Array("a", "b", "c", "d"), new Array("x", "y"), new Array("e1", "e2", "e3"), new Array("z"));
		Pool floor = new Pool(null, null, null, null);
		floor.extendFrom(source);
		// Moved names leave the source: the floor's objects plus the source's left-over objects
		// still make a to d, with no copies.
		Assert.Equal(new[] { 3, 1, 2, 1 }, new[] { floor.objects.length, floor.adjectives.length, floor.enemies.length, floor.enemyAdjectives.length });
		Assert.Equal(new[] { "a", "b", "c", "d" }, floor.objects.Cast<string>().Concat(source.objects.Cast<string>()).OrderBy(s => s));
		Assert.Equal(new[] { "e1", "e2", "e3" }, floor.enemies.Cast<string>().Concat(source.enemies.Cast<string>()).OrderBy(s => s));
		Assert.Equal(0, source.enemyAdjectives.length);
		// With only one object left, the second extend logs an error and moves nothing.
		floor.extendFrom(source);
		Assert.Equal(3, floor.objects.length);
		Assert.Equal(1, source.objects.length);
		Assert.Contains("Error: not enough objects left in the pool to extend", EngineHost.Log);
	}

	/// <summary>
	/// Records each chosen index. Choosing 1 opens a new bubble from inside the callback, which
	/// tests that a callback may start another dialog.
	/// </summary>
	class Reply : Boo.Lang.ICallable {
		public System.Collections.Generic.List<int> got = new System.Collections.Generic.List<int>();
		public object Call(object[] args) {
			got.Add((int)args[0]);
			if ((int)args[0] == 1) SpeechScript.MakeSpeechBubble(new GameObject("npc"), "thanks");
			return null;
		}
	}

	[Fact]
	public void SpeechChoiceRunsTheCallbackAndFire1WithNoSelectionClosesWithoutIt() {
		EngineHost.Reset();
		new GameObject("camera") { tag = "MainCamera" }.AddComponent(typeof(Camera));
		Reply reply = new Reply();
		SpeechScript.MakeSpeechBubble(new GameObject("npc") { transform = { position = new Vector3(0, 5, 10) } }, "pick", new Array("a", "b", "c"), reply);
		Assert.Equal(0, Time.timeScale);
		// Opening a dialog pauses the game by setting timeScale to 0.
		Assert.Equal(50, SpeechScript.activeDialog.GetComponent<SpeechScript>().bubbleRect.y); // 150 down the screen, the box ends 20 above
		// With no selection yet, up picks the last of the three choices, index 2, and Fire1
		// confirms it.
		EngineHost.Key("up");
		EngineHost.Frame();
		EngineHost.Button("Fire1");
		EngineHost.Frame();
		Assert.Equal(new[] { 2 }, reply.got);
		Assert.Null(SpeechScript.activeDialog);
		Assert.Equal(1, Time.timeScale);
		SpeechScript.MakeSpeechBubble(new GameObject("npc"), "pick", new Array("a", "b"), reply);
		// With nothing selected, Fire1 closes the bubble without calling back, so the list stays
		// {2}.
		EngineHost.Button("Fire1");
		EngineHost.Frames(2);
		Assert.Equal(new[] { 2 }, reply.got);
		Assert.Null(SpeechScript.activeDialog);
		SpeechScript.MakeSpeechBubble(new GameObject("npc"), "pick", new Array("a", "b"), reply);
		EngineHost.Frame();
		EngineHost.Click("b");
		EngineHost.Frames(2);
		Assert.Equal(new[] { 2, 1 }, reply.got);
		// The bubble opened by the callback becomes the active dialog and keeps the game paused.
		Assert.Equal("thanks", SpeechScript.activeDialog.GetComponent<SpeechScript>().text);
		Assert.Equal(0, Time.timeScale);
		Assert.Contains(EngineHost.screen, i => i.text == "thanks");
	}

	[Fact]
	public void InventoryCountsItemsAndItsSelectionWrapsToTheChosenRow() {
		EngineHost.Reset();
		Inventory inventory = (Inventory)new GameObject("player").AddComponent(typeof(Inventory));
		inventory.addItem("rock", 3);
		inventory.addItem("herb");
		// A negative count removes items: 3 - 1 leaves 2 rock.
		inventory.addItem("rock", -1);
		Assert.Equal(new[] { 2, 1, 0 }, new[] { inventory.itemCount("rock"), inventory.itemCount("herb"), inventory.itemCount("gear") });
		inventory.Display();
		// With two rows, up first picks row 1; down then picks row 0, and each Fire1 logs the
		// chosen row.
		EngineHost.Key("up");
		EngineHost.Frame();
		EngineHost.Button("Fire1");
		EngineHost.Frame();
		EngineHost.Key("down");
		EngineHost.Frame();
		EngineHost.Button("Fire1");
		EngineHost.Frame();
		Assert.Equal(new[] { "chose 1", "chose 0" }, EngineHost.Log.Where(l => l.StartsWith("chose")));
	}

	[Fact]
	public void EncyclopediaLookupsMergeWordsFollowDefinitionsKeepTheFirstSpriteAndPickRangedSprites() {
		EngineHost.Reset();
		Encyclopedia._entries = null;
		Scenes.Register();
		// The entries text defines big only through the words large and shiny. Lookup("big herb")
		// must expand it and join all the words' components.
		EngineHost.AddAsset("Encyclopedia", new TextAsset("#!ENCYCLOPEDIA\nbig:\ndefinition=large shiny\n#\nlarge:\ncomponents=Large\nlikes=grass\n#\n" +
			"shiny:\ncomponents=Shiny\nsprite=glint\n#\nherb:\nsprite=herb [2..3]\ncomponents=Carryable\n#\n"));
		Entry big = Encyclopedia.Lookup("big herb");
		Assert.Equal("Large Shiny Carryable", big.d["components"]);
		// Both shiny and herb give a sprite; the first one, glint, wins.
		Assert.Equal("glint", big.d["sprite"]);
		Assert.Equal("grass", big.d["likes"]);
		Assert.DoesNotContain(EngineHost.Log, l => l.StartsWith("Error"));
		// An unknown word is logged as an error, but the known words are still looked up.
		Assert.Equal("Carryable", Encyclopedia.Lookup("blorp herb").d["components"]);
		Assert.Contains("Error: ERROR:unable to find 'blorp' in encyclopedia!", EngineHost.Log);
		// herb [2..3] must pick only the second or third atlas element, which are indices 1 and 2;
		// over 12 seeds both appear.
		exAtlas atlas = new exAtlas { elementNames = new[] { "herb 1", "herb 2", "herb 3", "herb 4" } };
		((Atlases)new GameObject("Atlases").AddComponent(typeof(Atlases))).atlases = new[] { atlas };
		System.Collections.Generic.HashSet<int> picked = new System.Collections.Generic.HashSet<int>();
		for (int seed = 0; seed < 12; seed++) {
			UnityEngine.Random.seed = seed;
			picked.Add(Encyclopedia.Lookup("herb").CreateObject(Vector3.zero, Quaternion.identity).GetComponentInChildren<exSprite>().index);
		}
		// Cleared so later lookups reload the encyclopedia instead of reusing this test's entries.
		Encyclopedia._entries = null;
		Assert.Equal(new[] { 1, 2 }, picked.OrderBy(i => i));
	}

	[Fact]
	public void QuestsRollEncyclopediaWordsAndTooFewItemsLeaveTheQuestOpen() {
		EngineHost.Reset();
		Encyclopedia._entries = null;
		System.Collections.Generic.HashSet<int> counts = new System.Collections.Generic.HashSet<int>();
		for (int seed = 0; seed < 40; seed++) {
			UnityEngine.Random.seed = seed;
			Quest q = Quest.randomQuest();
			counts.Add(q.count);
			Assert.InRange(q.itemTarget.Split(' ').Length, 1, 4);
			Assert.NotEmpty((string)Encyclopedia.Lookup(q.itemTarget).d["sprite"]);
		}
		// Over 40 seeds every count from 1 to 7 appears, and every item target has a sprite.
		Assert.Equal(Enumerable.Range(1, 7), counts.OrderBy(c => c));
		Assert.DoesNotContain(EngineHost.Log, l => l.StartsWith("Error"));
		new GameObject("camera") { tag = "MainCamera" }.AddComponent(typeof(Camera));
		PlayerController.player = new GameObject("player");
		((Inventory)PlayerController.player.AddComponent(typeof(Inventory))).addItem("rock");
		NPCWalkerController npc = (NPCWalkerController)new GameObject("npc").AddComponent(typeof(NPCWalkerController));
		npc.quest = Quest.activeQuest = new Quest { count = 3, itemTarget = "rock" };
		// Holding 1 of the 3 rocks needed, the quest stays active, no rocks are taken, and the NPC
		// says how many are still missing.
		npc.questComplete(0);
		Assert.Equal("you still need 2 more rocks", SpeechScript.activeDialog.GetComponent<SpeechScript>().text);
		Assert.Same(npc.quest, Quest.activeQuest);
		Assert.Equal(1, PlayerController.player.GetComponent<Inventory>().itemCount("rock"));
		Quest.activeQuest = null;
	}

	[Fact]
	public void ARoomSetsUpAroundAMarkerWithNothingToDraw() {
		EngineHost.Reset();
		Scenes.Register();
		EngineHost.LoadScene("Room1");
		GameObject room = GameObject.FindWithTag("room");
		new GameObject("light").transform.parent = room.transform;
		// A fresh Room(1) has nothing to draw, so the area renderer is turned off; the extra light
		// child must not break setup.
		room.GetComponent<RoomScript>().ApplyRoomData(new Room(1));
		Assert.False(GameObject.Find("area").renderer.enabled);
	}

	[Fact]
	public void DoorsPickTheExitByPassageNameAndPutThePlayerBesideTheMatchingDoor() {
		GameJobTests.Play(1);
		// Starts in a stairs room that has an upper-level east exit. From there it goes through
		// that exit and back through the other room's west high door.
		StairsRoom stairs = LevelGeneration.rooms.Cast<Room>().OfType<StairsRoom>().First(r => r.upperLevel_eastHighExit != null);
		LevelGeneration.currentRoom = stairs;
		EngineHost.LoadScene("Room" + stairs.template);
		string[] way = { "upperLevel_eastHigh_passage", "westHigh_passage" };
		Room[] rooms = { (Room)stairs.upperLevel_eastHighExit["room"], stairs };
		for (int i = 0; i < 2; i++) {
			for (int f = 0; f < 200 && Transition.Fading(); f++) EngineHost.Frame();
			GameObject room = GameObject.FindWithTag("room");
			PlayerController.player.transform.position = GameObject.Find(way[i]).transform.GetChild(0).position;
			for (int f = 0; f < 100 && room != null; f++) EngineHost.Frame();
			Assert.Same(rooms[i], LevelGeneration.currentRoom);
			// DoorScript.upper is false on arriving in the room beyond and true on coming back to
			// the stairs room's upper level.
			Assert.Equal(i == 1, DoorScript.upper);
			// The player lands 1 unit beside the matching door, east of it going forward and west
			// of it coming back.
			Assert.Equal(GameObject.Find(way[1 - i]).transform.GetChild(0).position + new Vector3(i == 0 ? 1 : -1, 0, 0), PlayerController.player.transform.position);
		}
		Assert.DoesNotContain(EngineHost.Log, l => l.StartsWith("Error") || l.StartsWith("Exception"));
	}
}
