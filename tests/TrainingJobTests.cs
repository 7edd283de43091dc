/*
 * Exercises the training program end to end: network runs and training, brain utilities, agents
 * driven by networks, fitness scoring, evolution over generations, and the pause, settings, brain
 * viewer and display screens. Most tests go through Open, which fixes the random seed and output
 * threshold, loads a scene, and shrinks the run to three organisms and a 0.1 run length with
 * training off. It can also click start. Keys and clicks only reach the game as EngineHost
 * advances frames, so each input is followed by at least one frame before the assertions.
 */
using System.Collections;
using System.Linq;
using Boo.Lang;
using UnityEngine;
using Xunit;

public class TrainingJobTests {
	/// <summary>
	/// Settings are written after the scene loads but before any frame runs, so the first frames
	/// and the start click already see three organisms, a short run and no training.
	/// </summary>
	static TrainingController Open(string scene, bool start) {
		EngineHost.Reset();
		UnityEngine.Random.seed = 5;
		BaseAI.outputThreshold = 0.45f;
		Scenes.Register();
		EngineHost.LoadScene(scene);
		TrainingController controller = TrainingController.sharedController();
		controller.numOrganisms = 3;
		controller.runLength = 0.1f;
		controller.doTraining = false;
		EngineHost.Frames(2);
		if (start) { EngineHost.Click("start"); EngineHost.Frame(); }
		return controller;
	}

	[Fact]
	public void T1_NeuralNetworkFromASavedHashOrOptionsRunsTrainsAndTests() {
		EngineHost.Reset();
		UnityEngine.Random.seed = 1;
		HunterAI hunter = (HunterAI)new GameObject("hunter").AddComponent(typeof(HunterAI));
		// Later tests compare outputs with the 0.45 threshold, so they rely on these output keys
		// and on the [0,1] range.
		Hashtable outputs = hunter.brain.run(new Hash { { "hasTarget", 1f }, { "distToTarget", 0.5f }, { "grounded", 1f } });
		Assert.Equal(new[] { "jump", "left", "right", "run", "sensordir1", "sensordir2", "sensordir3" }, outputs.Keys.Cast<string>().OrderBy(k => k));
		Assert.All(outputs.Values.Cast<float>(), v => Assert.InRange(v, 0f, 1f));
		NeuralNetwork net = new NeuralNetwork(BaseAI_training.netParams());
		Hashtable[] data = { BaseAI_training.randomTrainingSet(), BaseAI_training.randomTrainingSet() };
		// One iteration runs first so the baseline error comes from a network that has already
		// seen the data's keys. A threshold of 0 never stops training early, which is why exactly
		// 60 iterations are reported.
		net.train(data, 1, 0, null, 0);
		float before = net.test(data);
		Hashtable result = net.train(data, 60, 0, null, 0);
		Assert.Equal(60, result["iterations"]);
		Assert.True(net.test(data) < before);
	}

