/*
 * Runs a genetic algorithm over AI subjects laid out in parallel lanes. Lane i's subject, its
 * target and, on the primary controller, a copy of the level and camera are shifted i ×
 * courseOffset along x. InitializeRun builds the lanes and the first Generation. InitializeCourse
 * sets the start position, CreatePopulation fills the generation, and StartRun/StopRun toggle each
 * subject's ready flag. EndCurrentRun ranks subjects into cumulative selection probabilities,
 * breeds the next generation from roulette-chosen parents, then destroys the old subjects and
 * keeps their brains. Reset tears all of this down.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityScript.Lang;
using Boo.Lang.Runtime;
using Array = UnityScript.Lang.Array;
[Serializable]
public class PopulationController : MonoBehaviour
{
	public GameObject settingsObject;
	/// <summary>
	/// Only the primary controller builds lane copies of the level and cameras in InitializeRun;
	/// otherwise cameras stays null and the camera methods have nothing to index.
	/// </summary>
	public bool isPrimary;
	[NonSerialized]
	public Generation currentGeneration;
	[NonSerialized]
	public Type TrainingClass;
	[NonSerialized]
	public Array generations;
	public References refs;

	private TrainingController settings;
	private Array levels;
	private Array cameras;
	/// <summary>
	/// Index into cameras of the one active lane camera; CurrentAIString also uses it as the
	/// subject index, because camera j and subject j share lane j.
	/// </summary>
	private int camIndex;
	private Vector3 startPos;
	internal int courseIndex;
	/// <summary>
	/// Lane spacing: the test level mesh width plus 2, so copies never overlap. With a 50-unit wide
	/// mesh, lane 3 starts at x = 156.
	/// </summary>
	internal float courseOffset;
	private float trainingTime;

	public PopulationController()
	{
		refs = new References();
	}

	public virtual void Start()
	{
		Debug.Log("START");
	}

	public virtual void Awake()
	{
		settings = (TrainingController)settingsObject.GetComponent(typeof(TrainingController));
		if (TrainingClass == null)
		{
			Debug.LogError("no training class. falling back to HunterAI.");
			TrainingClass = typeof(HunterAI_training);
		}
		courseOffset = ((MeshFilter)refs.testLevel.GetComponentInChildren(typeof(MeshFilter))).mesh.bounds.size.x + 2f;
	}

	public virtual Generation newGeneration()
	{
		Generation result = new Generation();
		// Appending at index length grows the Array by one, so generations keeps every generation
		// in creation order.
		generations[generations.length] = result;
		return result;
	}

	public virtual void InitializeRun()
	{
		// Course targets are templates that get cloned per lane, so the originals are hidden.
		foreach (Course course in refs.courses)
		{
			if (course.target)
			{
				course.target.active = false;
				course.target.renderer.enabled = false;
			}
		}
		generations = new Array();
		currentGeneration = newGeneration();
		if (!isPrimary)
		{
			return;
		}
		levels = new Array();
		levels[0] = refs.testLevel;
		cameras = new Array();
		cameras[0] = refs.firstCamera;
		Transform cameraParent = refs.firstCamera.gameObject.transform.parent;
		// Lane 0 reuses the scene's own level and camera; only lanes 1 to numOrganisms-1 are
		// cloned, and their cameras start inactive so only one view shows.
		for (int j = 1; j < settings.numOrganisms; j++)
		{
			GameObject level = (GameObject)Instantiate(refs.testLevel);
			level.transform.parent = refs.testLevel.transform.parent;
			level.transform.position = new Vector3(j * courseOffset, 0f, 0f);
			levels[j] = level;
			GameObject laneCamera = (GameObject)Instantiate(refs.firstCamera.gameObject);
			laneCamera.transform.parent = cameraParent;
			Vector3 firstCameraPos = refs.firstCamera.gameObject.transform.position;
			laneCamera.transform.position = new Vector3(j * courseOffset + firstCameraPos.x, firstCameraPos.y, firstCameraPos.z);
			laneCamera.active = false;
			cameras[j] = (Camera)laneCamera.GetComponent(typeof(Camera));
		}
	}

	public virtual void InitializeCourse(int courseNum)
	{
		startPos = refs.courses[courseNum].startPosition.transform.position;
	}

	public virtual void InitializeCourse()
	{
		// Skips to the next enabled course first, so startPos never comes from a disabled one
		// while at least one is enabled.
		if (!refs.courses[courseIndex].enabled)
		{
			GetNextCourse();
		}
		InitializeCourse(courseIndex);
	}

	public virtual void MakeRandomBrain(BaseAI_training hunter)
	{
		// In training mode the brain comes straight from netParams and gets training sets, and
		// ready is left unchanged. Otherwise a random brain hash is built and the subject is
		// marked ready at once.
		if (settings.doTraining)
		{
			object trainingParams = RuntimeServices.Invoke(TrainingClass, "netParams", new object[0]);
			if (!(trainingParams is Hashtable))
			{
				trainingParams = RuntimeServices.Coerce(trainingParams, typeof(Hashtable));
			}
			hunter.brain = new NeuralNetwork((Hashtable)trainingParams);
			hunter.trainingSets = Brain.generateTrainingSets(TrainingClass);
			return;
		}
		// Reads the "backPropogation" entry of the Hashtable returned by netParams and unboxes it
		// as a bool.
		bool backPropogation = RuntimeServices.UnboxBoolean(RuntimeServices.GetSlice(RuntimeServices.Invoke(TrainingClass, "netParams", new object[0]), string.Empty, new object[] { "backPropogation" }));
		Hashtable brainParams = new Boo.Lang.Hash();
		brainParams.Add("hash", Brain.randomBrainHash(TrainingClass, 2, 8));
		brainParams.Add("backPropogation", backPropogation);
		hunter.brain = new NeuralNetwork(brainParams);
		hunter.ready = true;
	}

	public virtual void CreateProgressNode(Generation generation, int index)
	{
		GameObject node = (GameObject)Instantiate(Resources.Load("node"));
		node.transform.parent = this.gameObject.transform;
		// Lays nodes out ten per row, two units apart, with rows starting at y = 2. Index 23 gives
		// x = 6 and y = (2 + 1) × 2 = 6, since index / 10 is integer division.
		node.transform.localPosition = new Vector3((index % 10) * 2f, (Mathf.Round(index / 10) + 1f) * 2f, 0f);
		node.renderer.material.color = Color.red;
		generation.progress[index] = node;
	}

	public virtual void CreatePopulation(Generation generation)
	{
		Array population = new Array();
		population[0] = refs.testSubject;
		MakeRandomBrain((BaseAI_training)refs.testSubject.GetComponent(typeof(BaseAI_training)));
		for (int i = 0; i < settings.numOrganisms; i++)
		{
			GameObject subject = (GameObject)Instantiate(refs.testSubject);
			BaseAI_training ai = (BaseAI_training)subject.GetComponent(typeof(BaseAI_training));
			Vector3 basePos = startPos;
			// Each subject's start is the course start shifted into its own lane.
			ai.setStartPos(new Vector3(i * courseOffset + basePos.x, basePos.y, basePos.z));
			ai.doTraining = settings.doTraining;
			if (!settings.doCompetitiveRun)
			{
				// Outside competitive runs, each subject chases its own clone of the course
				// target, moved into the same lane.
				GameObject target = (GameObject)Instantiate(refs.courses[courseIndex].target);
				target.active = true;
				target.renderer.enabled = true;
				basePos = target.transform.position;
				target.transform.position = new Vector3(i * courseOffset + basePos.x, basePos.y, basePos.z);
				ai.setTarget(target);
			}
			MakeRandomBrain(ai);
			population[i] = subject;
		}
		// Converted to a GameObject[] so later steps index subjects directly.
		generation.subjects = (GameObject[])population.ToBuiltin(typeof(GameObject));
	}

	public virtual Array CreateNextPopulation(Array oldPopulation)
	{
		Debug.Log("Creating new population.");
		Array population = new Array();
		// Exactly one subject per generation, chosen uniformly, gets a fresh random brain instead
		// of a crossover.
		int randomIndex = UnityEngine.Random.Range(0, settings.numOrganisms);
		for (int i = 0; i < settings.numOrganisms; i++)
		{
			GameObject subject = (GameObject)Instantiate(refs.testSubject);
			subject.active = true;
			subject.renderer.enabled = true;
			BaseAI_training ai = (BaseAI_training)subject.GetComponent(typeof(BaseAI_training));
			Vector3 basePos = startPos;
			ai.setStartPos(new Vector3(i * courseOffset + basePos.x, basePos.y, basePos.z));
			ai.doTraining = settings.doTraining;
			if (i == randomIndex)
			{
				Debug.Log("hunter " + i + " is random.");
				MakeRandomBrain(ai);
			}
			else
			{
				// Both parents are drawn independently, so the same parent can be chosen twice.
				ai.brain = Brain.Crossover(TrainingClass, RandomParent(oldPopulation), RandomParent(oldPopulation), ai);
			}
			if (settings.doHybridTraining)
			{
				// Hybrid training seeds the child's training sets from the brain of a third
				// independently drawn parent.
				ai.trainingSets = Brain.generateTrainingSetsFromNet(TrainingClass, RandomParent(oldPopulation).brain);
			}
			if (!settings.doCompetitiveRun)
			{
				GameObject target = (GameObject)Instantiate(refs.courses[courseIndex].target);
				target.active = true;
				target.renderer.enabled = true;
				basePos = target.transform.position;
				target.transform.position = new Vector3(i * courseOffset + basePos.x, basePos.y, basePos.z);
				ai.setTarget(target);
			}
			population[i] = subject;
		}
		return population;
	}

	public virtual void ResetCourse()
	{
		InitializeCourse(courseIndex);
		// Loops numOrganisms times, so currentGeneration.subjects must hold at least that many
		// entries.
		for (int i = 0; i < settings.numOrganisms; i++)
		{
			GameObject subject = currentGeneration.subjects[i];
			BaseAI_training ai = (BaseAI_training)subject.GetComponent(typeof(BaseAI_training));
			Vector3 basePos = startPos;
			ai.setStartPos(new Vector3(i * courseOffset + basePos.x, basePos.y, basePos.z));
			if (!settings.doCompetitiveRun)
			{
				GameObject target = ai.target;
				// Targets are placed from the template's position on the current course, not their
				// own, so they move along when the course changes.
				basePos = refs.courses[courseIndex].target.transform.position;
				target.transform.position = new Vector3(i * courseOffset + basePos.x, basePos.y, basePos.z);
			}
		}
	}

	public virtual BaseAI_training RandomParent(Array population)
	{
		// Roulette-wheel selection over the ascending cumulative probabilities. With fitnesses 1
		// and 3, the probabilities are 0.25 and 1.0, so a roll of 0.6 picks the second subject.
		float roll = UnityEngine.Random.Range(0f, 1f);
		foreach (GameObject item in population)
		{
			BaseAI_training ai = (BaseAI_training)item.GetComponent(typeof(BaseAI_training));
			if (roll <= ai.probability)
			{
				return ai;
			}
		}
		// Returns null when no cumulative probability reaches the roll.
		Debug.LogError("Did not find parent. r = " + roll);
		return null;
	}

	public virtual void TrainPopulation(Generation generation)
	{
		trainingTime += Time.deltaTime;
		// Trains only subject nTrained, one step per call. Its progress node must already exist;
		// CreateProgressNode is called for index 0 in EndCurrentRun and for each next index below.
		BaseAI_training ai = (BaseAI_training)generation.subjects[generation.nTrained].GetComponent(typeof(BaseAI_training));
		float iterations = ai.train();
		// The node shades from red toward yellow as the reported iterations approach 1000.
		Color color = new Color(1f, iterations / 1000f, 0f);
		GameObject node = (GameObject)generation.progress[generation.nTrained];
		node.renderer.material.color = color;
		// The subject counts as trained only once iterations exceeds 1000. Until then the next
		// call continues with the same subject.
		if (iterations <= 1000f)
		{
			return;
		}
		node.renderer.material.color = Color.green;
		generation.nTrained++;
		trainingTime = 0f;
		if (generation.nTrained < generation.subjects.Length)
		{
			CreateProgressNode(generation, generation.nTrained);
		}
	}

	public virtual void EndCurrentCourse()
	{
		// Updates the generation's average and maximum fitness without ranking or clamping
		// negatives.
		CalculateFitness(currentGeneration, false);
	}

	public virtual bool GetNextCourse()
	{
		// Returns true when the search wrapped past the last course back to index 0, which callers
		// can read as one full pass through the courses.
		bool wrapped = false;
		int checkedCount = 0;
		bool found = false;
		while (!found)
		{
			courseIndex++;
			checkedCount++;
			if (courseIndex == refs.courses.Length)
			{
				wrapped = true;
				courseIndex = 0;
			}
			if (refs.courses[courseIndex].enabled)
			{
				found = true;
			}
			// Stops after checking more than Length courses. With three disabled courses and a
			// start at 0, it breaks at index 1, so courseIndex is left on a disabled course.
			if (checkedCount > refs.courses.Length)
			{
				Debug.LogError("cannot disable ALL courses.");
				break;
			}
		}
		return wrapped;
	}

	public virtual void EndCurrentRun()
	{
		Debug.Log("-- round " + generations.length + " done --");
		// Subjects are stopped before ranking so their fitness is read from a halted state.
		StopRun();
		foreach (GameObject item in currentGeneration.progress)
		{
			UnityEngine.Object.Destroy(item);
		}
		currentGeneration.progress = new Array();
		Array ranked = CalculateFitness(currentGeneration, true);
		currentGeneration.finished = true;
		Generation finishedGeneration = currentGeneration;
		currentGeneration = newGeneration();
		// The next population is bred before the old subjects are destroyed below, since crossover
		// reads their brains and probabilities.
		currentGeneration.subjects = (GameObject[])CreateNextPopulation(ranked).ToBuiltin(typeof(GameObject));
		CreateProgressNode(currentGeneration, 0);
		if (settings.doHybridTraining)
		{
			TrainPopulation(currentGeneration);
		}
		Array brains = new Array();
		// Only the brains of the finished generation are kept, in brainJars; its subjects and
		// their targets are destroyed.
		for (int i = 0; i < finishedGeneration.subjects.Length; i++)
		{
			GameObject subject = finishedGeneration.subjects[i];
			BaseAI_training ai = (BaseAI_training)subject.GetComponent(typeof(BaseAI_training));
			brains[i] = ai.brain;
			UnityEngine.Object.Destroy(ai.target);
			UnityEngine.Object.Destroy(subject);
		}
		finishedGeneration.brainJars = (NeuralNetwork[])brains.ToBuiltin(typeof(NeuralNetwork));
	}

	public virtual void StartRun()
	{
		GameObject[] subjects = currentGeneration.subjects;
		for (int i = 0; i < subjects.Length; i++)
		{
			((BaseAI_training)subjects[i].GetComponent(typeof(BaseAI_training))).ready = true;
		}
	}

	public virtual void StopRun()
	{
		if (currentGeneration != null)
		{
			GameObject[] subjects = currentGeneration.subjects;
			for (int i = 0; i < subjects.Length; i++)
			{
				((BaseAI_training)subjects[i].GetComponent(typeof(BaseAI_training))).ready = false;
			}
		}
	}

	public virtual void Reset()
	{
		StopRun();
		if (currentGeneration != null)
		{
			foreach (GameObject item in currentGeneration.progress)
			{
				UnityEngine.Object.Destroy(item);
			}
			for (int i = 0; i < currentGeneration.subjects.Length; i++)
			{
				GameObject subject = currentGeneration.subjects[i];
				BaseAI_training ai = (BaseAI_training)subject.GetComponent(typeof(BaseAI_training));
				UnityEngine.Object.Destroy(ai.target);
				UnityEngine.Object.Destroy(subject);
			}
		}
		if (cameras != null)
		{
			((Camera)cameras[camIndex]).gameObject.active = false;
			refs.firstCamera.gameObject.active = true;
			// Starts at 1 so the scene's original level and camera in slot 0 survive; only cloned
			// lanes are destroyed.
			for (int j = 1; j < cameras.length; j++)
			{
				UnityEngine.Object.Destroy((GameObject)levels[j]);
				UnityEngine.Object.Destroy(((Camera)cameras[j]).gameObject);
			}
		}
		currentGeneration = null;
		generations = null;
		courseIndex = 0;
		camIndex = 0;
		trainingTime = 0f;
		levels = null;
		cameras = null;
	}

	public virtual Array CalculateFitness(Generation generation, bool doSort)
	{
		// Works on a clone so sorting never reorders generation.subjects itself.
		object copy = generation.subjects.Clone();
		if (!(copy is Array))
		{
			copy = RuntimeServices.Coerce(copy, typeof(Array));
		}
		Array population = (Array)copy;
		float totalFitness = 0f;
		BaseAI_training ai = null;
		for (int i = 0; i < population.length; i++)
		{
			object element = population[i];
			if (!(element is GameObject))
			{
				element = RuntimeServices.Coerce(element, typeof(GameObject));
			}
			GameObject subject = (GameObject)element;
			ai = (BaseAI_training)subject.GetComponent(typeof(BaseAI_training));
			ai.calculateFitness();
			// Negative fitness is clamped to 0 only when ranking, so selection probabilities are
			// never negative.
			if (doSort && ai.fitness < 0f)
			{
				ai.fitness = 0f;
			}
			// maxFitness is only ever raised here, so across repeated calls it keeps the highest
			// value seen for this generation.
			if (ai.fitness > generation.maxFitness)
			{
				generation.maxFitness = ai.fitness;
			}
			totalFitness += ai.fitness;
		}
		generation.avgFitness = totalFitness / population.length;
		if (doSort)
		{
			GameObject[] sorted = (GameObject[])population.ToBuiltin(typeof(GameObject));
			// Sorts in ascending fitness, so the fittest subject ends up last.
			System.Array.Sort(sorted, (GameObject a, GameObject b) => System.Math.Sign(FitnessDifference(a, b))); // by sign: fitness differences are mostly under 1
			for (int k = 0; k < sorted.Length; k++)
			{
				population[k] = sorted[k];
			}
			float cumulativeProbability = 0f;
			foreach (GameObject subject in population)
			{
				ai = (BaseAI_training)subject.GetComponent(typeof(BaseAI_training));
				// Each probability is the running sum of fitness shares, so the last subject's
				// value reaches about 1.
				ai.probability = cumulativeProbability + (totalFitness > 0f ? ai.fitness / totalFitness : 1f / population.length); // with no fitness at all, each is as likely
				cumulativeProbability = ai.probability;
			}
			return population;
		}
		// Without sorting, only the generation's statistics are updated and no ranking is
		// returned.
		return null;
	}

	public virtual void MoveCameraLeft()
	{
		((Camera)cameras[camIndex]).gameObject.active = false;
		camIndex--;
		if (camIndex < 0)
		{
			// Wraps from the first lane to the last, so camera switching cycles through all lanes.
			camIndex = cameras.length - 1;
		}
		((Camera)cameras[camIndex]).gameObject.active = true;
	}

	public virtual void MoveCameraRight()
	{
		((Camera)cameras[camIndex]).gameObject.active = false;
		camIndex++;
		if (camIndex >= cameras.length)
		{
			camIndex = 0;
		}
		((Camera)cameras[camIndex]).gameObject.active = true;
	}

	public virtual string CurrentAIString()
	{
		GameObject current = currentGeneration.subjects[camIndex];
		BaseAI_training ai = (BaseAI_training)current.GetComponent(typeof(BaseAI_training));
		return Brain.hashToString(ai.brain.toHash());
	}

	internal float FitnessDifference(GameObject a, GameObject b)
	{
		// Positive when a is fitter than b, which gives the ascending sort above.
		return ((BaseAI_training)a.GetComponent(typeof(BaseAI_training))).fitness - ((BaseAI_training)b.GetComponent(typeof(BaseAI_training))).fitness;
	}
}
