/// <summary>
/// Builds and breeds neural-network brains stored as nested hashtables. A brain is a "layers"
/// array, and each entry holds a "nodes" hash that maps a node id to a node with a "bias" and a
/// "weights" hash keyed by ids of the previous layer. The random builders and copyHash produce this
/// shape, while brainClass is reached only through dynamic calls such as inputs, outputs, netParams
/// and randomTrainingSet. Crossover breeds a child in one of two modes chosen by the parents'
/// doTraining flag: it splices and mutates the parents' training sets onto subject, or it splices
/// and mutates the weight hashes themselves.
/// </summary>
[System.Serializable]
public class Brain : UnityEngine.MonoBehaviour{
	#region GENERATING_RANDOM_TRAINING_SETS
/// <summary>
/// Returns ten sets, each produced by brainClass's randomTrainingSet and cast to Hashtable.
/// </summary>
public static System.Collections.Hashtable[] generateTrainingSets (object brainClass) {
	//create training set
	System.Collections.Hashtable[] trainingSets = new System.Collections.Hashtable[10];
	for (int i = 0; i < 10; i++) {
		trainingSets[i] = (System.Collections.Hashtable)Boo.Lang.Runtime.RuntimeServices.Coerce(UnityScript.Lang.UnityRuntimeServices.Invoke(brainClass, "randomTrainingSet", new object[]{}, typeof(UnityEngine.MonoBehaviour)), typeof(System.Collections.Hashtable));
	}
	return trainingSets;
}
/// <summary>
/// Like generateTrainingSets, but only the inputs are random; each expected output is whatever net
/// currently produces for those inputs, so the ten sets record the existing network's behaviour as
/// targets.
/// </summary>
public static System.Collections.Hashtable[] generateTrainingSetsFromNet (object brainClass, NeuralNetwork net) {
	//create training set
	System.Collections.Hashtable[] trainingSets = new System.Collections.Hashtable[10];
	for (int i = 0; i < 10; i++) {
		System.Collections.Hashtable input = (System.Collections.Hashtable)Boo.Lang.Runtime.RuntimeServices.Coerce(UnityScript.Lang.UnityRuntimeServices.Invoke(brainClass, "randomTrainingSetInputs", new object[]{}, typeof(UnityEngine.MonoBehaviour)), typeof(System.Collections.Hashtable));
		System.Collections.Hashtable output = net.run(input);
		trainingSets[i] = new Boo.Lang.Hash{
			{"input", input},
			{"output", output}
		};
	}
	return trainingSets;
}


/// <summary>
/// Layer 0 holds one node per name from brainClass.inputs, layers 1..hidden each hold nnodes nodes,
/// and the final layer holds one node per name from brainClass.outputs, for hidden+2 layers in all.
/// Each layer is built from the one before it, so its weights are keyed by that layer's ids.
/// Example: hidden 2 and nnodes 8 give layers 0 to 3, with two 8-node layers between the input and
/// output layers.
/// </summary>
public static System.Collections.Hashtable randomBrainHash (object brainClass, int hidden, int nnodes) {
	System.Collections.Hashtable hash = new Boo.Lang.Hash();
	UnityScript.Lang.Array layers = (UnityScript.Lang.Array)new object[0];
	
	//construct input layer
	layers[0] = randomLayer(brainClass, (UnityScript.Lang.Array)Boo.Lang.Runtime.RuntimeServices.Coerce(Boo.Lang.Runtime.RuntimeServices.Invoke(brainClass, "inputs", new object[0]), typeof(UnityScript.Lang.Array)), null);
	
	//construct hidden layers
	int layerIdx;
	UnityScript.Lang.Array idArray = (UnityScript.Lang.Array)new object[0];
	// The ids are the integers 0..nnodes-1, shared by every hidden layer.
	for (layerIdx = 0; layerIdx < nnodes; layerIdx++)
		idArray[layerIdx] = layerIdx;
	// After this loop layerIdx equals hidden+1, which is where the output layer goes; with hidden
	// 0 the loop is skipped and the output layer sits at index 1, wired straight to the inputs.
	for (layerIdx = 1; layerIdx <= hidden; layerIdx++)
		layers[layerIdx] = randomLayer(brainClass, idArray, (System.Collections.Hashtable)layers[layerIdx-1]);
	
	//construct output layer
	layers[layerIdx] = randomLayer(brainClass, (UnityScript.Lang.Array)Boo.Lang.Runtime.RuntimeServices.Coerce(Boo.Lang.Runtime.RuntimeServices.Invoke(brainClass, "outputs", new object[0]), typeof(UnityScript.Lang.Array)), (System.Collections.Hashtable)layers[layerIdx-1]);
	
	hash["layers"] = layers;
	return hash;
}
/// <summary>
/// A null prevLayer leaves every node weightless, which is how the input layer is built; otherwise
/// each node gets one weight per node of prevLayer. The node hash is wrapped under "nodes" to match
/// the layer shape that copyHash and Crossover read.
/// </summary>
public static System.Collections.Hashtable randomLayer (object brainClass, UnityScript.Lang.Array ids, System.Collections.Hashtable prevLayer) {
	System.Collections.Hashtable layer = new Boo.Lang.Hash();
	
	//construct hash of nodes by id
	foreach (object id in ids) {
		layer[id] = randomNode((System.Collections.Hashtable)(prevLayer != null ? prevLayer["nodes"] : null));
	}
	
	//fill wrapper hash
	System.Collections.Hashtable retVal = new Boo.Lang.Hash {
			{"nodes", layer}
		};
	
	return retVal;
}

/// <summary>
/// With a null incoming hash the node stays empty, with neither a bias nor a weights entry.
/// </summary>
public static System.Collections.Hashtable randomNode (System.Collections.Hashtable incoming) {
	System.Collections.Hashtable node = new Boo.Lang.Hash();
	
	if (incoming!= null) {
		node["bias"] = randomWeight();
		node["weights"] = new Boo.Lang.Hash();
		foreach (object fromId in incoming.Keys) {
			((System.Collections.Hashtable)node["weights"])[fromId] = randomWeight();
		}
	}
	
	return node;
}
public static float randomWeight () {
	// This is the float overload of Random.Range, so both -1 and 1 can be returned.
	return UnityEngine.Random.Range(-1f, 1f);
}
public static int randomInt () {
	// The integer Range(0, 2) excludes 2 and yields 0 or 1, so the result is -1 or 1.
	return UnityEngine.Random.Range(0, 2) * 2 - 1;
}
/// <summary>
/// Picks a uniformly random key by walking the key collection to a random position in the
/// hashtable's enumeration order; an empty hash returns null because the loop never runs.
/// </summary>
[Boo.Lang.DuckTypedAttribute()]
public static object randomKey (System.Collections.Hashtable hash) {
	int i = UnityEngine.Random.Range(0, hash.Keys.Count);
	object ret = null;
	int counter = 0;
	foreach (object key in hash.Keys) {
		if (counter == i) {
			ret = key;
			break;
		}
		counter++;
	}
	
