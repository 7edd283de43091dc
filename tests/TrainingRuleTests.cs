/*
 * Pins down the rules of the network, breeding, charting, fitness and course code using small
 * hand-built inputs. Subject wraps a brain in a HunterAI_training component with training off, so
 * crossover and fitness code can take it without a scene. The fitness and course tests load the
 * Training scene only for its population controller.
 */
using System.Collections;
using System.Linq;
using Boo.Lang;
using UnityEngine;
using Xunit;

public class TrainingRuleTests {
	static BaseAI_training Subject(NeuralNetwork brain) {
		BaseAI_training ai = (BaseAI_training)new GameObject("subject").AddComponent(typeof(HunterAI_training));
		ai.brain = brain;
		ai.doTraining = false;
		return ai;
	}

	[Fact]
	public void NeuralNetworkNamesInputsAtRunAndRebuildsFromItsHash() {
		EngineHost.Reset();
		UnityEngine.Random.seed = 2;
		NeuralNetwork net = new NeuralNetwork(null);
		Hashtable input = new Hash { { "a", 1f }, { "b", -1f } };
		// A network built from null takes its input names from the first item it trains on, and
		// with two inputs it makes two hidden nodes.
		net.trainItem(input, new Hash { { "y", 1f } });
		Assert.Equal(new[] { "a", "b" }, net.inputLayer.nodes.Keys.Cast<string>().OrderBy(k => k));
		Assert.Equal(2, net.hiddenLayer.nodes.Count);
		// The rebuilt copy must give the same output as the original, even for input it never
		// trained on.
		NeuralNetwork copy = new NeuralNetwork(new Hash { { "hash", net.toHash() } });
		Hashtable other = new Hash { { "a", 0.3f }, { "b", 0.7f } };
		Assert.Equal(net.run(other)["y"], copy.run(other)["y"]);
	}

	[Fact]
	public void NeuralNetworkTrainLowersTheErrorUntilItsThreshold() {
		EngineHost.Reset();
		UnityEngine.Random.seed = 3;
		Hashtable[] data = {
			new Hash { { "input", new Hash { { "a", 1f }, { "b", 0f } } }, { "output", new Hash { { "y", 1f } } } },
			new Hash { { "input", new Hash { { "a", 0f }, { "b", 1f } } }, { "output", new Hash { { "y", 0f } } } } };
		NeuralNetwork net = new NeuralNetwork(null);
		net.train(data, 1, 0, null, 0);
		float before = net.test(data);
		// With threshold 0.02, training stops once the error reaches it, before the 5000-iteration
		// cap. The tested error must also fall below a quarter of the one-iteration baseline.
		Hashtable result = net.train(data, 5000, 0.02f, null, 0);
		Assert.True((float)result["error"] <= 0.02f && (int)result["iterations"] < 5000);
		Assert.True(net.test(data) < before / 4);
	}

