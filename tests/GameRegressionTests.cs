/*
 * Regression tests for creature behaviour, town NPC culling, saved NPCs, room openings and the
 * console. Each test builds a small scene, often inside EngineHost.Build, and checks the outcome
 * after a few frames. Grazer sets up the animated cow, grass and camera shared by the two creature
 * tests.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class GameRegressionTests {
	// A Ruminant with FSM, Hitpoints and an animated sprite child, grass 3 units away, and the main camera.
	static GameObject Grazer() {
		// The move clip is registered as an asset before building, so LoadAnimations("cow") can
		// find it after the build.
		EngineHost.AddAsset("animations/cow - move", new exSpriteAnimClip { name = "cow - move", wrapMode = WrapMode.Loop });
		GameObject cow = null;
		EngineHost.Build(() => {
			new GameObject("camera") { tag = "MainCamera" }.AddComponent(typeof(Camera));
			GameObject grass = new GameObject("grass");
			grass.transform.position = new Vector3(3, 0, 0);
			grass.AddComponent(typeof(SphereCollider));
			grass.AddComponent(typeof(Grass));
			cow = new GameObject("cow");
			GameObject sprite = new GameObject("sprite");
			sprite.transform.parent = cow.transform;
			sprite.AddComponent(typeof(exSpriteAnimation));
			sprite.AddComponent(typeof(SpriteController));
			cow.AddComponent(typeof(Hitpoints));
			cow.AddComponent(typeof(Ruminant));
			cow.AddComponent(typeof(FSM));
		});
		((SpriteController)cow.GetComponentInChildren(typeof(SpriteController))).LoadAnimations("cow");
		return cow;
	}

	[Fact]
	public void HopperAsksItsMotorToJumpEachTimeItHasBeenGroundedLongEnough() {
		EngineHost.Reset();
		new GameObject("camera") { tag = "MainCamera" }.AddComponent(typeof(Camera));
		// Adding Hopping also gives the object a CharacterMotor, which is read back here.
		CharacterMotor motor = (CharacterMotor)new GameObject("hopper").AddComponent(typeof(Hopping)).GetComponent(typeof(CharacterMotor));
		int jumps = 0;
		// Across 25 frames the motor must be asked to jump on exactly two frames.
		for (int i = 0; i < 25; i++) {
			EngineHost.Frame();
			if (motor.inputJump) jumps++;
		}
		Assert.Equal(2, jumps);
	}

	[Fact]
	public void EaterSeeingGrassEntersEatingAndHeadsForTheGrass() {
		EngineHost.Reset();
		GameObject cow = Grazer();
		EngineHost.Frames(2);
		Assert.IsType<EatingState>(((FSM)cow.GetComponent(typeof(FSM))).currentState);
		// The cow's NavMeshAgent is looked up by name and must be heading to the grass at (3,0,0).
		Assert.Equal(new Vector3(3, 0, 0), ((NavMeshAgent)cow.GetComponent("NavMeshAgent")).destination);
		Assert.DoesNotContain(EngineHost.Log, l => l.StartsWith("Error") || l.StartsWith("Exception"));
	}

	[Fact]
	public void NavigatingCreaturePlaysMoveWhileTravellingAndStopsOnArrival() {
		EngineHost.Reset();
		GameObject cow = Grazer();
		exSpriteAnimation anim = (exSpriteAnimation)cow.GetComponentInChildren(typeof(exSpriteAnimation));
		EngineHost.Frames(3);
		Assert.True(anim.IsPlaying("cow - move"));
		EngineHost.Frames(60);
		Assert.True(Vector3.Distance(cow.transform.position, new Vector3(3, 0, 0)) <= 0.25f);
		// After arriving within 0.25 of the grass, IsPlaying("") must be false, meaning no clip is
		// playing.
		Assert.False(anim.IsPlaying(""));
	}

	[Fact]
	public void TownCullsTheNpcThatLeavesTheSimulationSpace() {
		EngineHost.Reset();
		UnityEngine.Random.seed = 1;
		LevelGeneration.Reset();
		GameObject[] npcs = new GameObject[2];
		EngineHost.Build(() => {
			new GameObject("camera") { tag = "MainCamera" }.AddComponent(typeof(Camera));
			PlayerController.player = new GameObject("player");
			new GameObject("town").AddComponent(typeof(TownScript));
			for (int i = 0; i < 2; i++) {
				npcs[i] = new GameObject("npc") { tag = "transient" };
				npcs[i].AddComponent(typeof(SphereCollider));
				((Rigidbody)npcs[i].AddComponent(typeof(Rigidbody))).isKinematic = true;
			}
		});
		EngineHost.Frame();
		// Only the NPC moved 100 units away is culled; the other, still at the origin, survives.
		npcs[0].transform.position = new Vector3(100, 0, 0);
		EngineHost.Frame();
		Assert.True(npcs[0] == null);
		Assert.False(npcs[1] == null);
	}

	[Fact]
	public void ASavedNpcThatComesBackLeavesTheOtherSaved() {
		EngineHost.Reset();
		Scenes.Register();
		UnityEngine.Random.seed = 2;
		NPCManager.savedNPCs = new UnityScript.Lang.Array();
		for (int i = 0; i < 2; i++) {
			// Two NPCs are saved and then destroyed, leaving savedNPCs with two entries.
			NPCWalkerController npc = NPCManager.RandomNPC().GetComponent<NPCWalkerController>();
			npc.characterName = "saved " + i;
			NPCManager.AddNPC(npc);
			Object.Destroy(npc.gameObject);
		}
		EngineHost.Frame();
		GameObject back;
		// Spawns random NPCs until one of the saved ones comes back and is removed from the list.
		// The one left in the list must not be the one that returned.
		do back = NPCManager.RandomNPC(); while (NPCManager.savedNPCs.length == 2);
		Assert.NotEqual(back.name, "Adult:" + ((NPCWalkerController)NPCManager.savedNPCs[0]).characterName);
	}

	[Fact]
	public void GeneratedTemplateOneRoomsOpenOnlyWhereTheyConnect() {
		// Across 16 seeds, a template 1 room may have its ground or high side open only if it has
		// an exit on at least one side at that level.
		for (int seed = 0; seed < 16; seed++) {
			EngineHost.Reset();
			UnityEngine.Random.seed = seed;
			LevelGeneration.Reset();
			ObjectPlacement.Reset();
			Quest.activeQuest = null;
			LevelGeneration.generateLevel();
			foreach (Room r in LevelGeneration.rooms) {
				if (r.template != 1) continue;
				Assert.False(r.westGroundOpen && r.westGroundExit == null && r.eastGroundExit == null, "seed " + seed);
				Assert.False(r.westHighOpen && r.westHighExit == null && r.eastHighExit == null, "seed " + seed);
			}
		}
	}

	[Fact]
	public void ConsoleMessagesGoToTheOneSceneConsoleAndShowOnScreen() {
		EngineHost.Reset();
		Console.Message("first");
		Console.Message("second");
		// Two messages must share one Console object, and both appear on screen in order on the
		// next frame.
		Assert.Single(Object.FindObjectsOfType(typeof(Console)));
		EngineHost.Frame();
		Assert.Equal(new[] { "first", "second" }, EngineHost.screen.Select(item => item.text));
	}
}
