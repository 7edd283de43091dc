/*
 * Integration tests that build small scenes of game objects, step the engine a set number of
 * frames and check what the game's components did to positions, components, health, states and
 * global settings. Each test starts with EngineHost.Reset, and most tests also register scenes,
 * fix a random seed or set the shared PlayerController.player before adding objects. Make is the
 * one object builder. Bandit sets up the scene shared by the two bandit tests. Objects made inside
 * EngineHost.Build are kept apart from those made directly.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class CreatureJobTests {
	/// <summary>
	/// Components are added in the order given. The position is set before any of them is added, so
	/// each component finds the object already where the test wants it.
	/// </summary>
	static GameObject Make(string name, Vector3 pos, params System.Type[] types) {
		GameObject go = new GameObject(name);
		go.transform.position = pos;
		foreach (System.Type t in types) go.AddComponent(t);
		return go;
	}

	[Fact]
	public void G11_PropertyComponentsShapeTheirObject() {
		EngineHost.Reset();
		GameObject o = Make("thing", Vector3.zero, typeof(MeshRenderer), typeof(BoxCollider), typeof(CharacterMotor), typeof(Transparent), typeof(Red),
			typeof(Fat), typeof(Tall), typeof(Large), typeof(Incorporeal), typeof(Moveable), typeof(Flying), typeof(Flaming));
		// Red and Transparent together are expected to give a half-clear red material with the
		// transparent diffuse shader.
		Assert.Equal(new Color(1, 0, 0, 0.5f), o.renderer.material.color);
		Assert.Equal("Transparent/Diffuse", o.renderer.material.shader.name);
		Assert.Equal(new Vector3(2.25f, 2.25f, 2.25f), o.transform.localScale);
		Assert.False(o.collider.enabled);
		Assert.Equal(RigidbodyConstraints.FreezePositionZ, o.rigidbody.constraints);
		// The property components are checked one by one: scale, collider, rigidbody constraints,
		// motor gravity and particle colour each show the effect of at least one of them.
		Assert.Equal(0, ((CharacterMotor)o.GetComponent(typeof(CharacterMotor))).movement.gravity);
		Assert.Equal(new Color(1, 0, 0, 1), ((ParticleAnimator)o.GetComponent(typeof(ParticleAnimator))).colorAnimation[0]);
		Assert.NotNull(o.GetComponent(typeof(ParticleEmitter)));
		// A separate object checks that Body alone turns off gravity on its rigidbody.
		Assert.False(Make("body", Vector3.zero, typeof(Body)).rigidbody.useGravity);
	}

	[Fact]
	public void G11_ContactComponentsReactToWhatTouchesThem() {
		EngineHost.Reset();
		// Fixing the seed makes the random outcomes in this scene repeat from run to run.
		UnityEngine.Random.seed = 1;
		Scenes.Register();
		Make("Atlases", Vector3.zero, typeof(Atlases));
		// The torch is both Hot and Flaming. Straw sits 0.9 to one side and frost 0.9 to the
		// other, so both touch it in the first frame.
		GameObject torch = Make("torch", Vector3.zero, typeof(BoxCollider), typeof(Rigidbody), typeof(Hot), typeof(Flaming));
		torch.rigidbody.useGravity = false;
		GameObject straw = Make("straw", new Vector3(0.9f, 0, 0), typeof(BoxCollider), typeof(Flammable));
		GameObject frost = Make("frost", new Vector3(-0.9f, 0, 0), typeof(BoxCollider), typeof(Frozen));
		GameObject ice = Make("ice", new Vector3(10, 0, 0), typeof(BoxCollider), typeof(Ice));
		// A hot stone 0.9 above the ice is expected to melt it, leaving a water object at the
		// ice's place.
		Make("stone", new Vector3(10, 0.9f, 0), typeof(BoxCollider), typeof(Rigidbody), typeof(Hot)).rigidbody.useGravity = false;
		EngineHost.Frame();
		Assert.NotNull(straw.GetComponent(typeof(Flaming)));
		Assert.Null(frost.GetComponent(typeof(Frozen)));
		// The test uses == rather than Assert.Null because, under UnityEngine.Object equality, a
		// destroyed object compares equal to null while the variable still holds it.
		Assert.True(ice == null);
		Assert.Equal(new Vector3(10, 0, 0), GameObject.Find("water").transform.position);
		GameObject water = Make("pond", Vector3.zero, typeof(Water));
		for (int i = 0; i < 10; i++) {
			// Each drop sits at x -0.3, overlapping the torch, and is placed on the liquid layer
			// under the pond.
			GameObject drop = Make("drop", new Vector3(-0.3f, 0, 0), typeof(BoxCollider), typeof(Rigidbody));
			drop.layer = SinLiquid.layer;
			drop.rigidbody.useGravity = false;
			drop.transform.parent = water.transform;
			// After nine drops the torch must still burn. The frame after the tenth drop must put
			// it out and remove its emitter, so the threshold lies between nine and ten drops.
			if (i == 8) {
				EngineHost.Frame();
				Assert.NotNull(torch.GetComponent(typeof(Flaming)));
			}
		}
		EngineHost.Frame();
		Assert.Null(torch.GetComponent(typeof(Flaming)));
		Assert.Null(torch.GetComponent(typeof(ParticleEmitter)));
		GameObject beast = Make("beast", new Vector3(5, 0, 0), typeof(BoxCollider), typeof(CharacterMotor), typeof(Hitpoints), typeof(Living));
		// Three hurts from the torch are expected to kill the beast, and five splat sprites are
		// expected to be left behind.
		for (int i = 0; i < 3; i++) beast.SendMessage("Hurt", torch);
		EngineHost.Frame();
		Assert.True(beast == null);
		Assert.Equal(5, Object.FindObjectsOfType(typeof(exSprite)).Count(s => s.name == "splat"));
	}

	[Fact]
	public void G12_FsmTicksThroughRegisteredStates() {
		EngineHost.Reset();
		UnityEngine.Random.seed = 2;
		// The camera is tagged MainCamera and the room is tagged room so that components can find
		// them.
		Make("camera", new Vector3(0, 10, 0), typeof(Camera)).tag = "MainCamera";
		GameObject room = Make("room", Vector3.zero, typeof(MeshFilter));
		room.tag = "room";
		((MeshFilter)room.GetComponent(typeof(MeshFilter))).mesh.bounds = new Bounds(Vector3.zero, new Vector3(10, 0, 10));
		PlayerController.player = Make("player", new Vector3(0, 0, 4), typeof(BoxCollider));
		// The wall at z 2 stands between the hunter at the origin and the player at z 4. While it
		// is there, the hunter is expected to keep roaming.
		GameObject wall = Make("wall", new Vector3(0, 0, 2), typeof(BoxCollider));
		GameObject mob = Make("hunter", Vector3.zero, typeof(Hitpoints), typeof(Hunter), typeof(FSM));
		FSM fsm = (FSM)mob.GetComponent(typeof(FSM));
		NavMeshAgent agent = (NavMeshAgent)mob.GetComponent(typeof(NavMeshAgent));
		EngineHost.Frame();
		Assert.IsType<RoamingState>(fsm.currentState);
		Object.Destroy(wall);
		// Once the wall is gone, 55 frames are expected to be enough for the hunter to switch to
		// hunting, with its agent heading to the player.
		EngineHost.Frames(55);
		Assert.IsType<HuntingState>(fsm.currentState);
		Assert.Equal(PlayerController.player.transform.position, agent.destination);
		((Hitpoints)mob.GetComponent(typeof(Hitpoints))).currentHP = 1;
		EngineHost.Frames(50);
		Assert.IsType<FleeingState>(fsm.currentState);
	}

	[Fact]
	public void G12_AHunterStaysOnItsPreyInsteadOfWalkingAway() {
		EngineHost.Reset();
		Make("camera", new Vector3(0, 10, 0), typeof(Camera)).tag = "MainCamera";
		Make("room", Vector3.zero).tag = "room";
		PlayerController.player = Make("player", new Vector3(0, 0, 5), typeof(BoxCollider));
		GameObject mob = Make("hunter", Vector3.zero, typeof(Hitpoints), typeof(Hunter), typeof(FSM));
		EngineHost.Frames(300);
		Assert.IsType<HuntingState>(((FSM)mob.GetComponent(typeof(FSM))).currentState);
		// After 300 frames the hunter is expected to hold a distance of 1.5 to 2.5 from the player
		// at z 5, neither walking off nor overlapping it.
		Assert.InRange(Vector3.Distance(mob.transform.position, PlayerController.player.transform.position), 1.5f, 2.5f);
	}

	// A bandit at the origin that has the player, with 99 hp, at z.
	static GameObject Bandit(float z) {
		// The shared engine state is reset so that each bandit test starts from an empty scene.
		EngineHost.Reset();
		Scenes.Register();
		Make("camera", new Vector3(0, 10, 0), typeof(Camera)).tag = "MainCamera";
		Make("room", Vector3.zero).tag = "room";
		PlayerController.player = Make("player", new Vector3(0, 0, z), typeof(BoxCollider), typeof(CharacterMotor), typeof(Hitpoints), typeof(Living));
		GameObject mob = null, sprite = null;
		EngineHost.Build(() => {
			mob = Make("bandit", Vector3.zero, typeof(Hitpoints), typeof(Bandit), typeof(Attacker), typeof(FSM));
			sprite = Make("sprite", Vector3.zero, typeof(exSpriteAnimation), typeof(SpriteController));
			sprite.transform.parent = mob.transform;
		});
		((SpriteController)sprite.GetComponent(typeof(SpriteController))).LoadAnimations("bandit");
		((Hitpoints)PlayerController.player.GetComponent(typeof(Hitpoints))).setHP(99);
		return mob;
	}

	[Fact]
	public void G12_AChasingBanditHitsOnlyWhenItsAttackClipEnds() {
		Bandit(2.5f);
		// last starts at -1, so the first hit may come no earlier than frame 24, since 24 minus -1
		// is 25.
		int last = -1, hits = 0;
		for (int frame = 0; frame < 250; frame++) {
			int before = EngineHost.Log.Count(l => l == "OUCH");
			EngineHost.Frame();
			// A frame counts as a hit only if it adds an OUCH line to the log. Hits must lie at
			// least 25 frames apart, which ties them to the attack clip ending.
			if (EngineHost.Log.Count(l => l == "OUCH") == before) continue;
			Assert.True(frame - last >= 25, "a hit at frame " + frame + " after one at " + last);
			last = frame;
			hits++;
		}
		Assert.True(hits >= 5);
	}

	[Fact]
	public void G12_BanditPunchesThePlayerThenRoamsOff() {
		// At z 1.2 the player starts within reach, unlike the 2.5 used for the chasing test.
		GameObject mob = Bandit(1.2f);
		Hitpoints hp = (Hitpoints)PlayerController.player.GetComponent(typeof(Hitpoints));
		FSM fsm = (FSM)mob.GetComponent(typeof(FSM));
		EngineHost.Frames(40);
		Assert.IsType<HitAndRunState>(fsm.currentState);
		// A range of 1 to 98 means the player was hit at least once and is still alive.
		Assert.InRange(hp.currentHP, 1, 98);
		EngineHost.Frames(20);
		Assert.IsType<RoamingState>(fsm.currentState);
	}

	[Fact]
	public void G13_SimpleMobsWalkTurnAndHunt() {
		EngineHost.Reset();
		Scenes.Register();
		Make("camera", new Vector3(0, 10, 0), typeof(Camera)).tag = "MainCamera";
		GameObject walker = Make("walker", new Vector3(0, 0, 5), typeof(DefaultInputController));
		// The ground, scaled 4 wide, spans x from -2 to 2 under the patroller. The patroller must
		// turn back inside the range -1.6 to 1.6 rather than walk off.
		Make("ground", new Vector3(0, -1, -5), typeof(BoxCollider)).transform.localScale = new Vector3(4, 1, 1);
		GameObject patroller = Make("patroller", new Vector3(0, 0, -5), typeof(PatrollerInputController));
		GameObject prey = Make("prey", new Vector3(2, 0, 10), typeof(BoxCollider));
		GameObject hunter = Make("hunter", new Vector3(0, 0, 10), typeof(BoxCollider), typeof(Rigidbody), typeof(HunterController));
		((HunterController)hunter.GetComponent(typeof(HunterController))).target = prey;
		EngineHost.Frames(10);
		float x = walker.transform.position.x;
		Assert.True(x > 0.2f);
		// enemyHit is expected to turn the walker around, so within five frames its x must fall
		// below where it stood.
		walker.SendMessage("enemyHit", 1f);
		EngineHost.Frames(5);
		Assert.True(walker.transform.position.x < x);
		EngineHost.Frames(100);
		Assert.InRange(patroller.transform.position.x, -1.6f, 1.6f);
		// The hunter is expected to reach and kill its prey, leaving a corpse clone.
		Assert.True(prey == null);
		Assert.NotNull(GameObject.Find("Corpse(Clone)"));
		GameObject stalker = Make("stalker", new Vector3(0, 0, 40), typeof(BoxCollider), typeof(Rigidbody), typeof(HunterController));
		// The stalker's trigger sphere has radius 4. The quarry starts 3 away, inside it, and is
		// then moved 50 away, outside it, which should clear the target.
		SphereCollider sphere = Make("hunt sphere", new Vector3(0, 0, 40), typeof(SphereCollider)).GetComponent<SphereCollider>();
		sphere.radius = 4;
		sphere.isTrigger = true;
		sphere.transform.parent = stalker.transform;
		sphere.gameObject.AddComponent(typeof(HuntSphereController));
		HunterController chaser = stalker.GetComponent<HunterController>();
		chaser.target = Make("quarry", new Vector3(0, 0, 43), typeof(BoxCollider));
		EngineHost.Frame();
		chaser.target.transform.position = new Vector3(0, 0, 90);
		EngineHost.Frame();
		Assert.Null(chaser.target); // it left the hunt sphere
	}

	[Fact]
	public void G14_MotorsMoveOnTheirPlanes() {
		EngineHost.Reset();
		GameObject walker = Make("walker", new Vector3(0, 1, 0), typeof(Rigidbody), typeof(CharacterMotor));
		CharacterMotor motor = (CharacterMotor)walker.GetComponent(typeof(CharacterMotor));
		motor.movement.trotAfterSeconds = 0.2f;
		// The walker moves along x. The checks are 2 frames in, then 10 more, then 2 more after
		// running starts.
		motor.inputMoveDirection = new Vector3(1, 0, 0);
		EngineHost.Frames(2);
		Assert.Equal(2, motor.movement.velocity.x, 3);
		EngineHost.Frames(10);
		// Ten frames on, with trotAfterSeconds shortened to 0.2 above, the expected speed rises
		// from 2 to 4, and running then lifts it to 10.
		Assert.Equal(4, motor.movement.velocity.x, 3);
		motor.inputRun = true;
		EngineHost.Frames(2);
		Assert.Equal(10, motor.movement.velocity.x, 3);
		// Although the walker has a rigidbody, its height stays 1, so the motor keeps it on its
		// plane.
		Assert.Equal(1, walker.transform.position.y);
		GameObject jumper = Make("jumper", new Vector3(0, 0, 3), typeof(Rigidbody), typeof(SimplifiedCharacterMotor));
		SimplifiedCharacterMotor simple = (SimplifiedCharacterMotor)jumper.GetComponent(typeof(SimplifiedCharacterMotor));
		simple.inputMoveDirection = new Vector3(1, 0, 0);
		EngineHost.Frames(10);
		// The simplified motor moves right and falls, while z stays exactly 0.
		Assert.True(jumper.transform.position.x > 0 && jumper.transform.position.y < 0);
		Assert.Equal(0, jumper.transform.position.z);
	}

	[Fact]
	public void G15_CamerasFollowAndPanToThePlayer() {
		EngineHost.Reset();
		PlayerController.player = Make("player", new Vector3(3, 0, 4));
		GameObject follow = null, dual = null;
		EngineHost.Build(() => {
			follow = Make("follow", Vector3.zero, typeof(Camera), typeof(FollowCameraController));
			dual = Make("dual", new Vector3(0, 0, -10), typeof(Camera), typeof(DualCameraController));
			Make("second", new Vector3(0, 20, -10), typeof(Camera)).tag = "SecondCamera";
		});
		EngineHost.Frames(3);
		// The follow camera is expected to sit over the player's x and z at height 17. Pressing
		// space is expected to lift it to 88.
		Assert.Equal(new Vector3(3, 17, 4), follow.transform.position);
		EngineHost.Key("space");
		EngineHost.Frame();
		Assert.Equal(88, follow.transform.position.y);
		Assert.Equal(new Vector3(0, 0, -10), dual.transform.position);
		PlayerController.player.transform.position = new Vector3(0, 25, 0);
		EngineHost.Frames(10);
		// While the dual camera pans toward the raised player, time is expected to be paused. Once
		// it reaches the second camera's position, time runs again.
		Assert.Equal(0, Time.timeScale);
		EngineHost.Frames(50);
		Assert.Equal(new Vector3(0, 20, -10), dual.transform.position);
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void G16_SmallBehavioursEachDoTheirThing() {
		EngineHost.Reset();
		GameObject painted = Make("painted", Vector3.zero, typeof(MeshRenderer), typeof(Rigidbody), typeof(ColorVelocity));
		GameObject speeding = Make("speeding", new Vector3(0, 0, 20), typeof(MeshRenderer), typeof(Rigidbody), typeof(ColorAcceleration));
		// Both bodies move at 2 along x with gravity off, so their colours depend on that speed
		// alone.
		painted.rigidbody.velocity = speeding.rigidbody.velocity = new Vector3(2, 0, 0);
		PlayerController.player = Make("player", new Vector3(0, 0, 5));
		DebugGeom geom = (DebugGeom)Make("geom", Vector3.zero, typeof(DebugGeom)).GetComponent(typeof(DebugGeom));
		GameObject sand = Make("sand", new Vector3(0, 0, 50), typeof(MeshRenderer), typeof(Rigidbody), typeof(SandTransport));
		painted.rigidbody.useGravity = speeding.rigidbody.useGravity = sand.rigidbody.useGravity = false;
		((SandTransport)sand.GetComponent(typeof(SandTransport))).Ship = Make("ship", new Vector3(25, 0, 50)).transform;
		GameObject faller = Make("faller", new Vector3(0, -101, 0), typeof(DieBelowLine));
		GameObject spinner = Make("spinner", Vector3.zero, typeof(Spinny));
		GameObject looker = Make("looker", Vector3.zero, typeof(Lookat));
		((Lookat)looker.GetComponent(typeof(Lookat))).target = Make("target", new Vector3(3, 0, 4)).transform;
		Make("gravity", Vector3.zero, typeof(Gravity));
		GameObject ladder = Make("ladder", new Vector3(0, 0, -30), typeof(BoxCollider), typeof(LadderScript));
		ladder.collider.isTrigger = true;
		GameObject climber = Make("climber", new Vector3(0, 0, -30), typeof(BoxCollider), typeof(Rigidbody), typeof(CharacterMotor));
		CharacterMotor motor = (CharacterMotor)climber.GetComponent(typeof(CharacterMotor));
		GameObject crate = Make("crate", new Vector3(0, 0, 80));
		EngineHost.Build(() => {
			GameObject box = Make("box", new Vector3(5, 0, 80), typeof(ReplaceScript));
			((ReplaceScript)box.GetComponent(typeof(ReplaceScript))).prefab = crate;
			Make("mesh", new Vector3(5, 0, 80), typeof(MeshFilter)).transform.parent = box.transform;
			((MeshFilter)box.GetComponentInChildren(typeof(MeshFilter))).mesh.bounds = new Bounds(new Vector3(1, 0, 0), new Vector3(1, 1, 1));
		});
		EngineHost.Frame();
		Assert.Equal(new Color(2, 0.6f, 1, 1), painted.renderer.material.color);
		Assert.Equal(0.2f, speeding.renderer.material.color.r, 4);
		Assert.Equal(2, speeding.renderer.material.color.g, 4);
		Assert.Equal(90, geom.modAngle, 3);
		Assert.Equal(new Vector3(45, 20, 50), sand.transform.position);
		Assert.True(faller == null);
		Assert.True(motor.touchingLadder);
		Assert.Equal(new Vector3(0, -100, 0), Physics.gravity);
		// Looking from the origin at the target at (3, 0, 4) gives the unit forward (0.6, 0, 0.8),
		// since the distance is 5.
		Assert.True(new Vector3(0.6f, 0, 0.8f) == looker.transform.forward);
		Assert.Null(GameObject.Find("box"));
		// The crate clone's x of 6 matches the box's x of 5 plus the mesh bounds centre's 1 along
		// x.
		Assert.Equal(new Vector3(6, 0, 80), GameObject.Find("crate(Clone)").transform.position);
		// Moving the climber 10 away from the ladder is expected to clear touchingLadder within 49
		// frames.
		climber.transform.position = new Vector3(0, 0, -40);
		EngineHost.Frames(49);
		Assert.False(motor.touchingLadder);
		// By this point the spinner has run 50 frames, one and then 49, and is expected to have
		// turned 25 degrees about the vertical.
		Assert.True(new Vector3(Mathf.Sin(25 * Mathf.Deg2Rad), 0, Mathf.Cos(25 * Mathf.Deg2Rad)) == spinner.transform.forward);
	}

	[Fact]
	public void G16_LiquidsHoldTheirDropsTogether() {
		EngineHost.Reset();
		UnityEngine.Random.seed = 3;
		Scenes.Register();
		// Gravity is zeroed so that only the liquid and spacing forces move the bodies.
		Physics.gravity = Vector3.zero;
		GameObject pool = Make("pool", new Vector3(0, 5, 0), typeof(SinLiquid));
		Assert.Equal(144, pool.transform.Cast<Transform>().Count(t => t.gameObject.layer == SinLiquid.layer));
		GameObject[] liquid = { Make("a", new Vector3(0, 0, 20), typeof(SphereCollider), typeof(Rigidbody), typeof(Liquid)), Make("b", new Vector3(0.8f, 0, 20), typeof(SphereCollider), typeof(Rigidbody), typeof(Liquid)) };
		GameObject[] atoms = { Make("c", new Vector3(0, 0, -20), typeof(SphereCollider), typeof(Rigidbody), typeof(AtomSpacing)), Make("d", new Vector3(2, 0, -20), typeof(SphereCollider), typeof(Rigidbody), typeof(AtomSpacing)) };
		// All four bodies share layer 5.
		foreach (GameObject go in liquid.Concat(atoms)) go.layer = 5;
		EngineHost.Frames(5);
		// Liquid drops 0.8 apart are expected to pull together, while atoms 2 apart are expected
		// to push apart.
		Assert.True(liquid[0].rigidbody.velocity.x > 0 && liquid[1].rigidbody.velocity.x < 0);
		Assert.True(atoms[0].rigidbody.velocity.x < 0 && atoms[1].rigidbody.velocity.x > 0);
		// Velocities are cleared and the atoms are set 0.5 apart, so the one repel call alone
		// decides the velocity that is checked.
		foreach (GameObject go in atoms) go.rigidbody.velocity = Vector3.zero;
		atoms[1].transform.position = atoms[0].transform.position + new Vector3(0.5f, 0, 0);
		float spacing = atoms[0].transform.localScale.x / 3; // the scale is spacing times Scaling
		atoms[0].GetComponent<AtomSpacing>().repel(atoms[1].collider);
		Assert.Equal(1.5f * (spacing - 0.5f), atoms[1].rigidbody.velocity.x, 3); // strength × direction × (spacing - distance) × 15
	}

	[Fact]
	public void G17_GameIsOneKeptInstanceAndRestartClearsTheRun() {
		EngineHost.Reset();
		// A Start scene that makes a marker object shows whether Restart loads that scene.
		EngineHost.AddScene("Start", () => new GameObject("start marker"));
		Game game = Game.SharedInstance();
		PlayerController.player = new GameObject("player");
		new GameObject("hud").tag = "HUD";
		Quest.activeQuest = new Quest();
		NPCManager.savedNPCs.Push("npc");
		// Restart is expected to clear the player, the active quest and the saved NPCs at once.
		// The HUD's removal and the Start scene's load are checked only after 60 frames.
		Game.Restart();
		Assert.Null(PlayerController.player);
		Assert.Null(Quest.activeQuest);
		Assert.Equal(0, NPCManager.savedNPCs.length);
		EngineHost.Frames(60);
		Assert.Null(GameObject.Find("hud"));
		Assert.NotNull(GameObject.Find("start marker"));
		Assert.Same(game, Game.SharedInstance());
		// These frames have no check after them, so the test fails only if something throws while
		// they run.
		EngineHost.Frames(80);
	}
}