	[Fact]
	public void CrossoverOfHashesSplicesParent2FromARandomNodeMutatesOneWeightOrOneLayerAndAMissingParentGivesARandomBrain() {
		EngineHost.Reset();
		// Offs lists the non-zero weight differences between two nodes; Same requires an equal
		// bias and no such difference.
		System.Func<Node, Node, float[]> Offs = (a, b) => a.weights.Keys.Cast<object>().Select(k => System.Math.Abs(System.Convert.ToSingle(a.weights[k]) - System.Convert.ToSingle(b.weights[k]))).Where(d => d > 0).ToArray();
		System.Func<Node, Node, bool> Same = (a, b) => a.bias == b.bias && Offs(a, b).Length == 0;
		int splicedRuns = 0, edits = 0, tweaks = 0;
		for (int seed = 1; seed <= 40; seed++) {
			UnityEngine.Random.seed = seed;
			BaseAI_training p1 = Subject(new NeuralNetwork(new Hash { { "hash", Brain.randomBrainHash(typeof(HunterAI_training), 2, 8) } }));
			BaseAI_training p2 = Subject(new NeuralNetwork(new Hash { { "hash", Brain.randomBrainHash(typeof(HunterAI_training), 2, 8) } }));
			// Comparing the count of mutation! log lines before and after the crossover tells
			// whether it mutated.
			int mutations = EngineHost.Log.Count(l => l == "mutation!");
			Layer[] child = Brain.Crossover(typeof(HunterAI_training), p1, p2).layers;
			bool mutated = EngineHost.Log.Count(l => l == "mutation!") > mutations;
			// Node ids are walked in the order of p1's copied hash, so the splice point can be
			// tracked.
			UnityScript.Lang.Array order = (UnityScript.Lang.Array)Brain.copyHash(p1.brain.toHash())["layers"];
			int spliced = 0;
			System.Collections.Generic.List<bool> changed = new System.Collections.Generic.List<bool>(); // true: one weight edited
			System.Collections.Generic.HashSet<int> changedLayers = new System.Collections.Generic.HashSet<int>();
			for (int l = 0; l < child.Length; l++) {
				bool fromP2 = false;
				foreach (object id in ((Hashtable)((Hashtable)order[l])["nodes"]).Keys) {
					Node c = (Node)child[l].nodes[id], n1 = (Node)p1.brain.layers[l].nodes[id], n2 = (Node)p2.brain.layers[l].nodes[id];
					// The child's node must hold its own weights table rather than p2's.
					Assert.NotSame(n2.weights, c.weights);
					bool is1 = Same(c, n1), is2 = Same(c, n2);
					if (!is1 && !is2) { // mutated: off its parent's node by one weight, or by up to 0.25 in each
						float[][] offs = { Offs(c, n1), Offs(c, n2) };
						Assert.Contains(offs, o => o.Length == 1 || o.All(d => d <= 0.2501f));
						changed.Add(offs.Any(o => o.Length == 1));
						changedLayers.Add(l);
						continue;
					}
					// Once a node from p2 appears in a layer, every later node must match p2 too:
					// the child takes p1 up to a random node and p2 from there on.
					Assert.True(!fromP2 || is2);
					fromP2 |= is2 && !is1;
				}
				if (fromP2) spliced++;
			}
			// At most one layer per child holds a splice.
			Assert.True(spliced <= 1);
			splicedRuns += spliced;
			if (changed.Count == 0) continue;
			// Any changed node requires a logged mutation, and all the changes must sit in one
			// layer.
			Assert.True(mutated);
			int layer = Assert.Single(changedLayers);
			// A mutation either edits one weight of one node, or shifts every node of that layer
			// by up to 0.25 per weight.
			if (changed.Count == 1 && changed[0]) { edits++; continue; }
			Assert.Equal(child[layer].nodes.Count, changed.Count(edit => !edit));
			tweaks++;
		}
		// Across the 40 seeds, each case must appear at least once.
		Assert.True(splicedRuns > 0 && edits > 0 && tweaks > 0);
		// A missing parent logs an error and yields a random brain with 13, 8, 8 and 9 nodes.
		NeuralNetwork random = Brain.Crossover(typeof(HunterAI_training), Subject(null), null);
		Assert.Contains("ERROR! Missing 1 or more parent!", EngineHost.Log);
		Assert.Equal(new[] { 13, 8, 8, 9 }, random.layers.Select(l => l.nodes.Count));
		BaseAI_training trained = Subject(null), next = Subject(null);
		trained.doTraining = true;
		// With a trained second parent, the four-argument form gives next ten training sets.
		Brain.Crossover(typeof(HunterAI_training), null, trained, next);
		Assert.Equal(10, next.trainingSets.Length);
	}