	return ret;
}
#endregion
/// <summary>
/// Copies the layers, nodes and weights hashes so the copy can be changed without touching the
/// source; the weight and bias values are placed in the copy as they are, not cloned. Every copied
/// node gets a weights hash even if its source had none, so input nodes come out with an empty
/// weights hash and a null bias.
/// </summary>
public static System.Collections.Hashtable copyHash(System.Collections.Hashtable hash) {
	System.Collections.Hashtable copy = new Boo.Lang.Hash();
	UnityScript.Lang.Array layersCopy = new UnityScript.Lang.Array();
	copy["layers"] = layersCopy;
	for (int i=0; (i) < Boo.Lang.Runtime.RuntimeServices.UnboxInt32(UnityScript.Lang.UnityRuntimeServices.GetProperty(hash["layers"], "length")); i++) {
		object sourceLayer = Boo.Lang.Runtime.RuntimeServices.GetSlice(hash["layers"], string.Empty, new object[]{i});
		System.Collections.Hashtable wrapCopy = new Boo.Lang.Hash {
				{"nodes", new Boo.Lang.Hash()}
			};
		layersCopy[i] = wrapCopy;
		System.Collections.Hashtable layer = (System.Collections.Hashtable)Boo.Lang.Runtime.RuntimeServices.Coerce(Boo.Lang.Runtime.RuntimeServices.GetSlice(sourceLayer, string.Empty, new object[]{"nodes"}), typeof(System.Collections.Hashtable));
		
		System.Collections.Hashtable nodeCopy, node;
		foreach (object id in layer.Keys ) {
			node = (System.Collections.Hashtable)layer[id];
			nodeCopy = new Boo.Lang.Hash
				{
					{"weights", new Boo.Lang.Hash()}
				};
			((System.Collections.Hashtable)wrapCopy["nodes"])[id] = nodeCopy;
			if (node["weights"] != null) //input nodes from randomNode have none
			foreach (object key in ((System.Collections.Hashtable)node["weights"]).Keys ) {
				((System.Collections.Hashtable)nodeCopy["weights"])[key] = ((System.Collections.Hashtable)node["weights"])[key];
			}
			nodeCopy["bias"] = node["bias"];
		}
	}
	return copy;
}

#region DEBUG
/// <summary>
/// Produces JSON-like text and recurses into nested arrays and hashes; keys are quoted but string
/// values are not.
/// </summary>
public static string hashToString(System.Collections.Hashtable hash) {
	string str = "{";
	object valObj; 
	foreach (object id in hash.Keys) {
		valObj =  hash[id];
		if (valObj is UnityScript.Lang.Array) {
			valObj = arrayToString((UnityScript.Lang.Array)valObj);
		}
		else if (valObj is System.Collections.Hashtable) {
			valObj = hashToString((System.Collections.Hashtable)valObj);
		}
		else if (!Boo.Lang.Runtime.RuntimeServices.ToBool(valObj)) {
			valObj = "null";
		}
		else UnityEngine.Debug.Log("value is " + UnityScript.Lang.UnityRuntimeServices.GetTypeOf(valObj));
		str += "\""+id+"\":" + valObj + ",";
	}
	// Trims the trailing comma left by the loop, so an empty hash gives "{}".
	if (str.EndsWith(","))
		str = str.Substring(0, str.Length-1);
	str += "}";
	return str;
}
/// <summary>
/// Array counterpart of hashToString without the null substitution, so a null item prints as empty
/// text.
/// </summary>
public static string arrayToString(UnityScript.Lang.Array array) {
	string str = "[";
	foreach (object item in array ) {
		object valObj = item;
		if (valObj is UnityScript.Lang.Array) {
			valObj = arrayToString((UnityScript.Lang.Array)valObj);
		}
		else if (valObj is System.Collections.Hashtable) {
			valObj = hashToString((System.Collections.Hashtable)valObj);
		}
		str += ""+valObj + ",";
	}
	if (str.EndsWith(","))
		str = str.Substring(0, str.Length -1);
	str += "]";
	return str;
}
#endregion

#region TRAINING_HELPERS
//randomly mutate 1 input or output of a training set
public static System.Collections.Hashtable mutate (object brainClass, System.Collections.Hashtable trainingSet) {
	// Draws a whole fresh random set and copies just one named value from it, so the new value
	// comes from the same generator as new sets. The passed set is changed in place and also
	// returned.
	System.Collections.Hashtable replacementSet = (System.Collections.Hashtable)Boo.Lang.Runtime.RuntimeServices.Coerce(UnityScript.Lang.UnityRuntimeServices.Invoke(brainClass, "randomTrainingSet", new object[]{}, typeof(UnityEngine.MonoBehaviour)), typeof(System.Collections.Hashtable));
	UnityScript.Lang.Array names = null;
	string name = null;
	
	// Even odds of changing one input or one output; the name is picked uniformly from
	// brainClass.inputs or brainClass.outputs.
	if (UnityEngine.Random.Range(0f, 1f) < 0.5f) {
		names = (UnityScript.Lang.Array)Boo.Lang.Runtime.RuntimeServices.Coerce(UnityScript.Lang.UnityRuntimeServices.Invoke(brainClass, "inputs", new object[]{}, typeof(UnityEngine.MonoBehaviour)), typeof(UnityScript.Lang.Array));
		name = (string)Boo.Lang.Runtime.RuntimeServices.Coerce(names[UnityEngine.Random.Range(0, names.Count)], typeof(string));
		
		((System.Collections.Hashtable)trainingSet["input"])[name] = ((System.Collections.Hashtable)(replacementSet["input"]))[name];
	}
	else {
		names = (UnityScript.Lang.Array)Boo.Lang.Runtime.RuntimeServices.Coerce(UnityScript.Lang.UnityRuntimeServices.Invoke(brainClass, "outputs", new object[]{}, typeof(UnityEngine.MonoBehaviour)), typeof(UnityScript.Lang.Array));
		name = (string)Boo.Lang.Runtime.RuntimeServices.Coerce(names[UnityEngine.Random.Range(0, names.Count)], typeof(string));
		
		((System.Collections.Hashtable)trainingSet["output"])[name] = ((System.Collections.Hashtable)(replacementSet["output"]))[name];
	}
	return trainingSet;
}

/// <summary>
/// Reads the fixed keys hasTarget, dirToTarget, distToTarget and grounded from the inputs and left,
/// right, run and jump from the outputs; a missing key prints as empty.
/// </summary>
public static void printTrainingSet (System.Collections.Hashtable hash) {
	System.Collections.Hashtable input = (System.Collections.Hashtable)hash["input"];
	System.Collections.Hashtable output = (System.Collections.Hashtable)hash["output"];
	
	UnityEngine.Debug.Log("hasTarget:" + input["hasTarget"] 
		+ ", dirToTarget:" + input["dirToTarget"] 
		+ ", distToTarget:" + input["distToTarget"] 
		+ ", grounded:" + input["grounded"]
		+ "\nleft:" + output["left"] 
		+ ", right:" + output["right"] 
		+ ", run:" + output["run"] 
		+ ", jump:" + output["jump"]);
}

//generate a new offspring given 2 parents
public static NeuralNetwork Crossover (object brainClass, object parent1, object parent2, object subject = null) {
	NeuralNetwork child = null;

	int idx;
	int total;
	int split;
	
	// The mode comes from doTraining on the first non-null of parent1, parent2 and subject, so a
	// missing parent does not stop the mode check.
	if (Boo.Lang.Runtime.RuntimeServices.ToBool(UnityScript.Lang.UnityRuntimeServices.GetProperty(parent1 ?? parent2 ?? subject, "doTraining"))) { //a missing parent is checked below
		// In training mode the child is always a new network built from brainClass's netParams;
		// only the training sets written to subject are inherited.
		child = new NeuralNetwork((System.Collections.Hashtable)Boo.Lang.Runtime.RuntimeServices.Coerce(Boo.Lang.Runtime.RuntimeServices.Invoke(brainClass, "netParams", new object[0]), typeof(System.Collections.Hashtable)));
		// With a parent missing, subject gets ten fresh random sets in place of inherited ones.
		if (!Boo.Lang.Runtime.RuntimeServices.ToBool(parent1) || !Boo.Lang.Runtime.RuntimeServices.ToBool(parent2)) {
			UnityEngine.Debug.Log("ERROR! Missing 1 or more parent!");
			Boo.Lang.Runtime.RuntimeServices.SetProperty(subject, "trainingSets", generateTrainingSets(brainClass));
			return child;
		}
		//select first training set section from parent1 and append remaining from parent2
		total = Boo.Lang.Runtime.RuntimeServices.UnboxInt32(UnityScript.Lang.UnityRuntimeServices.GetProperty(UnityScript.Lang.UnityRuntimeServices.GetProperty(parent1, "trainingSets"), "length"));
		// split lies in 0..total-1, so when total is positive parent1 contributes fewer than total
		// sets and parent2 at least one.
		split = UnityEngine.Random.Range(0, total);
		// Takes parent1's first split sets followed by parent2's first total-split sets, which
		// keeps the child's count at total. Example: total 10 and split 3 give parent1's sets 0-2
		// followed by parent2's sets 0-6.
		UnityScript.Lang.Array trainingSetsChild = new UnityScript.Lang.Array(new object[]{
			UnityScript.Lang.UnityRuntimeServices.GetProperty(parent1, "trainingSets")
		}).slice(0, split).concat(new UnityScript.Lang.Array(new object[]{
			UnityScript.Lang.UnityRuntimeServices.GetProperty(parent2, "trainingSets")
		}).slice(0, (total - split)));
		
		//randomly mutate 1 of the training sets 20% of the time
		if (UnityEngine.Random.Range(0f, 1f) < 0.2f) {
			UnityEngine.Debug.Log("mutation!");
			// idx picks one set of the child; a draw under 0.33 replaces it with a new random set,
			// and otherwise mutate changes one value in it.
			idx = UnityEngine.Random.Range(0, trainingSetsChild.length);
			//33% new set, 67% edited set
			if (UnityEngine.Random.Range(0f, 1f) < 0.33f)
				trainingSetsChild[idx] = Boo.Lang.Runtime.RuntimeServices.Invoke(brainClass, "randomTrainingSet", new object[0]);
			else
				trainingSetsChild[idx] = mutate(brainClass, (System.Collections.Hashtable)Boo.Lang.Runtime.RuntimeServices.Coerce(trainingSetsChild[idx], typeof(System.Collections.Hashtable)));
		}
		// ToBuiltin turns the list into a Hashtable array, the same type generateTrainingSets
		// assigns on the missing-parent path.
		Boo.Lang.Runtime.RuntimeServices.SetProperty(subject, "trainingSets", trainingSetsChild.ToBuiltin(typeof(System.Collections.Hashtable)));
		return child;

	}//if doTraining
	else {
		//check for null parents
		if (!Boo.Lang.Runtime.RuntimeServices.ToBool(parent1) || !Boo.Lang.Runtime.RuntimeServices.ToBool(parent2)) {
			UnityEngine.Debug.Log("ERROR! Missing 1 or more parent!");
			child = new NeuralNetwork(new Boo.Lang.Hash {
				{"hash", randomBrainHash(brainClass, 2, 8)}
			});
			return child;
		}
		//do neuroEvolution directly on hash
		System.Collections.Hashtable parent1Hash = (System.Collections.Hashtable)Boo.Lang.Runtime.RuntimeServices.Coerce(UnityScript.Lang.UnityRuntimeServices.Invoke(UnityScript.Lang.UnityRuntimeServices.GetProperty(parent1, "brain"), "toHash", new object[]{}, typeof(UnityEngine.MonoBehaviour)), typeof(System.Collections.Hashtable));
		System.Collections.Hashtable parent2Hash = (System.Collections.Hashtable)Boo.Lang.Runtime.RuntimeServices.Coerce(UnityScript.Lang.UnityRuntimeServices.Invoke(UnityScript.Lang.UnityRuntimeServices.GetProperty(parent2, "brain"), "toHash", new object[]{}, typeof(UnityEngine.MonoBehaviour)), typeof(System.Collections.Hashtable));
		
		//number of layers (from first parent)
		UnityScript.Lang.Array layersChild;
		System.Collections.Hashtable childHash, nodesChild = null;
		// The layer count comes from parent1, and parent2's nodes are later looked up by parent1's
		// layer index and node ids.
		total = Boo.Lang.Runtime.RuntimeServices.UnboxInt32(UnityScript.Lang.UnityRuntimeServices.GetProperty(((System.Collections.Hashtable)parent1Hash)["layers"], "length"));
		
		//duplicate entire hash except random node from node layer
		childHash = copyHash(parent1Hash);
		layersChild = (UnityScript.Lang.Array)childHash["layers"];
		
		//random layer to take node
		split = UnityEngine.Random.Range(0, total);
		nodesChild = (System.Collections.Hashtable)((System.Collections.Hashtable)(layersChild[split]))["nodes"];
		//random node from which on nodes are taken from parent2
		idx = UnityEngine.Random.Range(0, nodesChild.Keys.Count);
		int count = 0;
		foreach (object id in nodesChild.Keys ) {
			if (count >= idx) {
				object mateNode = Boo.Lang.Runtime.RuntimeServices.GetSlice(Boo.Lang.Runtime.RuntimeServices.GetSlice(Boo.Lang.Runtime.RuntimeServices.GetSlice(parent2Hash["layers"], string.Empty, new object[]{split}), string.Empty, new object[]{"nodes"}), string.Empty, new object[]{id});
				((System.Collections.Hashtable)nodesChild[id])["weights"] = new Boo.Lang.Hash((System.Collections.IDictionary)Boo.Lang.Runtime.RuntimeServices.GetSlice(mateNode, string.Empty, new object[]{"weights"})); //a copy: parent2's network keeps its own
				((System.Collections.Hashtable)nodesChild[id])["bias"] = Boo.Lang.Runtime.RuntimeServices.GetSlice(mateNode, string.Empty, new object[]{"bias"});
			}
			count++;
		}
		
		//mutate 20% of the time
		if (UnityEngine.Random.Range(0f, 1f) < 0.2f) {
			UnityEngine.Debug.Log("mutation!");
			//randomly change random weight of random node of random layer
			//random layer
			idx = UnityEngine.Random.Range(0, layersChild.length);
			nodesChild = (System.Collections.Hashtable)((System.Collections.Hashtable)layersChild[idx])["nodes"];
			
				//random node
				System.Collections.Hashtable node = (System.Collections.Hashtable)nodesChild[randomKey(nodesChild)];
				
				//tweak weights 33% of the time
				if (UnityEngine.Random.Range(0f, 1f) < 0.33f) {
					// This branch shifts every weight of every node in the chosen layer, not only
					// the picked node, by a uniform amount in -0.25..0.25.
					foreach (object key in nodesChild.Keys) {
						System.Collections.Hashtable weights = (System.Collections.Hashtable)((System.Collections.Hashtable)nodesChild[key])["weights"];
						// Nodes without a weights hash are skipped. The keys are copied to an
						// ArrayList first because assigning into a Hashtable while enumerating its
						// own Keys throws InvalidOperationException.
						if (Boo.Lang.Runtime.RuntimeServices.ToBool(weights))
							foreach (object fromId in new System.Collections.ArrayList(weights.Keys))
								weights[fromId] = System.Convert.ToSingle(weights[fromId]) + UnityEngine.Random.Range(-.25f,.25f);
					}
				}
				else {
					// At least one weight is required, because randomKey returns null on an empty
					// hash and a Hashtable cannot store a null key.
					if (Boo.Lang.Runtime.RuntimeServices.ToBool(node["weights"]) && ((System.Collections.Hashtable)node["weights"]).Count > 0)
						((System.Collections.Hashtable)node["weights"])[randomKey((System.Collections.Hashtable)node["weights"])] = randomWeight();
				}
		}
		// The child network is built from the finished hash under the "hash" key, the same form
		// the random fallback uses.
		child = new NeuralNetwork(new Boo.Lang.Hash {
			{"hash", childHash}
		});
		return child;
	}//else doTraining
}
#endregion

public virtual void Main (){
}
}//Brain