	[Fact]
	public void T2_BrainToolsMakeSetsBrainsCopiesAndText() {
		EngineHost.Reset();
		UnityEngine.Random.seed = 2;
		string[] inputs = BaseAI_training.inputs().ToBuiltin(typeof(string)).Cast<string>().OrderBy(k => k).ToArray();
		string[] outputs = BaseAI_training.outputs().ToBuiltin(typeof(string)).Cast<string>().OrderBy(k => k).ToArray();
		Hashtable[] sets = Brain.generateTrainingSets(typeof(HunterAI_training));
		// Each call yields ten sets, and every set must carry all input and output keys of the
		// agent type. The keys are sorted, so table order does not matter.
		Assert.Equal(10, sets.Length);
		Assert.All(sets, s => Assert.Equal(inputs, ((Hashtable)s["input"]).Keys.Cast<string>().OrderBy(k => k)));
		Assert.All(sets, s => Assert.Equal(outputs, ((Hashtable)s["output"]).Keys.Cast<string>().OrderBy(k => k)));
		string before = Brain.hashToString((Hashtable)sets[0]["input"]) + Brain.hashToString((Hashtable)sets[0]["output"]);
		Brain.mutate(typeof(HunterAI_training), sets[0]);
		string after = Brain.hashToString((Hashtable)sets[0]["input"]) + Brain.hashToString((Hashtable)sets[0]["output"]);
		// Splitting both string forms on commas and counting the fields that differ shows that
		// mutate alters at most one value of the set.
		Assert.True(before.Split(',').Zip(after.Split(','), (a, b) => a == b ? 0 : 1).Sum() <= 1);
		NeuralNetwork brain = new NeuralNetwork(new Hash { { "hash", Brain.randomBrainHash(typeof(HunterAI_training), 2, 8) } });
		NeuralNetwork copy = new NeuralNetwork(new Hash { { "hash", Brain.copyHash(brain.toHash()) } });
		// Passing 2 and 8 to randomBrainHash gives two hidden layers of eight nodes between 13
		// inputs and 9 outputs, and copyHash keeps those sizes.
		Assert.Equal(new[] { 13, 8, 8, 9 }, new NeuralNetwork(new Hash { { "hash", Brain.copyHash(Brain.randomBrainHash(typeof(HunterAI_training), 2, 8)) } }).layers.Select(l => l.nodes.Count));
		Hashtable input = (Hashtable)sets[1]["input"];
		Assert.Equal(outputs, brain.run(input).Keys.Cast<string>().OrderBy(k => k));
		Assert.Equal(System.Convert.ToSingle(brain.run(input)["jump"]), System.Convert.ToSingle(copy.run(input)["jump"]), 5); // sums may run in another key order
		// hashToString writes tables as JSON objects and arrays as JSON arrays, including nested
		// ones.
		Assert.Equal("{\"a\":[1,{\"b\":[]}]}", Brain.hashToString(new Hash { { "a", new UnityScript.Lang.Array(1, new Hash { { "b", new UnityScript.Lang.Array() } }) } }));
	}

	[Fact]
	public void T3_NetworkDrivenAgentsFeedTheirCuesAndActOnOutputsAboveTheThreshold() {
		// After start and one more frame, each subject's input nodes hold the cues of a freshly
		// placed lane.
		TrainingController controller = Open("Training", true);
		EngineHost.Frame();
		foreach (GameObject subject in controller.populations[0].currentGeneration.subjects) {
			NeuralNetwork brain = subject.GetComponent<BaseAI_training>().brain;
			System.Func<string, float> cue = k => ((Node)brain.inputLayer.nodes[k]).output;
			// Flags use 1 for true and -1 for false. Each subject starts with a target, on the
			// ground, clear of walls and ladders, and with the target to the north.
			Assert.Equal(new[] { 1f, 1f, -1f, -1f, 1f, -1f }, new[] { "hasTarget", "grounded", "wall", "ladder", "targetNorth", "targetSouth" }.Select(cue));
			Assert.InRange(cue("distToTarget"), 0.7f, 0.81f);
			Assert.All(new[] { "sensor0", "sensor1", "sensor2" }.Select(cue), v => Assert.InRange(v, -1f, 1f));
			Hashtable outputs = brain.outputLayer.getOutputs();
			CharacterMotor motor = subject.GetComponent<CharacterMotor>();
			// An output drives a motor input only when it is strictly above 0.45. Any of left,
			// right, up or down past the threshold gives a non-zero move direction.
			Assert.Equal((float)outputs["jump"] > 0.45f, motor.inputJump);
			Assert.Equal((float)outputs["run"] > 0.45f, motor.inputRun);
			Assert.Equal(new[] { "left", "right", "up", "down" }.Any(k => (float)outputs[k] > 0.45f), motor.inputMoveDirection != Vector3.zero);
		}
	}