	[Fact]
	public void ChartShowsOnlyFinishedGenerations() {
		EngineHost.Reset();
		UnityScript.Lang.Array gens = new UnityScript.Lang.Array(
			new Generation { finished = true, avgFitness = 0.25f, maxFitness = 0.5f },
			new Generation { avgFitness = 7f, maxFitness = 9f },
			new Generation { finished = true, avgFitness = 0.75f, maxFitness = 1f });
		string html = Chart.exportChart(gens);
		// Unfinished generations are dropped, and their values such as 7 never appear, but the
		// remaining columns keep their indices 0 and 2.
		Assert.Contains("<th scope=col>0</th><th scope=col>2</th></tr>", html);
		Assert.Contains("<th scope=row>avg</th><td>0.25</td><td>0.75</td></tr>", html);
		Assert.DoesNotContain("<td>7</td>", html);
		// A null list gives a fixed message instead of a table.
		Assert.Equal("nothing to chart.", Chart.exportChart(null));
	}

	[Fact]
	public void CalculateFitnessGivesMaxAverageAndCumulativeProbabilitiesThatRandomParentPicksBy() {
		EngineHost.Reset();
		UnityEngine.Random.seed = 7;
		Scenes.Register();
		EngineHost.LoadScene("Training");
		PopulationController population = TrainingController.sharedController().populations[0];
		GameObject target = new GameObject("target");
		Generation generation = new Generation();
		// The subjects stand 3, 0 and 1 units from the target.
		generation.subjects = new[] { 3f, 0f, 1f }.Select(x => {
			BaseAI_training s = Subject(null);
			s.setTarget(target);
			s.transform.position = new Vector3(x, 0, 0);
			return s.gameObject;
		}).ToArray();
		UnityScript.Lang.Array ranked = population.CalculateFitness(generation, true);
		// These numbers fit scores of 1/(1+distance), that is 0.25, 1 and 0.5, so the max is 1 and
		// the mean is 1.75/3.
		Assert.Equal(1f, generation.maxFitness);
		Assert.Equal(1.75f / 3, generation.avgFitness, 5);
		// Ranked lowest first, the probabilities are cumulative shares of 1.75: 0.25/1.75 = 1/7,
		// 0.75/1.75 = 3/7, then 1.
		Assert.Equal(new[] { 1 / 7.0, 3 / 7.0, 1 }, ranked.ToBuiltin(typeof(GameObject)).Cast<GameObject>().Select(s => (double)s.GetComponent<BaseAI_training>().probability), (a, b) => System.Math.Abs(a - b) < 1e-6);
		int[] picks = new int[3];
		for (int i = 0; i < 700; i++) picks[System.Array.IndexOf(generation.subjects, population.RandomParent(ranked).gameObject)]++;
		// 700 draws should land near 700·1/7 = 100 for the first subject, 700·4/7 = 400 for the
		// second and 700·2/7 = 200 for the third, each within 40.
		Assert.All(new[] { 100, 400, 200 }.Zip(picks, (expected, got) => got - expected), off => Assert.InRange(off, -40, 40));
		foreach (GameObject s in generation.subjects) s.GetComponent<BaseAI_training>().fitness = -10; // every score clamped to zero
		ranked = population.CalculateFitness(generation, true);
		// Equal shares follow, 1/3, 2/3 and 1, and a parent can still be picked.
		Assert.Equal(new[] { 1 / 3.0, 2 / 3.0, 1 }, ranked.ToBuiltin(typeof(GameObject)).Cast<GameObject>().Select(s => (double)s.GetComponent<BaseAI_training>().probability), (a, b) => System.Math.Abs(a - b) < 1e-6);
		Assert.NotNull(population.RandomParent(ranked));
	}

	[Fact]
	public void GetNextCourseSkipsDisabledCoursesAndTellsWhenItWraps() {
		EngineHost.Reset();
		Scenes.Register();
		EngineHost.LoadScene("Training");
		PopulationController population = TrainingController.sharedController().populations[0];
		population.refs.courses = new[] { new Course(), new Course { enabled = false }, new Course() };
		// Two courses are enabled, so the disabled one is skipped and every second call reports a
		// wrap.
		Assert.Equal(new[] { false, true, false, true }, Enumerable.Range(0, 4).Select(i => population.GetNextCourse()));
		foreach (Course course in population.refs.courses) course.enabled = false;
		population.GetNextCourse();
		// With every course disabled, the call logs an error.
		Assert.Contains("Error: cannot disable ALL courses.", EngineHost.Log);
	}
}
