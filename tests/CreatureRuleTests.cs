/*
 * Xunit tests for creature AI, the two character motors, Geometry and TextureDraw. Each test
 * starts from EngineHost.Reset and builds its objects with Make. It then sets fields or inputs,
 * advances EngineHost frames, and asserts the resulting state, velocity, position or pixels. Many
 * expected numbers are exact, so changing motor defaults or the length of a frame will show up
 * here.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class CreatureRuleTests {
	/// <summary>
	/// Its getStates method registers a single HuntingState, so a mob built with it has no other
	/// state to move to.
	/// </summary>
	class OnlyHunting : MonoBehaviour {
		void getStates(FSM machine) { machine.AddState(new HuntingState()); }
	}

	/// <summary>
	/// Adds the component types in the given order and returns the object's component of type T;
	/// asking for Transform works with no listed types because every GameObject has one.
	/// </summary>
	static T Make<T>(string name, Vector3 pos, params System.Type[] types) where T : Component {
		GameObject go = new GameObject(name);
		go.transform.position = pos;
		foreach (System.Type t in types) go.AddComponent(t);
		return (T)go.GetComponent(typeof(T));
	}

	/// <summary>
	/// The mob gets Hitpoints and Aggressive before FSM, and the test expects three states,
	/// starting in HuntingState. The player sits 3 units ahead of it; a wall at z 30 is used later
	/// to block sight.
	/// </summary>
	[Fact]
	public void FsmStartsInTheFirstRegisteredStateTakesTheFirstTransitionThatFiresAndStopsAtZeroHp() {
		EngineHost.Reset();
		PlayerController.player = Make<Transform>("player", new Vector3(0, 0, 3), typeof(BoxCollider)).gameObject;
		Transform wall = Make<Transform>("wall", new Vector3(0, 0, 30), typeof(BoxCollider));
		FSM fsm = Make<FSM>("mob", Vector3.zero, typeof(Hitpoints), typeof(Aggressive), typeof(FSM));
		// The loner at z 31 has the wall at z 30 between it and the player, so its machine asks
		// for RoamingState, which it never registered.
		FSM loner = Make<FSM>("loner", new Vector3(0, 0, 31), typeof(Hitpoints), typeof(OnlyHunting), typeof(FSM));
		Hitpoints hp = (Hitpoints)fsm.GetComponent(typeof(Hitpoints));
		EngineHost.Frames(26);
		Assert.Equal(3, fsm.states.Count);
		Assert.IsType<HuntingState>(fsm.currentState);
		Assert.IsType<HuntingState>(loner.currentState);
		// The failed transition is only logged; the loner stays in HuntingState.
		Assert.Contains(EngineHost.Log, l => l.StartsWith("Error: ERROR: trying to transition to RoamingState"));
		// Compared with 1.4 below, the 1.5 HP case expects the mob to keep hunting.
		hp.currentHP = 1.5f;
		EngineHost.Frames(50);
		Assert.IsType<HuntingState>(fsm.currentState);
		hp.currentHP = 1.4f;
		// The wall now stands at z 1.5, between the mob at 0 and the player at 3. At 1.4 HP the
		// test expects RoamingState here rather than FleeingState, which is where "first
		// transition that fires" is checked.
		wall.position = new Vector3(0, 0, 1.5f);
		EngineHost.Frames(50);
		Assert.IsType<RoamingState>(fsm.currentState);
		wall.position = new Vector3(0, 0, 30);
		EngineHost.Frames(100);
		Assert.IsType<FleeingState>(fsm.currentState);
		// After HP reaches zero, blocking sight again no longer changes the state: the machine
		// stays in FleeingState.
		hp.currentHP = 0;
		EngineHost.Frames(50);
		wall.position = new Vector3(0, 0, 1.5f);
		EngineHost.Frames(100);
		Assert.IsType<FleeingState>(fsm.currentState);
	}

	/// <summary>
	/// Grass at distance 4 counts as seen and at distance 6 as not seen, so the sight range lies
	/// between those two.
	/// </summary>
	[Fact]
	public void TargetTypeTransitionsLookForGrassAndFleeingRunsFromThePlayer() {
		EngineHost.Reset();
		GameObject mob = Make<NavMeshAgent>("mob", Vector3.zero, typeof(NavMeshAgent)).gameObject;
		Grass grass = Make<Grass>("grass", new Vector3(4, 0, 0), typeof(SphereCollider), typeof(Grass));
		SeeTargetTransition see = new SeeTargetTransition(typeof(EatingState));
		see.targetType = typeof(Grass);
		NoTargetTransition lost = new NoTargetTransition(typeof(RoamingState));
		lost.targetType = typeof(Grass);
		Assert.Null(lost.ShouldTransition(mob));
		grass.transform.position = new Vector3(6, 0, 0);
		Assert.Null(see.ShouldTransition(mob));
		Assert.Equal(typeof(RoamingState), lost.ShouldTransition(mob));
		// With neither a target nor a targetType set, the transition logs an error and still
		// returns its destination state.
		Assert.Equal(typeof(RoamingState), new NoTargetTransition(typeof(RoamingState)).ShouldTransition(mob));
		Assert.Contains(EngineHost.Log, l => l == "Error: Need either a target or a target type!");
		PlayerController.player = grass.gameObject;
		mob.transform.position = new Vector3(10, 0, 0);
		// The player is the grass at x 6 and the mob is at x 10. The expected destination of 15 is
		// the mob's x plus 5, in the direction away from the player.
		FleeingState flee = new FleeingState();
		flee.Enter(mob);
		flee.Run(mob);
		Assert.True(new Vector3(15, 0, 0) == flee.agent.destination);
	}

	/// <summary>
	/// With maxAcceleration 30, one frame of diagonal input gives x velocity 0.42426, which is
	/// 0.6/√2: a single capped step shared equally between x and y.
	/// </summary>
	[Fact]
	public void CharacterMotorCapsAccelerationRestartsTheWalkAfterStoppingAndFacesByInputOrder() {
		EngineHost.Reset();
		CharacterMotor motor = Make<CharacterMotor>("walker", Vector3.zero, typeof(CharacterMotor));
		motor.movement.maxAcceleration = 30;
		motor.movement.trotAfterSeconds = 0.1f;
		motor.inputMoveDirection = new Vector3(1, 1, 0);
		EngineHost.Frame();
		Assert.Equal(0.42426f, motor.movement.velocity.x, 4);
		// When both x and y input are given, facing follows x.
		Assert.Equal(Vector3.right, motor.movement.facing);
		motor.inputMoveDirection = Vector3.right;
		EngineHost.Frames(20);
		motor.inputMoveDirection = Vector3.zero;
		// Facing keeps its last value when input stops.
		EngineHost.Frames(10);
		Assert.Equal(Vector3.right, motor.movement.facing);
		foreach (Vector3 facing in new[] { Vector3.left, Vector3.up, -Vector3.up }) {
			// Only the left case adds an up component, which checks again that horizontal input
			// wins; pure up and down input set the facing to up and down.
			motor.inputMoveDirection = facing + (facing == Vector3.left ? Vector3.up : Vector3.zero);
			EngineHost.Frame();
			Assert.Equal(facing, motor.movement.facing);
		}
		motor.inputMoveDirection = Vector3.right;
		EngineHost.Frames(4);
		// After the stop and the single-frame direction changes, four frames of right input bring
		// x velocity back to 2.
		Assert.Equal(2, motor.movement.velocity.x, 3);
	}

	/// <summary>
	/// Rising from 5 loses 0.8 in one frame, while falling from -1 gains 2. A fall from -19.5 is
	/// capped at -20, not -21.5.
	/// </summary>
	[Fact]
	public void SimplifiedMotorFallsFasterThanItRisesAndCapsTheFall() {
		EngineHost.Reset();
		SimplifiedCharacterMotor motor = Make<SimplifiedCharacterMotor>("faller", Vector3.zero, typeof(Rigidbody), typeof(SimplifiedCharacterMotor));
		foreach (float[] v in new[] { new[] { 5f, 4.2f }, new[] { -1f, -3f }, new[] { -19.5f, -20f } }) {
			motor.SetVelocity(new Vector3(0, v[0], 0));
			EngineHost.Frame();
			Assert.Equal(v[1], motor.movement.velocity.y, 3);
		}
	}

	/// <summary>
	/// Three motors are spaced 5 apart, plus a slope jumper at x 20. The takeoff speed expected on
	/// flat ground is √80, about 8.944.
	/// </summary>
	[Fact]
	public void SimplifiedMotorJumpsHigherWhileHeldAndOnlyOnARecentPress() {
		EngineHost.Reset();
		SimplifiedCharacterMotor[] m = Enumerable.Range(0, 3).Select(i => Make<SimplifiedCharacterMotor>("jumper", new Vector3(5 * i, 0, 0), typeof(Rigidbody), typeof(SimplifiedCharacterMotor))).ToArray();
		float takeoff = Mathf.Sqrt(80);
		m[2].SetVelocity(Vector3.zero);
		// All three press jump on flat ground in the same frame. m[2] was first given SetVelocity
		// and is treated as airborne until it is grounded below.
		foreach (SimplifiedCharacterMotor s in m) { s.groundNormal = Vector3.up; s.inputJump = true; }
		SimplifiedCharacterMotor slope = Make<SimplifiedCharacterMotor>("slope jumper", new Vector3(20, 0, 0), typeof(Rigidbody), typeof(SimplifiedCharacterMotor));
		// With perpAmount 1 on a normal of (0.6, 0.8, 0), the jump tilts along that normal, so
		// both x and y velocity are positive.
		slope.jumping.perpAmount = 1;
		slope.groundNormal = new Vector3(0.6f, 0.8f, 0);
		slope.inputJump = true;
		EngineHost.Frame();
		Assert.True(slope.movement.velocity.x > 0 && slope.movement.velocity.y > 0); // off the slope, along its normal
		// m[1] releases jump after one frame. Over ten more frames it loses 8, the same 0.8 per
		// frame as an ordinary rise, while m[0], still holding, keeps the full takeoff.
		m[1].inputJump = false;
		EngineHost.Frames(10);
		Assert.Equal(takeoff, m[0].movement.velocity.y, 3);
		Assert.Equal(takeoff - 8, m[1].movement.velocity.y, 3);
		// m[2] lands eleven frames after the press with jump still held. The test expects it to
		// fall instead of jumping, so a press held that long no longer counts.
		m[2].grounded = true;
		m[2].groundNormal = Vector3.up;
		EngineHost.Frame();
		Assert.True(m[2].movement.velocity.y < 0);
		EngineHost.Frames(15);
		// Even while holding, m[0] starts losing speed within fifteen more frames, so holding only
		// extends the jump.
		Assert.True(m[0].movement.velocity.y < takeoff - 1);
	}

	[Fact]
	public void SimplifiedMotorLandsOnASolidFloorAndJumpsAgainFromIt() {
		EngineHost.Reset();
		// A unit BoxCollider at y -1 scaled to 20×1×20 gives a floor whose top is at y -0.5.
		Make<Transform>("floor", new Vector3(0, -1, 0), typeof(BoxCollider)).localScale = new Vector3(20, 1, 20);
		SimplifiedCharacterMotor motor = Make<SimplifiedCharacterMotor>("lander", new Vector3(0, 2, 0), typeof(Rigidbody), typeof(SimplifiedCharacterMotor));
		// Kinematic, so Unity physics doesn't move the body and only the motor's own movement and
		// ground handling are tested.
		motor.rigidbody.isKinematic = true;
		// The second pass checks that the motor can land again and jump again from the floor after
		// its first jump.
		for (int jump = 0; jump < 2; jump++) {
			EngineHost.Frames(60);
			Assert.True(motor.grounded);
			Assert.Equal(0.5f, motor.transform.position.y, 3);
			motor.inputJump = true;
			EngineHost.Frame();
			motor.inputJump = false;
			Assert.Equal(Mathf.Sqrt(80), motor.movement.velocity.y, 3);
		}
	}

	[Fact]
	public void SimplifiedMotorSlidesDownSteepGroundAtSlidingSpeedSteeredByInput() {
		EngineHost.Reset();
		float[] input = { 1, -1, 1 };
		// Each slider needs its own motor. The huge maxGroundAcceleration lets each one reach its
		// target velocity in the single frame.
		SimplifiedCharacterMotor[] m = input.Select(i => Make<SimplifiedCharacterMotor>("slider", Vector3.zero, typeof(Rigidbody), typeof(SimplifiedCharacterMotor))).ToArray();
		for (int i = 0; i < 3; i++) {
			m[i].movement.maxGroundAcceleration = 10000;
			m[i].inputMoveDirection = new Vector3(input[i], 0, 0);
			m[i].groundNormal = i < 2 ? new Vector3(0.8f, 0.6f, 0) : Vector3.up;
		}
		EngineHost.Frame();
		// The two steep sliders differ only in the sign of their input: 12.6 and 5.4 sit 3.6 on
		// either side of 9. The flat-ground motor simply reaches a walking speed of 2.
		Assert.Equal(12.6f, m[0].movement.velocity.x, 3);
		Assert.Equal(5.4f, m[1].movement.velocity.x, 3);
		Assert.Equal(2, m[2].movement.velocity.x, 3);
	}

	[Fact]
	public void GeometryMeasuresAnglesOffsetsAndBoundsOnTheXzPlane() {
		EngineHost.Reset();
		Vector3 a = new Vector3(1, 7, 2);
		foreach (float angle in new[] { 30f, 150f, -120f })
			Assert.Equal(angle, Geometry.Angle(a, a + Geometry.PolarOffsetXZ(Vector3.zero, 5, angle)), 3);
		MeshFilter outer = Make<MeshFilter>("outer", new Vector3(10, 0, 0), typeof(MeshFilter));
		MeshFilter inner = Make<MeshFilter>("inner", new Vector3(50, 0, 0), typeof(MeshFilter));
		inner.transform.parent = outer.transform;
		outer.mesh.bounds = new Bounds(new Vector3(3, 0, 0), new Vector3(4, 2, 2));
		inner.mesh.bounds = new Bounds(new Vector3(0, 0, 3), new Vector3(2, 2, 2));
		// A child with no mesh must be skipped, not make getBounds fail.
		new GameObject("light").transform.parent = outer.transform;
		Bounds b = Geometry.getBounds(outer.gameObject); // in outer's space, without its origin: the child 40 along x
		// Outer's own bounds in local space run from (1,-1,-1) to (5,1,1); inner adds 39 to 41 in
		// x and 2 to 4 in z.
		Assert.Equal(new Vector3(1, -1, -1), b.min);
		Assert.Equal(new Vector3(41, 1, 4), b.max);
		// 13 is outer's x of 10 plus its own mesh center of 3, so the child's far mesh doesn't
		// shift the center.
		Assert.Equal(new Vector3(13, 0, 0), Geometry.findCenter(outer.gameObject));
	}

	[Fact]
	public void TextureDrawDrawsClampedLinesFromThePenAndRectangles() {
		EngineHost.Reset();
		Texture2D tex = new Texture2D(8, 8);
		TextureDraw.Line(tex, new Vector2(0, 0), new Vector2(7, 3), Color.red);
		// A line from (0,0) to (7,3) spans 8 columns and should colour exactly one pixel in each,
		// including both endpoints.
		Assert.Equal(8, Enumerable.Range(0, 64).Count(i => tex.GetPixel(i % 8, i / 8).Equals(Color.red)));
		Assert.Equal(new[] { Color.red, Color.red }, new[] { tex.GetPixel(0, 0), tex.GetPixel(7, 3) });
		// End points off both sides of the texture are clamped, so all 8 pixels of row 6 turn
		// blue.
		TextureDraw.Line(tex, new Vector2(-5, 6), new Vector2(20, 6), Color.blue);
		Assert.All(Enumerable.Range(0, 8), x => Assert.Equal(Color.blue, tex.GetPixel(x, 6)));
		TextureDraw.color = Color.green;
		TextureDraw.position = new Vector2(0, 7);
		// LineTo draws from the static pen position in the static pen colour, then moves the pen
		// to its end point, so the second call continues from (3,7).
		TextureDraw.LineTo(tex, new Vector2(3, 7));
		TextureDraw.LineTo(tex, new Vector2(3, 4));
		Assert.Equal(new Vector2(3, 4), TextureDraw.position);
		Assert.All(new[] { tex.GetPixel(0, 7), tex.GetPixel(3, 7), tex.GetPixel(3, 5) }, c => Assert.Equal(Color.green, c));
		Texture2D box = new Texture2D(8, 8);
		// Rect(1,1,3,3) outlines pixels 1 to 4 on each axis inclusive; the unfilled version leaves
		// the inside, such as (2,2), untouched.
		TextureDraw.DrawRect(box, new Rect(1, 1, 3, 3), Color.white, false);
		Assert.All(new[] { box.GetPixel(1, 1), box.GetPixel(4, 4), box.GetPixel(1, 3) }, c => Assert.Equal(Color.white, c));
		Assert.NotEqual(Color.white, box.GetPixel(2, 2));
		TextureDraw.DrawRect(box, new Rect(1, 1, 3, 3), Color.white, true);
		// Filled, the same rect covers 4×4 = 16 pixels.
		Assert.Equal(16, Enumerable.Range(0, 64).Count(i => box.GetPixel(i % 8, i / 8).Equals(Color.white)));
	}
}
