using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

[System.Serializable] public partial class TrainingController : MonoBehaviour
{
	public int numOrganisms = 10;
	public float runLength = 120.0f;
	public bool doTraining = true;
	public bool doHybridTraining = false;
	public bool doCompetitiveRun = false;
	public GameObject[] populationObjects;
	
	[System.NonSerialized] public float runStarted;
	[System.NonSerialized] public PopulationController[] populations;
	
	GameObject display;
	GameObject currentAlert;
	
	[System.NonSerialized] public bool initialized;
	
	public static TrainingController sharedController(){ //finds the controller
		return (TrainingController)GameObject.Find("Controller").GetComponent(typeof(TrainingController));
	}
	
	public virtual void Awake(){
		Time.timeScale = 2.0f;
		ChoosePopulations();
	}
	
	public virtual void ChoosePopulations(){ //from the saved setting: hunters alone, or hunters and gazelles; Awake and Go call it
		if(doCompetitiveRun){
			if(populationObjects.Length != 2){
				Debug.LogError("Expected two training controllers!");
				return;
			}
			populations = new PopulationController[2];
			for(int i = 0; i < populationObjects.Length; i++) populations[i] = (PopulationController)populationObjects[i].GetComponent(typeof(PopulationController));
		}
		else{
			populations = new PopulationController[1];
			populations[0] = (PopulationController)populationObjects[0].GetComponent(typeof(PopulationController));
		}
		populations[0].TrainingClass = typeof(HunterAI_training);
		if(doCompetitiveRun) populations[1].TrainingClass = typeof(GazelleAI_training);
		if(populationObjects.Length > 1) populationObjects[1].active = doCompetitiveRun;
	}
	
	public virtual void Start () {
		PauseMenu.Show();
	}
	
	public virtual void Update () {
		InputHandler();
	}
	
	public virtual void Go(){
		initialized = true;
		ChoosePopulations();
		foreach(PopulationController controller in populations){
			controller.InitializeRun(); //sets current gen to 0
			controller.InitializeCourse(); //pulls the next course out of the queue, sets aggregate fitness to 0
			controller.CreatePopulation(controller.currentGeneration);
		}
		SetupTargets(); //moves gazelles behind their targets, adjusts the target positions of hunters
		foreach(PopulationController controller in populations){
			if(NeedTraining()) controller.CreateProgressNode(controller.currentGeneration, 0);
			else{ Debug.Log("GO GO GO!!!"); controller.StartRun(); }
		}
		StartCoroutine(SetupRun());
	}
	
	public virtual IEnumerator SetupRun () {
		while(NeedTraining()){ Train(); yield return null; }
		StartCoroutine(RunCourse());
		yield break;
	}
	
	public virtual bool NeedTraining () {
		bool ret = false;
		if(doTraining) for(int i = 0; i < populations.Length; i++) if(populations[i].currentGeneration.nTrained < populations[i].currentGeneration.subjects.Length){
			ret = true;
			break;
		}
		return ret;
	}
	
	public virtual IEnumerator RunCourse(){
		while(true){
			runStarted = Time.time;
			yield return new WaitForSeconds(runLength);
			bool endRun = false;
			foreach(PopulationController controller in populations) endRun = controller.GetNextCourse() || endRun; //if the controllers are outside of their bounds, run of all controllers ends
			foreach(PopulationController controller in populations){
				if(endRun){
					controller.EndCurrentRun();
				}
				else controller.EndCurrentCourse(); //end current course only, so that the next course can be staged around the current generation
			}
			foreach(PopulationController controller in populations) controller.ResetCourse();
			SetupTargets(); //after ResetCourse, which puts every subject back at its start
			if(endRun){ //the display closes once for all populations; the next generation trains and starts as Go's first does
				if(display) ToggleDisplay();
				foreach(PopulationController controller in populations) if(!NeedTraining()) controller.StartRun();
				while(NeedTraining()){ Train(); yield return null; }
			}
		}
	}
	
	public virtual void SetupTargets(){ //competitive run: hunter i and gazelle i target each other, the gazelle starts at the hunter's course target
		if(!doCompetitiveRun) return;
		PopulationController hunters = populations[0];
		GameObject[] gazelles = populations[1].currentGeneration.subjects;
		GameObject courseTarget = hunters.refs.courses[hunters.courseIndex].target;
		for(int i = 0; i < hunters.currentGeneration.subjects.Length && i < gazelles.Length; i++){
			BaseAI_training hunter = (BaseAI_training)hunters.currentGeneration.subjects[i].GetComponent(typeof(BaseAI_training));
			BaseAI_training gazelle = (BaseAI_training)gazelles[i].GetComponent(typeof(BaseAI_training));
			hunter.setTarget(gazelles[i]);
			gazelle.setTarget(hunter.gameObject);
			if(courseTarget){
				Vector3 spot = courseTarget.transform.position;
				gazelle.setStartPos(new Vector3(i * hunters.courseOffset + spot.x, spot.y, spot.z));
			}
		}
	}
	
	public virtual void Train () { //this gets called from SetupRun
		foreach(PopulationController controller in populations) controller.TrainPopulation(controller.currentGeneration);
		if(!NeedTraining()){
			Debug.Log("GO GO GO!!!");
			foreach(PopulationController controller in populations) controller.StartRun();
		}
	}
	
	public virtual void Reset () {
		StopAllCoroutines(); //the old run's course timer ends with it
		foreach(PopulationController controller in populations) controller.Reset();
		if(display) ToggleDisplay();
	}
	
	public virtual string exportSettings () { //exports nnetwork and runner settings as an html string
		// first: generic params
		System.Func<object, object, string> defLine = (param, content) => "<dt>" + param + "</dt><dd>" + content + "</dd>\n";
		string settingsHtml = string.Empty;
		settingsHtml = settingsHtml + defLine("Population Size", numOrganisms);
		settingsHtml = settingsHtml + defLine("Run Length", runLength);
		
		settingsHtml = settingsHtml + defLine("Do Training", doTraining);
		settingsHtml = settingsHtml + defLine("Do Hybrid Training", doHybridTraining);
		settingsHtml = settingsHtml + defLine("Do Competitive Run", doCompetitiveRun);
		settingsHtml = settingsHtml + defLine("Inputs", InvokeStatic(populations[0].TrainingClass, "inputs"));
		settingsHtml = settingsHtml + defLine("Outputs", InvokeStatic(populations[0].TrainingClass, "outputs"));
		
		string hiddenSizes = string.Empty;
		foreach(object layerSize in (IEnumerable)((Hashtable)InvokeStatic(populations[0].TrainingClass, "netParams"))["hidden"]) hiddenSizes = hiddenSizes + layerSize + " ";
		settingsHtml = settingsHtml + defLine("Hidden Layers", hiddenSizes);
		
		//nnet params
		Hashtable nnetParams = InvokeStatic(populations[0].TrainingClass, "netParams") as Hashtable;
		settingsHtml = settingsHtml + defLine("Back Propogation", nnetParams["backPropogation"]);
		if(doTraining || doHybridTraining){
			settingsHtml = settingsHtml + defLine("Learning rate", nnetParams["learningRate"]);
			settingsHtml = settingsHtml + defLine("Momentum", nnetParams["momentum"]);
			settingsHtml = settingsHtml + defLine("Growth rate", nnetParams["growthRate"]);
		}
		
		return "\n\n<dl>" + settingsHtml + "</dl>";
	}
	
	static object InvokeStatic(object trainingClass, string methodName){ //training class members are called by name
		return ((System.Type)trainingClass).GetMethod(methodName, BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy).Invoke(null, null);
	}
	
	public virtual void ToggleDisplay () {
		if(!display) display = (GameObject)Object.Instantiate(Resources.Load("Display"));
		object gensB = null;
		if(doCompetitiveRun) gensB = populations[1].generations;
		Component netDisplay = display.GetComponent("NetDisplay");
		netDisplay.GetType().GetMethod("ToggleDisplay", new System.Type[]{typeof(UnityScript.Lang.Array), typeof(UnityScript.Lang.Array)}).Invoke(netDisplay, new object[]{populations[0].generations, gensB});
	}
	
	public virtual void InputHandler () {
		if(Input.GetKeyDown("[")) populations[0].MoveCameraLeft();
		if(Input.GetKeyDown("]")) populations[0].MoveCameraRight();
		if(Input.GetKeyDown("s") && !currentAlert) currentAlert = BrainOutputWindow.Alert(populations[0].CurrentAIString());
		if(Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown("p")) PauseMenu.Show();
		if(Input.GetKeyDown("d")) ToggleDisplay();
	}
}