	[Fact]
	public void T4_SelfTrainingAgentsScoreTheirDistanceAndTrainEachFrame() {
		TrainingController controller = Open("Competition", false);
		// Outputs stay within [0,1], so a threshold of 2 keeps every agent still. The distance d
		// read next therefore stays the one used for scoring over the following frames.
		BaseAI.outputThreshold = 2;
		EngineHost.Click("start");
		EngineHost.Frame();
		BaseAI_training hunter = controller.populations[0].currentGeneration.subjects[1].GetComponent<BaseAI_training>();
		BaseAI_training gazelle = controller.populations[1].currentGeneration.subjects[1].GetComponent<BaseAI_training>();
		float d = Vector3.Distance(hunter.transform.position, gazelle.transform.position);
		EngineHost.Frames(4);
		BaseAI.outputThreshold = 0.45f;
		// The hunter scores 1/(1+d) and the gazelle 1/(1+1/d). For d = 3 that is 0.25 and 0.75, so
		// closing the gap helps one and hurts the other.
		Assert.Equal(1 / (1 + d), hunter.fitness, 4);
		Assert.Equal(1 / (1 + 1 / d), gazelle.fitness, 4);
		controller.doTraining = hunter.doTraining = true;
		// train needs a brain, so MakeRandomBrain gives the hunter one first.
		controller.populations[0].MakeRandomBrain(hunter);
		int trained = hunter.train(10);
		EngineHost.Frame();
		// On a fresh brain train(10) reports ten iterations. The later count is 20 above the
		// first, so the frame in between trained ten more besides the second call's ten.
		Assert.Equal(trained + 20, hunter.train(10));
	}

	[Fact]
	public void T5_EvolutionRunBreedsAndRunsTheNextGeneration() {
		TrainingController controller = Open("Training", true);
		PopulationController hunters = controller.populations[0];
		GameObject[] first = hunters.currentGeneration.subjects;
		// At the start of the run the scene holds two clones of the test level.
		Assert.Equal(2, Object.FindObjectsOfType(typeof(MeshFilter)).Count(m => m.name == "Test Level(Clone)"));
		for (int i = 0; i < 3; i++) {
			BaseAI_training subject = first[i].GetComponent<BaseAI_training>();
			Assert.True(subject.ready && subject.brain != null);
			// Lanes sit 12 units apart on x, so subject i's first target is at x = 12·i: 0, 12 and
			// 24.
			Assert.Equal(new Vector3(12 * i, 0, 4), subject.target.transform.position);
		}
		EngineHost.Frames(4);
		// After four frames the third lane's target is no longer at its starting point.
		Assert.Equal(new Vector3(27, 0, 3), first[2].GetComponent<BaseAI_training>().target.transform.position);
		EngineHost.Frames(3);
		// Three more frames end the first run. Generation 0 is finished with scores, keeps one
		// brain jar per subject, and its subjects are destroyed.
		Generation done = (Generation)hunters.generations[0];
		Assert.True(done.finished && done.maxFitness > 0 && done.avgFitness <= done.maxFitness);
		Assert.Equal(3, done.brainJars.Length);
		Assert.All(first, s => Assert.True(s == null));
		// In the bred generation exactly one subject gets a random brain, and this is logged once.
		Assert.Single(EngineHost.Log, l => l.EndsWith(" is random."));
		Assert.All(hunters.currentGeneration.subjects, s => Assert.True(s.GetComponent<BaseAI_training>().ready));
		EngineHost.Frames(6);
		// Six more frames complete another run, giving three generations.
		Assert.Equal(3, hunters.generations.length);
	}

