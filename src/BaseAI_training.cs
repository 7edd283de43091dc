/*
 * Adds self-training to the network controller. While doTraining is on, each frame runs 10
 * training iterations over trainingSets until 5000 have been done. It also supplies the input and
 * output name lists, the network settings and random training pairs, all using the same keys that
 * getBrainInputs fills and the input getters read. Fitness goes through a raw, standardized,
 * adjusted chain and is summed into fitness.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class BaseAI_training : BaseAI{
	
	public float fitness;
	public float probability;
	
	[System.NonSerialized]
	public Hashtable[] trainingSets;
	
	[System.NonSerialized]
	public bool doTraining = true;
	
	private int trainingIteration;
	
	protected Vector3 startPos;
	
	public static UnityScript.Lang.Array inputs(){
		
		// Names must match the keys written by getBrainInputs and randomTrainingSetInputs.
		string[] inputs = {"hasTarget",
							"targetLeft",
							"targetRight",
							"targetNorth",
							"targetSouth",
							"dirToTarget",
							"distToTarget",
							"grounded",
							"wall",
							"ladder",
							"sensor0","sensor1","sensor2"};
							
		return inputs;
	}
	
	public static UnityScript.Lang.Array outputs(){
		
		// Names must match the keys read by getInputVector, the jump and run getters and the
		// sensor code.
		string[] outputs = {"left","right","up","down",
							"run","jump",
							"sensordir0","sensordir1","sensordir2"};
		return outputs;

	}
	
	public static Hashtable netParams(){
		Hashtable p = new Hashtable();			
		
		// Sizes of the four hidden layers, in order.
		p.Add("hidden",new int[]{8,12,12,8}); // nice thick inner layers
		p.Add("backPropogation",true); // random guessing w/o this
		p.Add("learningRate",0.5f);
		p.Add("growthRate",0.5f);
		p.Add("momentum",0.1f); // momentum with high learning rate on 1st world tests - higher momentum: rolls to left
								// 0.2 was good. could adjust back up later
 
		return p;
	}
	
	
	// creates a fresh training set with all possible state combinations
	public static Hashtable randomTrainingSetInputs(){
		Hashtable input = new Hashtable();
		
		input["hasTarget"] = Brain.randomInt();
		input["targetLeft"] = Brain.randomInt();
		input["targetRight"] = Brain.randomInt();
		input["targetNorth"] = Brain.randomInt();
		input["targetSouth"] = Brain.randomInt();
		input["dirToTarget"] = Brain.randomWeight();
		input["distToTarget"] = Brain.randomWeight();
		input["grounded"] = Brain.randomInt();
		input["wall"] = Brain.randomInt();
		input["ladder"] = Brain.randomInt();
		input["sensor0"] = Brain.randomWeight();
		input["sensor1"] = Brain.randomWeight();
		input["sensor2"] = Brain.randomWeight();
				
		return input;
	}
	
	// creates a fresh training set with all possible output combinations
	public static Hashtable randomTrainingSetOutputs(){
		Hashtable output = new Hashtable();
		output["left"] = Brain.randomInt();
		output["right"] = Brain.randomInt();
		output["up"] = Brain.randomInt();
		output["down"] = Brain.randomInt();
		output["run"] = Brain.randomInt();
		output["jump"] = Brain.randomInt();
		output["sensordir0"] = Brain.randomWeight();
		output["sensordir1"] = Brain.randomWeight();
		output["sensordir2"] = Brain.randomWeight();
		
		return output;
	}
	
	/// <summary>
	/// One training pair: an input table under input and a matching output table under output.
	/// </summary>
	public static Hashtable randomTrainingSet(){
		Hashtable trainingSet = new Hashtable();
		trainingSet.Add("input",randomTrainingSetInputs());
		trainingSet.Add("output",randomTrainingSetOutputs());
		
		return trainingSet;
	}
	
	public override void Update(){
				
		if(brain != null && ready && doTraining){			
			// At 10 per frame, training finishes after 500 frames.
			if(trainingIteration < 5000)
				train(10); // 5k times arround 0.1ms
		}
		
		base.Update();
	}
	
	public virtual int train( int iterations )
	{
		if( brain == null ) return 0;
		
		brain.train( trainingSets, iterations, 0, null, 0 );		
	
		// The count is cumulative across calls; Update stops calling once it reaches 5000, but
		// direct calls still train and log.
		trainingIteration += iterations;
		
		if(trainingIteration >= 5000)
			Debug.Log("finished training!");
		
		return trainingIteration;
	}
	
	public virtual int train(){
		return train(75);
	}
	
	public virtual void setStartPos( Vector3 v )
	{
		startPos = v;
		
		transform.position = v;
	}
	
	public virtual float rawFitness()
	{
		return 0;
	}
	public virtual float standardizedFitness()
	{
		return rawFitness();
	}
	public virtual float adjustedFitness()
	{
		// Maps the standardized score into (0, 1]: 0 gives 1 and 3 gives 0.25, so lower
		// standardized scores rate higher.
		return 1/(1+standardizedFitness());
	}
	public virtual void calculateFitness()
	{
		float localFitness = adjustedFitness();
		
		// Accumulates rather than replaces, so each call adds another adjusted score; with raw
		// fitness 0, each call adds 1.
		fitness += localFitness;
	}
}
