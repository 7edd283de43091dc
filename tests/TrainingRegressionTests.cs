/*
 * Covers training and menu paths with a fixed seed, a 0.02 run length and a chosen organism count
 * per test. The paths are traditional training, network sizes from netParams, crossing training
 * sets into children, pre-training over frames, the graph export's settings list, the net display
 * toggle, gazelle death, lane choice after restarts and the competitive toggle. Scene prepares the
 * world, and AI fetches a component of a current subject by index. Many tests end by checking that
 * no exception was logged.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using Xunit;

public class TrainingRegressionTests {
	// Loads the scene with small settings; with start, clicks the pause menu's "start" (Go).
	static TrainingController Scene(string name, int organisms, bool training, bool start) {
		EngineHost.Reset();
		UnityEngine.Random.seed = 4;
		Scenes.Register();
		EngineHost.LoadScene(name);
		TrainingController controller = TrainingController.sharedController();
		controller.numOrganisms = organisms;
		controller.runLength = 0.02f;
		controller.doTraining = training;
		EngineHost.Frame();
		if (start) {
			EngineHost.Click("start");
			EngineHost.Frame();
		}
		return controller;
	}

	/// <summary>
	/// i indexes the current generation's subject array, so it must be below the organism count.
	/// </summary>
	static T AI<T>(PopulationController population, int i) where T : Component {
		return population.currentGeneration.subjects[i].GetComponent<T>();
	}

	[Fact]
	public void TraditionalTrainingGivesASubjectANetParamsBrainThatTrains() {
		PopulationController hunters = Scene("Training", 1, true, false).populations[0];
		// The scene's test subject is used directly, without starting a run.
		BaseAI_training hunter = hunters.refs.testSubject.GetComponent<BaseAI_training>();
		hunters.MakeRandomBrain(hunter);
		Assert.Equal(10, hunter.train(10));
		Assert.Equal(13, hunter.brain.inputLayer.nodes.Count);
		Assert.Equal(9, hunter.brain.outputLayer.nodes.Count);
	}

	[Fact]
	public void EveryHiddenLayerOfNetParamsGetsItsSizeSoOutputsFollowTheInputs() {
		EngineHost.Reset();
		UnityEngine.Random.seed = 4;
		NeuralNetwork net = new NeuralNetwork(HunterAI_training.netParams());
		// netParams gives four hidden layers of 8, 12, 12 and 8 nodes. The input and output layers
		// stay empty until training fills them.
		Assert.Equal(new[] { 0, 8, 12, 12, 8, 0 }, net.layers.Select(l => l.nodes.Count));
		Hashtable[] sets = Brain.generateTrainingSets(typeof(HunterAI_training));
		net.train(sets, 5, 0, null, 0);
		// After five iterations, two different sets must give different left outputs.
		Assert.NotEqual(net.run((Hashtable)sets[0]["input"])["left"], net.run((Hashtable)sets[1]["input"])["left"]);
	}

	[Fact]
	public void CrossedTrainingSetsReachTheNextGenerationsSubjects() {
		TrainingController controller = Scene("Training", 3, true, false);
		PopulationController hunters = controller.populations[0];
		// The calls follow the order a run needs: initialize the run and the course, then create
		// the population, and only then read the parents' sets.
		hunters.InitializeRun();
		hunters.InitializeCourse();
		hunters.CreatePopulation(hunters.currentGeneration);
		Hashtable[] parents = hunters.currentGeneration.subjects.SelectMany(s => s.GetComponent<BaseAI_training>().trainingSets).ToArray();
		// Ending the run breeds the next generation. At least one child must hold ten sets, all
		// taken from the parents.
		hunters.EndCurrentRun();
		BaseAI_training[] children = hunters.currentGeneration.subjects.Select(s => s.GetComponent<BaseAI_training>()).ToArray();
		Assert.Contains(children, c => c.trainingSets.Length == 10 && c.trainingSets.All(parents.Contains));
		Assert.DoesNotContain(EngineHost.Log, l => l.StartsWith("Exception"));
	}

	[Fact]
	public void AfterARunTheNextGenerationTrainsAndStarts() {
		TrainingController controller = Scene("Training", 1, true, true);
		PopulationController hunters = controller.populations[0];
		// Steps at most 40 frames, until a second generation exists and no training is pending.
		for (int f = 0; f < 40 && (hunters.generations.length < 2 || controller.NeedTraining()); f++) EngineHost.Frame();
		Assert.Equal(1, hunters.currentGeneration.nTrained);
		Assert.True(AI<BaseAI_training>(hunters, 0).ready);
	}

	[Fact]
	public void PreTrainingRunsOverFramesSoItsNodeShowsTheProgress() {
		Generation generation = Scene("Training", 1, true, true).populations[0].currentGeneration;
		// One frame into pre-training the progress node is only partly green. Fourteen frames
		// later it is fully green and one subject counts as trained.
		Material node = ((GameObject)generation.progress[0]).renderer.material;
		Assert.Equal(0, generation.nTrained);
		Assert.InRange(node.color.g, 0.01f, 0.5f);
		EngineHost.Frames(14);
		Assert.Equal(1, generation.nTrained);
		Assert.Equal(Color.green, node.color);
	}

	[Fact]
	public void ExportGraphListsTheInheritedNetworkSettings() {
		Scene("Training", 1, false, true);
		EngineHost.Key("p");
		EngineHost.Frame();
		EngineHost.Click("export graph");
		EngineHost.Frame();
		string text = GameObject.Find("output").GetComponent<BrainOutputWindow>().text;
		// The export lists the inputs starting with hasTarget and targetLeft, and hidden sizes
		// matching those netParams gives.
		Assert.Contains("<dt>Inputs</dt><dd>hasTarget,targetLeft,", text);
		Assert.Contains("<dt>Hidden Layers</dt><dd>8 12 12 8 </dd>", text);
	}

	[Fact]
	public void DTogglesTheNetDisplayWhichClosesOnceWhenACompetitiveRunEnds() {
		TrainingController controller = Scene("Competition", 1, false, true);
		EngineHost.Key("d");
		EngineHost.Frame();
		Assert.NotNull(GameObject.Find("displays"));
		// Waits at most ten frames for the gazelle population to reach a second generation.
		for (int f = 0; f < 10 && controller.populations[1].generations.length < 2; f++) EngineHost.Frame();
		// The long run length keeps the next run from ending, so only one run end has closed the
		// displays before d opens them again.
		controller.runLength = 60;
		EngineHost.Frame();
		Assert.Null(GameObject.Find("displays"));
		Assert.DoesNotContain(EngineHost.Log, l => l.StartsWith("Exception"));
		EngineHost.Key("d");
		EngineHost.Frame();
		Assert.NotNull(GameObject.Find("displays"));
	}

	[Fact]
	public void AGazelleTouchedByAHunterDiesStopsAndScoresNothing() {
		TrainingController controller = Scene("Competition", 1, false, true);
		GazelleAI_training gazelle = AI<GazelleAI_training>(controller.populations[1], 0);
		// The long run length keeps the run going while the hunter is moved.
		controller.runLength = 60;
		EngineHost.Frames(3);
		Transform hunter = AI<Transform>(controller.populations[0], 0);
		// Placing the hunter on the gazelle counts as a touch within one frame.
		hunter.position = gazelle.transform.position;
		EngineHost.Frame();
		Assert.True(gazelle.deadTime > 0);
		Node distance = (Node)gazelle.brain.inputLayer.nodes["distToTarget"];
		float seen = distance.output;
		// Once the gazelle is dead its distance cue stays frozen as the hunter moves away, and its
		// raw fitness is zero.
		hunter.position += new Vector3(0, 0, -5);
		EngineHost.Frames(2);
		Assert.Equal(seen, distance.output);
		Assert.Equal(0, gazelle.rawFitness());
	}

	[Fact]
	public void ASettingsRestartWithFewerOrganismsWatchesTheFirstLaneAgain() {
		Scene("Training", 3, false, true);
		// Pressing ] twice watches lane 2, then p pauses.
		foreach (string key in new[] { "]", "]", "p" }) {
			EngineHost.Key(key);
			EngineHost.Frame();
		}
		EngineHost.Click("settings");
		EngineHost.Frames(2);
		EngineHost.Fill(0, "1");
		// With one organism, lane 2 no longer exists, so s must fall back to the first lane and
		// open its output window.
		EngineHost.Click("start");
		EngineHost.Frame();
		EngineHost.Key("s");
		EngineHost.Frame();
		Assert.NotNull(GameObject.Find("output"));
		Assert.DoesNotContain(EngineHost.Log, l => l.StartsWith("Exception"));
	}

	[Fact]
	public void ARestartDropsTheOldLanesAndWatchesTheFirstLane() {
		Scene("Training", 3, false, true);
		System.Func<float[]> cameras = () => Object.FindObjectsOfType(typeof(Camera)).Select(c => ((Camera)c).transform.position.x).OrderBy(x => x).ToArray();
		foreach (string key in new[] { "]", "p" }) {
			EngineHost.Key(key);
			EngineHost.Frame();
		}
		EngineHost.Click("restart");
		EngineHost.Frame();
		Assert.Equal(2, Object.FindObjectsOfType(typeof(MeshFilter)).Count(m => m.name == "Test Level(Clone)"));
		// After the restart both cameras are at x = 0, so the first lane is watched again, and ]
		// then moves to 12.
		Assert.Equal(new[] { 0f, 0f }, cameras());
		EngineHost.Key("]");
		EngineHost.Frame();
		Assert.Equal(new[] { 0f, 12f }, cameras());
	}

	[Fact]
	public void TheCompetitiveToggleChoosesThePopulationsWhenARunStarts() {
		foreach (string scene in new[] { "Training", "Competition" }) {
			TrainingController controller = Scene(scene, 2, false, false);
			EngineHost.Click("settings");
			EngineHost.Frames(2);
			EngineHost.Click("Do competitive run");
			EngineHost.Frame();
			EngineHost.Click("start");
			EngineHost.Frames(12);
			// The toggle flips the scene's default: Training ends up with two populations and
			// Competition with one.
			Assert.Equal(scene == "Training" ? 2 : 1, controller.populations.Length);
			Assert.True(controller.populations[0].generations.length > 2);
			Assert.DoesNotContain(EngineHost.Log, l => l.StartsWith("Exception") || l.StartsWith("Error"));
		}
	}

	[Fact]
	public void AnEmptyOrganismCountKeepsTheSubjectPrefabForTheNextStart() {
		TrainingController controller = Scene("Training", 1, false, false);
		foreach (string organisms in new[] { "", "2" }) {
			EngineHost.Click("settings");
			EngineHost.Frames(2);
			// An empty count is entered first, then 2. The test expects the destroy-asset error
			// line in the log, no exception, and two subjects on the last start.
			EngineHost.Fill(0, organisms);
			EngineHost.Frame();
			EngineHost.Click("start");
			EngineHost.Frames(6);
			EngineHost.Key("p");
			EngineHost.Frame();
		}
		Assert.Equal(2, controller.populations[0].currentGeneration.subjects.Length);
		Assert.DoesNotContain(EngineHost.Log, l => l.StartsWith("Exception"));
		Assert.Contains(EngineHost.Log, l => l.StartsWith("Error: Destroying assets"));
	}
}