	[Fact]
	public void T6_PauseMenuStartsExportsTheGraphAndResumes() {
		TrainingController controller = Open("Training", false);
		// Reads the button labels off the captured screen in drawing order.
		System.Func<string[]> buttons = () => EngineHost.screen.Where(g => g.kind == "Button").Select(g => g.text).ToArray();
		Assert.Equal(new[] { "export graph", "settings", "start" }, buttons());
		// Time stands still at scale 0 until start is clicked; a running session uses scale 2, as
		// the later checks show.
		Assert.Equal(0, Time.timeScale);
		EngineHost.Click("start");
		EngineHost.Frames(8);
		GameObject[] running = controller.populations[0].currentGeneration.subjects;
		EngineHost.Key("p");
		EngineHost.Frames(2);
		// Once a run has started, the paused menu replaces start with restart and resume.
		Assert.Equal(new[] { "export graph", "settings", "restart", "resume" }, buttons());
		EngineHost.Click("export graph");
		EngineHost.Frame();
		string text = ((BrainOutputWindow)Object.FindObjectOfType(typeof(BrainOutputWindow))).text;
		// Exporting opens a window with the fitness chart as an HTML table, followed by the run's
		// settings, and the run carries on at time scale 2.
		Assert.StartsWith("<table><caption>run length:2</caption>", text);
		Assert.Contains("<dt>Population Size</dt><dd>3</dd>", text);
		Assert.Equal(2, Time.timeScale);
		EngineHost.Click("close");
		// Close followed by space leaves no output window after the next frame.
		EngineHost.Key("space");
		EngineHost.Frame();
		Assert.Null(Object.FindObjectOfType(typeof(BrainOutputWindow)));
		EngineHost.Click("resume");
		EngineHost.Frame();
		Assert.Equal(2, Time.timeScale);
		EngineHost.Key("p");
		EngineHost.Frame();
		EngineHost.Click("restart");
		EngineHost.Frame();
		// Restart drops back to a single generation and destroys the subjects that were running.
		Assert.Equal(1, controller.populations[0].generations.length);
		Assert.All(running, s => Assert.True(s == null));
	}

	[Fact]
	public void T7_SettingsMenuEditsSavesResetsAndRuns() {
		TrainingController controller = Open("Training", false);
		EngineHost.Click("settings");
		EngineHost.Frames(2);
		// The settings screen shows the organism count and run length as text fields, then three
		// unticked toggles, reflecting the values Open wrote.
		Assert.Equal(new[] { "3", "0.1", "[ ] Do traditional training", "[ ] Do hybrid training", "[ ] Do competitive run" },
			EngineHost.screen.Where(g => g.kind == "TextField" || g.kind == "Toggle").Select(g => g.text));
		EngineHost.Click("cancel");
		EngineHost.Frame();
		EngineHost.Click("start");
		EngineHost.Frame();
		Assert.Equal(2, Time.timeScale);
		GameObject[] first = controller.populations[0].currentGeneration.subjects;
		EngineHost.Key("p");
		EngineHost.Frame();
		EngineHost.Click("settings");
		EngineHost.Frame();
		// Fields are filled by index in the order shown on screen: 0 is the organism count and 1
		// is the run length.
		EngineHost.Fill(0, "2");
		EngineHost.Fill(1, "0.3");
		EngineHost.Click("Do hybrid training");
		EngineHost.Frame();
		EngineHost.Click("start");
		EngineHost.Frame();
		// Starting from settings applies the edits, resumes at time scale 2 and replaces the
		// earlier subjects.
		Assert.True(controller.numOrganisms == 2 && controller.runLength == 0.3f && controller.doHybridTraining && Time.timeScale == 2);
		Assert.All(first, s => Assert.True(s == null));
		EngineHost.Frames(6);
		GameObject[] subjects = controller.populations[0].currentGeneration.subjects;
		Assert.Equal(2, subjects.Length);
		// Every lane of the new run targets z = 4.
		Assert.All(subjects, s => Assert.Equal(4, s.GetComponent<BaseAI_training>().target.transform.position.z));
	}

