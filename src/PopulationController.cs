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
	private int camIndex;
	private Vector3 startPos;
	internal int courseIndex;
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
		generations[generations.length] = result;
		return result;
	}

	public virtual void InitializeRun()
	{
		Course[] array = refs.courses;
		foreach (Course course in array)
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
		Transform transform = refs.firstCamera.gameObject.transform.parent;
		for (int j = 1; j < settings.numOrganisms; j++)
		{
			GameObject gameObject = (GameObject)Instantiate(refs.testLevel);
			gameObject.transform.parent = refs.testLevel.transform.parent;
			gameObject.transform.position = new Vector3((float)j * courseOffset, 0f, 0f);
			levels[j] = gameObject;
			GameObject gameObject2 = (GameObject)Instantiate(refs.firstCamera.gameObject);
			gameObject2.transform.parent = transform;
			Vector3 position = refs.firstCamera.gameObject.transform.position;
			gameObject2.transform.position = new Vector3((float)j * courseOffset + position.x, position.y, position.z);
			gameObject2.active = false;
			cameras[j] = (Camera)gameObject2.GetComponent(typeof(Camera));
		}
	}

	public virtual void InitializeCourse(int courseNum)
	{
		startPos = refs.courses[courseNum].startPosition.transform.position;
	}

	public virtual void InitializeCourse()
	{
		if (!refs.courses[courseIndex].enabled)
		{
			GetNextCourse();
		}
		InitializeCourse(courseIndex);
	}

	public virtual void MakeRandomBrain(BaseAI_training hunter)
	{
		if (settings.doTraining)
		{
			BaseAI_training baseAI_training = hunter;
			object obj = RuntimeServices.Invoke(TrainingClass, "netParams", new object[0]);
			if (!(obj is Hashtable))
			{
				obj = RuntimeServices.Coerce(obj, typeof(Hashtable));
			}
			((BaseAI)baseAI_training).brain = new NeuralNetwork((Hashtable)obj);
			hunter.trainingSets = Brain.generateTrainingSets(TrainingClass);
			return;
		}
		bool value = RuntimeServices.UnboxBoolean(RuntimeServices.GetSlice(RuntimeServices.Invoke(TrainingClass, "netParams", new object[0]), string.Empty, new object[] { "backPropogation" }));
		BaseAI_training baseAI_training2 = hunter;
		Hashtable hashtable = new Boo.Lang.Hash();
		hashtable.Add("hash", Brain.randomBrainHash(TrainingClass, 2, 8));
		hashtable.Add("backPropogation", value);
		((BaseAI)baseAI_training2).brain = new NeuralNetwork(hashtable);
		hunter.ready = true;
	}

	public virtual void CreateProgressNode(Generation generation, int index)
	{
		GameObject gameObject = (GameObject)Instantiate(Resources.Load("node"));
		gameObject.transform.parent = this.gameObject.transform;
		gameObject.transform.localPosition = new Vector3((float)(index % 10) * 2f, (Mathf.Round(index / 10) + 1f) * 2f, 0f);
		gameObject.renderer.material.color = Color.red;
		generation.progress[index] = gameObject;
	}

	public virtual void CreatePopulation(Generation generation)
	{
		Array array = new Array();
		array[0] = refs.testSubject;
		MakeRandomBrain((BaseAI_training)refs.testSubject.GetComponent(typeof(BaseAI_training)));
		for (int i = 0; i < settings.numOrganisms; i++)
		{
			GameObject obj = (GameObject)Instantiate(refs.testSubject);
			BaseAI_training baseAI_training = (BaseAI_training)obj.GetComponent(typeof(BaseAI_training));
			Vector3 outer = startPos;
			baseAI_training.setStartPos(new Vector3((float)i * courseOffset + outer.x, outer.y, outer.z));
			baseAI_training.doTraining = settings.doTraining;
			if (!settings.doCompetitiveRun)
			{
				GameObject gameObject = (GameObject)Instantiate(refs.courses[courseIndex].target);
				gameObject.active = true;
				gameObject.renderer.enabled = true;
				outer = gameObject.transform.position;
				gameObject.transform.position = new Vector3((float)i * courseOffset + outer.x, outer.y, outer.z);
				((BaseAI)baseAI_training).setTarget(gameObject);
			}
			MakeRandomBrain(baseAI_training);
			array[i] = obj;
		}
		generation.subjects = (GameObject[])array.ToBuiltin(typeof(GameObject));
	}

	public virtual Array CreateNextPopulation(Array oldPopulation)
	{
		Debug.Log("Creating new population.");
		Array array = new Array();
		int index = UnityEngine.Random.Range(0, settings.numOrganisms);
		for (int i = 0; i < settings.numOrganisms; i++)
		{
			GameObject gameObject = (GameObject)Instantiate(refs.testSubject);
			gameObject.active = true;
			gameObject.renderer.enabled = true;
			BaseAI_training baseAI_training = (BaseAI_training)gameObject.GetComponent(typeof(BaseAI_training));
			Vector3 outer = startPos;
			baseAI_training.setStartPos(new Vector3((float)i * courseOffset + outer.x, outer.y, outer.z));
			baseAI_training.doTraining = settings.doTraining;
			if (i == index)
			{
				Debug.Log("hunter " + i + " is random.");
				MakeRandomBrain(baseAI_training);
			}
			else
			{
				((BaseAI)baseAI_training).brain = Brain.Crossover(TrainingClass, RandomParent(oldPopulation), RandomParent(oldPopulation), baseAI_training);
			}
			if (settings.doHybridTraining)
			{
				baseAI_training.trainingSets = Brain.generateTrainingSetsFromNet(TrainingClass, RandomParent(oldPopulation).brain);
			}
			if (!settings.doCompetitiveRun)
			{
				GameObject obj = (GameObject)Instantiate(refs.courses[courseIndex].target);
				obj.active = true;
				obj.renderer.enabled = true;
				outer = obj.transform.position;
				obj.transform.position = new Vector3((float)i * courseOffset + outer.x, outer.y, outer.z);
				((BaseAI)baseAI_training).setTarget(obj);
			}
			array[i] = gameObject;
		}
		return array;
	}

	public virtual void ResetCourse()
	{
		InitializeCourse(courseIndex);
		for (int i = 0; i < settings.numOrganisms; i++)
		{
			GameObject gameObject = (GameObject)currentGeneration.subjects[i];
			BaseAI_training baseAI_training = (BaseAI_training)gameObject.GetComponent(typeof(BaseAI_training));
			Vector3 outer = startPos;
			baseAI_training.setStartPos(new Vector3((float)i * courseOffset + outer.x, outer.y, outer.z));
			if (!settings.doCompetitiveRun)
			{
				GameObject gameObject2 = baseAI_training.target;
				outer = refs.courses[courseIndex].target.transform.position;
				gameObject2.transform.position = new Vector3((float)i * courseOffset + outer.x, outer.y, outer.z);
			}
		}
	}

	public virtual BaseAI_training RandomParent(Array population)
	{
		float num = UnityEngine.Random.Range(0f, 1f);
		BaseAI_training result = null;
		foreach (GameObject item in population)
		{
			GameObject gameObject = item;
			BaseAI_training baseAI_training = (BaseAI_training)gameObject.GetComponent(typeof(BaseAI_training));
			if (num <= baseAI_training.probability)
			{
				result = baseAI_training;
				return result;
			}
		}
		Debug.LogError("Did not find parent. r = " + num);
		return null;
	}

	public virtual void TrainPopulation(Generation generation)
	{
		trainingTime += Time.deltaTime;
		BaseAI_training baseAI_training = (BaseAI_training)generation.subjects[generation.nTrained].GetComponent(typeof(BaseAI_training));
		float num = baseAI_training.train();
		Color color = new Color(1f, num / 1000f, 0f);
		GameObject node = (GameObject)generation.progress[generation.nTrained];
		node.renderer.material.color = color;
		if (num <= 1000f)
		{
			return;
		}
		GameObject doneNode = (GameObject)generation.progress[generation.nTrained];
		doneNode.renderer.material.color = Color.green;
		generation.nTrained++;
		trainingTime = 0f;
		if (generation.nTrained < generation.subjects.Length)
		{
			CreateProgressNode(generation, generation.nTrained);
		}
	}

	public virtual void EndCurrentCourse()
	{
		CalculateFitness(currentGeneration, false);
	}

	public virtual bool GetNextCourse()
	{
		bool result = false;
		int num = 0;
		bool flag = false;
		while (!flag)
		{
			courseIndex++;
			num++;
			if (courseIndex == refs.courses.Length)
			{
				result = true;
				courseIndex = 0;
			}
			if (refs.courses[courseIndex].enabled)
			{
				flag = true;
			}
			if (num > refs.courses.Length)
			{
				Debug.LogError("cannot disable ALL courses.");
				break;
			}
		}
		return result;
	}

	public virtual void EndCurrentRun()
	{
		Debug.Log("-- round " + generations.length + " done --");
		StopRun();
		GameObject gameObject;
		foreach (GameObject item in currentGeneration.progress)
		{
			gameObject = item;
			UnityEngine.Object.Destroy(gameObject);
		}
		currentGeneration.progress = new Array();
		Array array = CalculateFitness(currentGeneration, true);
		currentGeneration.finished = true;
		Generation generation = currentGeneration;
		currentGeneration = newGeneration();
		currentGeneration.subjects = (GameObject[])CreateNextPopulation(array).ToBuiltin(typeof(GameObject));
		CreateProgressNode(currentGeneration, 0);
		if (settings.doHybridTraining)
		{
			TrainPopulation(currentGeneration);
		}
		Array array2 = new Array();
		for (int i = 0; i < generation.subjects.Length; i++)
		{
			GameObject obj = generation.subjects[i];
			BaseAI_training ai = (BaseAI_training)obj.GetComponent(typeof(BaseAI_training));
			array2[i] = ai.brain;
			UnityEngine.Object.Destroy(ai.target);
			UnityEngine.Object.Destroy(obj);
		}
		generation.brainJars = (NeuralNetwork[])array2.ToBuiltin(typeof(NeuralNetwork));
	}

	public virtual void StartRun()
	{
		GameObject[] subjects = currentGeneration.subjects;
		for (int num = 0; num < subjects.Length; num++)
		{
			((BaseAI_training)subjects[num].GetComponent(typeof(BaseAI_training))).ready = true;
		}
	}

	public virtual void StopRun()
	{
		if (currentGeneration != null)
		{
			GameObject[] subjects = currentGeneration.subjects;
			for (int num = 0; num < subjects.Length; num++)
			{
				((BaseAI_training)subjects[num].GetComponent(typeof(BaseAI_training))).ready = false;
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
				GameObject gameObject = item;
				UnityEngine.Object.Destroy(gameObject);
			}
			for (int i = 0; i < currentGeneration.subjects.Length; i++)
			{
				GameObject obj = currentGeneration.subjects[i];
				BaseAI_training baseAI_training = (BaseAI_training)obj.GetComponent(typeof(BaseAI_training));
				UnityEngine.Object.Destroy(baseAI_training.target);
				UnityEngine.Object.Destroy(obj);
			}
		}
		if (cameras != null)
		{
			((Camera)cameras[camIndex]).gameObject.active = false;
			refs.firstCamera.gameObject.active = true;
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
		object obj = generation.subjects.Clone();
		if (!(obj is Array))
		{
			obj = RuntimeServices.Coerce(obj, typeof(Array));
		}
		Array array = (Array)obj;
		float num = 0f;
		BaseAI_training baseAI_training = null;
		for (int i = 0; i < array.length; i++)
		{
			object obj2 = array[i];
			if (!(obj2 is GameObject))
			{
				obj2 = RuntimeServices.Coerce(obj2, typeof(GameObject));
			}
			GameObject gameObject = (GameObject)obj2;
			baseAI_training = (BaseAI_training)gameObject.GetComponent(typeof(BaseAI_training));
			baseAI_training.calculateFitness();
			if (doSort && baseAI_training.fitness < 0f)
			{
				baseAI_training.fitness = 0f;
			}
			if (baseAI_training.fitness > generation.maxFitness)
			{
				generation.maxFitness = baseAI_training.fitness;
			}
			num += baseAI_training.fitness;
		}
		generation.avgFitness = num / (float)array.length;
		if (doSort)
		{
			GameObject[] sorted = (GameObject[])array.ToBuiltin(typeof(GameObject));
			System.Array.Sort(sorted, (GameObject a, GameObject b) => System.Math.Sign(cf(a, b))); // by sign: fitness differences are mostly under 1
			for (int k = 0; k < sorted.Length; k++)
			{
				array[k] = sorted[k];
			}
			float num2 = 0f;
			foreach (GameObject item in array)
			{
				GameObject gameObject = item;
				baseAI_training = (BaseAI_training)gameObject.GetComponent(typeof(BaseAI_training));
				baseAI_training.probability = num2 + (num > 0f ? baseAI_training.fitness / num : 1f / (float)array.length); // with no fitness at all, each is as likely
				num2 = baseAI_training.probability;
			}
			return array;
		}
		return null;
	}

	public virtual void MoveCameraLeft()
	{
		((Camera)cameras[camIndex]).gameObject.active = false;
		camIndex--;
		if (camIndex < 0)
		{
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
		BaseAI_training baseAI_training = (BaseAI_training)current.GetComponent(typeof(BaseAI_training));
		return Brain.hashToString(((BaseAI)baseAI_training).brain.toHash());
	}

	internal float cf(GameObject a, GameObject b)
	{
		return ((BaseAI_training)a.GetComponent(typeof(BaseAI_training))).fitness - ((BaseAI_training)b.GetComponent(typeof(BaseAI_training))).fitness;
	}
}
