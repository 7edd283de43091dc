/*
 * Tests four supporting pieces against EngineHost: notification delivery by method name, the timed
 * level transition, the simplified motor's jump take-off, and the pairing of hunters with gazelles
 * in a competitive run. Each test resets EngineHost first, drives the world in whole frames, and
 * then inspects objects by name or by component.
 */
using UnityEngine;
using Xunit;

public class SupportingClassTests {
	class Listener : MonoBehaviour {
		public Notification got;
		void playerInstantiated(Notification n) { got = n; }
	}

	[Fact]
	public void NotificationCenterDeliversToObjectsWithTheMethod() {
		EngineHost.Reset();
		// The notification is routed by method name, so a component with a private
		// playerInstantiated method receives it. The bystander has no such method and must be
		// passed over without any error or exception in the log.
		Listener listener = (Listener)new GameObject("listener").AddComponent(typeof(Listener));
		new GameObject("bystander");
		NotificationCenter.DefaultCenter().PostNotification(this, "playerInstantiated", "data");
		Assert.Equal("playerInstantiated", listener.got.name);
		Assert.Equal("data", listener.got.data);
		Assert.DoesNotContain(EngineHost.Log, l => l.StartsWith("Error") || l.StartsWith("Exception"));
	}

	[Fact]
	public void TransitionFadesOutLoadsTheLevelAndFadesBackWhileFading() {
		EngineHost.Reset();
		EngineHost.AddScene("first", () => new GameObject("first thing"));
		EngineHost.AddScene("second", () => new GameObject("second thing"));
		EngineHost.LoadScene("first");
		// With time scale at zero the assertions below only pass if the fade still advances across
		// frames.
		Time.timeScale = 0;
		Transition.LoadLevel(1, 0.1f, 0.2f, Color.black);
		EngineHost.Frames(2);
		Assert.True(Transition.Fading());
		Assert.NotNull(GameObject.Find("first thing"));
		EngineHost.Frames(6);
		Assert.True(Transition.Fading());
		Assert.Null(GameObject.Find("first thing"));
		Assert.NotNull(GameObject.Find("second thing"));
		EngineHost.Frames(10);
		Assert.False(Transition.Fading());
	}

	[Fact]
	public void GroundedSimplifiedMotorTakesOffWithTheSpeedForBaseHeight() {
		EngineHost.Reset();
		GameObject body = new GameObject("jumper");
		body.AddComponent(typeof(Rigidbody));
		SimplifiedCharacterMotor motor = (SimplifiedCharacterMotor)body.AddComponent(typeof(SimplifiedCharacterMotor));
		motor.groundNormal = Vector3.up; // standing on flat ground
		motor.inputJump = true;
		EngineHost.Frame();
		Assert.True(motor.IsJumping());
		Assert.False(motor.grounded);
		// The take-off speed is sqrt(2 · baseHeight · gravity); for example a base height of 1 and
		// gravity of 20 give about 6.32, checked to three decimals.
		Assert.Equal(Mathf.Sqrt(2 * motor.jumping.baseHeight * motor.movement.gravity), motor.movement.velocity.y, 3);
	}

	[Fact]
	public void SetupTargetsPairsACompetitiveRunLaneByLane() {
		EngineHost.Reset();
		UnityEngine.Random.seed = 4;
		Scenes.Register();
		EngineHost.LoadScene("Competition");
		TrainingController controller = TrainingController.sharedController();
		controller.numOrganisms = 2;
		controller.doTraining = false;
		EngineHost.Frame();
		EngineHost.Click("start");
		EngineHost.Frame();
		GameObject[] hunters = controller.populations[0].currentGeneration.subjects, gazelles = controller.populations[1].currentGeneration.subjects;
		Course course = controller.populations[0].refs.courses[0];
		for (int i = 0; i < 2; i++) {
			Assert.Same(gazelles[i], hunters[i].GetComponent<BaseAI>().target);
			Assert.Same(hunters[i], gazelles[i].GetComponent<BaseAI>().target);
			// Lanes pair by index, and each gazelle stands off from its hunter by the course's
			// start-to-target offset.
			Assert.Equal(course.target.transform.position - course.startPosition.transform.position, gazelles[i].transform.position - hunters[i].transform.position);
		}
	}
}