	[Fact]
	public void T8_BrainViewerShowsTheWatchedLaneAndBracketsSwitchLanes() {
		TrainingController controller = Open("Training", true);
		GameObject[] subjects = controller.populations[0].currentGeneration.subjects;
		System.Func<string> shown = () => ((BrainOutputWindow)Object.FindObjectOfType(typeof(BrainOutputWindow))).text;
		// The watched lane is found as the only camera not at x = 0.
		System.Func<float> lane = () => Object.FindObjectsOfType(typeof(Camera)).Select(c => ((Camera)c).transform.position.x).Single(x => x != 0);
		EngineHost.Key("s");
		EngineHost.Frame();
		// s opens a window showing the watched subject's brain hash as text.
		Assert.Equal(Brain.hashToString(subjects[0].GetComponent<BaseAI_training>().brain.toHash()), shown());
		EngineHost.Click("close");
		// ] closes the open window and moves the view one lane right, to x = 12.
		EngineHost.Key("]");
		EngineHost.Frame();
		Assert.Null(Object.FindObjectOfType(typeof(BrainOutputWindow)));
		Assert.Equal(12, lane());
		EngineHost.Key("s");
		EngineHost.Frame();
		Assert.Equal(Brain.hashToString(subjects[1].GetComponent<BaseAI_training>().brain.toHash()), shown());
		EngineHost.Key("[");
		EngineHost.Frame();
		// From lane 1, the first [ goes to lane 0 and the second wraps round to the last lane, at
		// x = 24.
		EngineHost.Key("[");
		EngineHost.Frame();
		Assert.Equal(24, lane());
	}

	[Fact]
	public void T9_NetworkDisplayColoursEachSubjectsNodesAndGraphsFitness() {
		TrainingController controller = Open("Training", true);
		// Twelve frames complete two runs, so the third generation is current.
		EngineHost.Frames(12);
		Generation current = controller.populations[0].currentGeneration;
		Assert.Equal(3, controller.populations[0].generations.length);
		TextureDraw.color = Color.black;
		// The drawing state is reset so that the values checked after d come from this display.
		TextureDraw.position = Vector2.zero;
		EngineHost.Key("d");
		EngineHost.Frames(2);
		// There is one display per subject, each mapping 13 input and 9 output node names to
		// objects.
		Assert.Equal(3, current.displays.length);
		Hashtable first = (Hashtable)current.displays[0];
		Assert.Equal(13, ((Hashtable)first["in"]).Count);
		Assert.Equal(9, ((Hashtable)first["out"]).Count);
		System.Func<string, Color> colour = k => ((GameObject)((Hashtable)first["in"])[k]).renderer.material.color;
		// Node colours follow the input value: hasTarget at 1 is white and wall at -1 is red.
		Assert.Equal(new[] { new Color(1, 1, 1, 1), new Color(1, 0, 0, 1) }, new[] { colour("hasTarget"), colour("wall") });
		Assert.Equal(Color.magenta, TextureDraw.color);
		// After drawing the fitness graph, the pen is left magenta at x = 100.
		Assert.Equal(100, TextureDraw.position.x);
		Assert.Contains(EngineHost.screen, g => g.kind == "Label" && g.text == "generation:3");
		EngineHost.Key("d");
		EngineHost.Frame();
		// A second d removes the displays and their container object.
		Assert.Null(current.displays);
		Assert.Null(GameObject.Find("displays"));
	}

	[Fact]
	public void T10_ChartExportsAnHtmlTableOfAvgAndMaxFitness() {
		EngineHost.Reset();
		UnityScript.Lang.Array gens = new UnityScript.Lang.Array(new Generation { finished = true, avgFitness = 0.25f, maxFitness = 0.5f });
		// A single finished generation gives one column headed 0, with its avg and max rows.
		Assert.Equal("<table><caption>run length:1</caption><thead><tr><td></td><th scope=col>0</th></tr></thead><tbody>"
			+ "<tr><th scope=row>avg</th><td>0.25</td></tr><tr><th scope=row>max</th><td>0.5</td></tr></tbody></table>", Chart.exportChart(gens));
	}
}
