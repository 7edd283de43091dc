/*
 * Implements a layered feed-forward network whose Layer objects are chained through their
 * ancestor. The constructor reads tuning options and builds the layers either from hidden-layer
 * sizes or from a serialized hash, the same shape that toHash produces. run fills the input layer
 * and computes each later layer in order. trainItem adds a backward error pass and a weight
 * update, and train repeats this over a data set until it hits an iteration cap or an error
 * threshold.
 */
using Boo.Lang;
using Boo.Lang.Runtime;
using System.Collections;
using UnityScript.Lang;

[System.Serializable]
public class NeuralNetwork
{
	public float learningRate;
	public float growthRate;
	public float momentum;

	public bool backPropogation;

	public Layer[] layers;
	public Layer inputLayer;
	public Layer outputLayer;
	public Layer hiddenLayer;

	public NeuralNetwork (Hashtable options)
	{
		options=options==null?new Hash():options;
		// The option values are unboxed with a direct cast, so each one must be a boxed float; a
		// boxed int or double throws.
		learningRate=options["learningRate"]==null?0.5f:(float)options["learningRate"];
		growthRate=options["growthRate"]==null?0.5f:(float)options["growthRate"];
		momentum=options["momentum"]==null?0.1f:(float)options["momentum"];
		backPropogation=RuntimeServices.ToBool(options["backPropogation"]);
		if(options["hash"]!=null)
		{
			createLayersFromHash((Hashtable)options["hash"]);
		}
		else
		{
		createLayers((System.Array)options["hidden"]);
		}
	}

	public virtual void createLayers(Array hidden,Hashtable hash)
	{

		// With neither sizes nor hash there are three layers: input, hidden and output. For
		// example, hidden sizes [4,3] give four layers, where the middle two get 4 and 3 nodes and
		// the input and output layers start empty.
		int total = 3;
		if(hidden!=null) 
		{
		total = hidden.length+2;
		}
		else if(hash!=null) 
		{
		total=RuntimeServices.UnboxInt32(UnityRuntimeServices.GetProperty(hash["layers"], "length"));
		}
		layers = new Layer[total];


		Layer ancestor=null;
		for(var i=0;i<total;i++)
		{
			int numNodes = 0;
			if(hidden!=null && i>0 && i<=hidden.length) numNodes = (int)hidden[i-1];
			var layerHash = hash==null?null:RuntimeServices.GetSlice(hash["layers"], "", new object[]{i});
			ancestor = new Layer(this,ancestor,numNodes,(Hashtable)layerHash);
			layers[i] = ancestor;
		}
		
		inputLayer = layers[0];
		outputLayer = layers[total-1];
		// The default hidden layer starts with no nodes, so run must grow it to the input count.
		if(hidden==null && hash==null) hiddenLayer = layers[1];
		else hiddenLayer = null;

		if(backPropogation)
		{
			foreach(Layer layer in layers)
			{
				layer.backPropogateNodes();
			}
		}
	}

	public virtual void createLayers(Array hidden)
	{
		createLayers(hidden,null);
	}
	
	public virtual void createLayersFromHash(Hashtable hash)
	{
		createLayers(null,hash);
	}

	public virtual Hashtable run(Hashtable inputs)
	{
		inputLayer.createNodes(inputs);


		// this grows the layers that were unknown before we know what the number of inputs will be so now we know the ammount of nodes in teh
		// ammount of nodes, so we can expand the previous layer into it.
		if(hiddenLayer!=null) hiddenLayer.growLayer((int)inputLayer.getSize());

		inputLayer.setOutputs(inputs);

		for (int i=1;i<layers.Length;i++)
		{
			layers[i].calcOutputs();
		}

		return (outputLayer.getOutputs());
	}

	
	public virtual void adjustWeights()
	{
		for (int i=1;i<layers.Length;i++)
		{
			layers[i].adjustWeights();
		}
	}
	

	public virtual float trainItem(Hashtable inputs, Hashtable targets)
	{
		// Output nodes are created from the target keys before running so the errors can be
		// matched by key.
		outputLayer.createNodes(targets);
		run(inputs);
		
		outputLayer.calcErrors(targets);

		// Errors propagate backward from the second-to-last layer down to the input layer, so each
		// layer sees the errors of the layer after it.
		for (int i=layers.Length-2;i>=0;i--)
		{
			layers[i].calcErrors();
		}

		adjustWeights();

		return outputLayer.getError();
	}

	public virtual Hashtable train(Hashtable[] data,int iterations, float errorThresh, Boo.Lang.ICallable callback, int resolution)
	{

		// A zero argument means use the default.
		iterations=iterations==0? 20000:iterations;
		errorThresh=errorThresh==0? 0.007f:errorThresh;
		resolution=resolution==0? 10:resolution;

		float error = 1;
		float sum = 0;
		int j;
		float err;
		int i=0;
		for(;i<iterations && error>errorThresh;i++)
		{
			sum = 0;
			j = 0;
			for (;j<data.Length;j++)
			{
				err = trainItem((Hashtable)data[j]["input"],(Hashtable)data[j]["output"]);
				sum +=UnityEngine.Mathf.Pow(err,2);
			}
			
			// Root of the summed squared item errors divided by item count, e.g. errors 0.3 and
			// 0.4 give sqrt(0.25)/2 = 0.25.
			error = UnityEngine.Mathf.Sqrt(sum)/data.Length;
			// The callback fires on passes 0, resolution, 2*resolution and so on.
			if(callback!=null && i%resolution == 0)
			{
				callback.Call(new object[]{new Hash { { "error", error }, { "iterations", i } }});
			}
		}

		return new Hash { { "error", error }, { "iterations", i } };
	}

	public virtual Hashtable train(Hashtable[] data)
	{
		return train(data,0,0,null,0);
	}

	public virtual float getError(Hashtable output, Hashtable target)
	{

		float err = 0;
		int total = 0;
		foreach(object key in output.Keys)
		{
			err += UnityEngine.Mathf.Pow(RuntimeServices.UnboxSingle(output[key])-RuntimeServices.UnboxSingle(target[key]), 2);
			total++;
		}

		// Mean squared difference over the output keys; an empty output gives 0f/0, which is NaN.
		return err/total;
	}


	public virtual float test(Hashtable[] data)
	{
		float err = 0;
		for(int j=0;j<data.Length; j++)
		{
			Hashtable result = run((Hashtable)data[j]["input"]);
			err += getError(result,(Hashtable)data[j]["output"]);
		}
		return err/data.Length;
	}

	public virtual Hashtable toHash()
	{
		Hashtable result = new Hash();
		// Stores one hash per layer under "layers", the key whose length and items createLayers
		// reads back.
		result["layers"]=new UnityScript.Lang.Array();
		for(int i=0;i<layers.Length;i++)
		{
			((UnityScript.Lang.Array)result["layers"])[i]=layers[i].toHash();
		}
		return result; 
	}
}
