/*
 * Holds one layer of a neural network as a table of Node objects keyed by id, linked to its
 * neighbour layers. Layers are chained by passing the previous layer to each constructor, which
 * also sets that layer's nextLayer. A training pass sets outputs on the first layer, runs
 * calcOutputs layer by layer forward, calls calcErrors with targets on the last layer and without
 * targets on earlier ones going backward, then adjustWeights. toHash and fromHash turn the node
 * table into nested hashtables and back.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class Layer
{
    public NeuralNetwork network;
    public Layer prevLayer;
    public Layer nextLayer;
    public System.Collections.Hashtable nodes;

    /// <summary>
    /// A non-null hash takes precedence over numNodes; a null hash with zero nodes leaves an empty
    /// layer.
    /// </summary>
    public Layer(NeuralNetwork network, Layer prevLayer, int numNodes, System.Collections.Hashtable hash)
    {
        this.network = network;
        this.prevLayer = prevLayer;
        if (this.prevLayer != null)
        {
            // Linking happens before nodes are built, so each new Node can read the previous
            // layer's nodes to create one weight per incoming node.
            this.prevLayer.nextLayer = this;
        }
        nodes = new Hashtable();
        if (hash != null)
        {
            fromHash(hash);
        }
        else if (numNodes != 0)
        {
            for (int i = 0; i < numNodes; i++)
            {
                createNode(i);
            }
        }
    }

    public virtual System.Collections.Hashtable getOutputs()
    {
        // Result is keyed by the same ids as nodes.
        return map(new Callback((object[] args) => ((Node)args[0]).output));
    }

    public virtual void setOutputs(System.Collections.Hashtable outputs)
    {
        map(new Callback((object[] args) =>
        {
            // Ids missing from outputs get 0.
            object value = outputs[args[1]];
            float output = (value != null) ? System.Convert.ToSingle(value) : 0f;
            ((Node)args[0]).output = output;
            return output;
        }));
    }

    public virtual float getError()
    {
        // Sum of squared node errors, rooted and divided by node count; errors 0.3 and 0.4 give
        // sqrt(0.25)/2 = 0.25. On an empty layer this divides 0 by 0 and gives NaN.
        object sum = reduce(new Callback((object[] args) => System.Convert.ToSingle(args[0]) + Mathf.Pow(((Node)args[1]).error, 2)), 0);
        return Mathf.Sqrt(System.Convert.ToSingle(sum)) / System.Convert.ToSingle(getSize());
    }

    public virtual object getSize()
    {
        // Counts nodes by folding; the boxed int starts at 0.
        return reduce(new Callback((object[] args) => (int)args[0] + 1), 0);
    }

    /// <summary>
    /// The callback receives [node, id] for each entry.
    /// </summary>
    public virtual System.Collections.Hashtable map(Boo.Lang.ICallable callback)
    {
        System.Collections.Hashtable result = new Hashtable();
        foreach (object id in nodes.Keys)
        {
            result[id] = callback.Call(new object[] { nodes[id], id });
        }
        return result;
    }

    /// <summary>
    /// The callback receives [accumulator, node] and its return becomes the next accumulator; order
    /// follows Hashtable key order, which is unspecified.
    /// </summary>
    public virtual object reduce(Boo.Lang.ICallable callback, object value)
    {
        foreach (object id in nodes.Keys)
        {
            value = callback.Call(new object[] { value, nodes[id] });
        }
        return value;
    }

    /// <summary>
    /// Target size is inputSize, scaled by growthRate only above 5 inputs; inputSize 10 with
    /// growthRate 1.5 gives 15. Nodes are added with int ids from the current count upward, and the
    /// layer never shrinks.
    /// </summary>
    public virtual void growLayer(int inputSize)
    {
        int size = inputSize;
        if (inputSize > 5)
        {
            size = (int)(size * network.growthRate);
        }
        for (int i = (int)getSize(); i < size; i++)
        {
            createNode(i);
        }
    }

    /// <summary>
    /// Only the keys of ids are used; ids already present are left as they are.
    /// </summary>
    public virtual void createNodes(System.Collections.Hashtable ids)
    {
        foreach (object id in ids.Keys)
        {
            if (nodes[id] == null)
            {
                createNode(id);
            }
        }
    }

    /// <summary>
    /// An existing node with the same id is replaced. Each next-layer node gets a new incoming
    /// weight so it can read this node's output.
    /// </summary>
    public virtual void createNode(object id)
    {
        nodes[id] = new Node(this, id, null);
        if (nextLayer != null)
        {
            Hashtable nextNodes = nextLayer.nodes;
            foreach (object key in nextNodes.Keys)
            {
                ((Node)nextNodes[key]).addIncoming(id);
            }
        }
    }

    /// <summary>
    /// Gives each node feedback weights from the next layer's nodes, once per node.
    /// </summary>
    public virtual void backPropogateNodes()
    {
        foreach (object id in nodes.Keys)
        {
            ((Node)nodes[id]).setBackPropogationWeights();
        }
    }

    public virtual void calcOutputs()
    {
        foreach (object id in nodes.Keys)
        {
            ((Node)nodes[id]).calcOutput();
        }
    }

    public virtual void calcErrors(System.Collections.Hashtable targets)
    {
        foreach (object id in nodes.Keys)
        {
            ((Node)nodes[id]).calcError(targets);
        }
    }

    /// <summary>
    /// Null targets make every node derive its error from the next layer's deltas, so the next
    /// layer's calcErrors must run first.
    /// </summary>
    public virtual void calcErrors()
    {
        calcErrors(null);
    }

    public virtual void adjustWeights()
    {
        foreach (object id in nodes.Keys)
        {
            ((Node)nodes[id]).adjustWeights();
        }
    }

    /// <summary>
    /// Replaces all nodes; the hash must hold a "nodes" table keyed by node id.
    /// </summary>
    public virtual void fromHash(System.Collections.Hashtable hash)
    {
        nodes = new Hashtable();
        Hashtable hashNodes = (Hashtable)hash["nodes"];
        foreach (object id in hashNodes.Keys)
        {
            nodes[id] = new Node(this, id, (System.Collections.Hashtable)hashNodes[id]);
        }
    }

    /// <summary>
    /// Only nodes are stored; links to other layers and the network are not.
    /// </summary>
    public virtual System.Collections.Hashtable toHash()
    {
        System.Collections.Hashtable hash = new Hashtable();
        hash.Add("nodes", new Hashtable());
        Hashtable hashNodes = (Hashtable)hash["nodes"];
        foreach (object id in nodes.Keys)
        {
            hashNodes[id] = ((Node)nodes[id]).toHash();
        }
        return hash;
    }

    /// <summary>
    /// Wraps a delegate so map and reduce can take a Boo.Lang.ICallable.
    /// </summary>
    private class Callback : Boo.Lang.ICallable
    {
        private readonly System.Func<object[], object> body;

        public Callback(System.Func<object[], object> body)
        {
            this.body = body;
        }

        public object Call(object[] args)
        {
            return body(args);
        }
    }
}
