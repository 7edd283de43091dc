/*
 * Represents one sigmoid unit holding incoming weights keyed by previous-layer node id, a bias,
 * optional feedback weights from next-layer nodes, and the error and delta of the last backward
 * pass. calcOutput reads outputs of neighbour nodes through its layer's links, calcError needs
 * either targets or the next layer's fresh deltas, and adjustWeights applies those deltas with
 * momentum. Weights are random in [-0.4, 0.4] unless restored from a hash.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class Node
{
    public object id;
    public Layer layer;
    public float output;
    public System.Collections.Hashtable weights;
    public System.Collections.Hashtable backWeights;
    public float bias;
    public System.Collections.Hashtable change;
    public float error;
    public float delta;

    public Node(Layer layer, object id, System.Collections.Hashtable hash)
    {
        this.layer = layer;
        this.id = id;
        output = 0;
        // A node without a previous layer and without a hash keeps weights and change null and
        // bias 0.
        if (hash != null)
        {
            fromHash(hash);
        }
        else if (this.layer.prevLayer != null)
        {
            weights = new Hashtable();
            change = new Hashtable();
            foreach (object prevId in getIncoming().Keys)
            {
                addIncoming(prevId);
            }
            // Bias is random like the weights.
            bias = randomWeight();
        }
    }

    public virtual System.Collections.Hashtable getIncoming()
    {
        return (layer.prevLayer == null) ? null : layer.prevLayer.nodes;
    }

    public virtual System.Collections.Hashtable getOutgoing()
    {
        return (layer.nextLayer == null) ? null : layer.nextLayer.nodes;
    }

    public virtual void setBackPropogationWeights()
    {
        // Created once only; a later call keeps the existing feedback weights even if the next
        // layer has grown.
        if ((layer.nextLayer != null) && (backWeights == null))
        {
            backWeights = new Hashtable();
            foreach (object nextId in getOutgoing().Keys)
            {
                backWeights[nextId] = randomWeight();
            }
        }
    }

    public virtual float randomWeight()
    {
        // Random.value lies in [0, 1], so the result spans [-0.4, 0.4]; 0.25 gives -0.2.
        return Random.value * 0.8f - 0.4f;
    }

    /// <summary>
    /// For example, 0 maps to 0.5.
    /// </summary>
    public virtual float sigmoid(float x)
    {
        return 1 / (1 + Mathf.Exp(-x));
    }

    /// <summary>
    /// Takes the sigmoid's output, not its input: 0.8 gives 0.16.
    /// </summary>
    public virtual float dsigmoid(float sigmoidOutput)
    {
        return sigmoidOutput * (1 - sigmoidOutput);
    }

    public virtual void addIncoming(object id)
    {
        weights[id] = randomWeight();
        // Change holds the previous update for momentum, so a new link starts at 0.
        change[id] = 0;
    }

    public virtual void calcOutput()
    {
        float sum = bias;
        System.Collections.Hashtable incoming = getIncoming();
        // Needs weights to be set, and previous-layer outputs should already be computed for this
        // pass.
        foreach (object prevId in weights.Keys)
        {
            sum = sum + System.Convert.ToSingle(weights[prevId]) * ((Node)incoming[prevId]).output;
        }
        if (backWeights != null)
        {
            System.Collections.Hashtable outgoing = getOutgoing();
            foreach (object nextId in backWeights.Keys)
            {
                // Feedback uses next-layer outputs from their last calcOutput, since that layer
                // runs after this one.
                sum = sum + System.Convert.ToSingle(backWeights[nextId]) * ((Node)outgoing[nextId]).output;
            }
        }
        output = sigmoid(sum);
    }

    public virtual void calcError(System.Collections.Hashtable targets)
    {
        if (targets != null)
        {
            // A missing target counts as 0.
            float target = (targets[id] != null) ? System.Convert.ToSingle(targets[id]) : 0;
            error = target - output;
        }
        else
        {
            error = 0;
            System.Collections.Hashtable outgoing = getOutgoing();
            foreach (object nextId in outgoing.Keys)
            {
                // Sums each next node's delta times that node's weight from this node.
                error = error + ((Node)outgoing[nextId]).delta * System.Convert.ToSingle(((Node)outgoing[nextId]).weights[id]);
            }
        }
        // Target 1 with output 0.8 gives error 0.2 and delta 0.2 × 0.16 = 0.032.
        delta = error * dsigmoid(output);
    }

    public virtual void adjustWeights()
    {
        float lRate = layer.network.learningRate;
        float mom = layer.network.momentum;
        System.Collections.Hashtable incoming = getIncoming();
        foreach (object prevId in incoming.Keys)
        {
            // Step is learning rate times delta times input, plus momentum times the last step;
            // learning rate 0.5, delta 0.032, input 1 and no prior step give 0.016.
            float adjustedAmount = lRate * delta * ((Node)incoming[prevId]).output + mom * System.Convert.ToSingle(change[prevId]);
            change[prevId] = adjustedAmount;
            weights[prevId] = System.Convert.ToSingle(weights[prevId]) + adjustedAmount;
        }
        // Bias moves by learning rate times delta, without momentum.
        bias = bias + lRate * delta;
    }

    public virtual void fromHash(System.Collections.Hashtable hash)
    {
        // The stored table is used by reference, so later training changes it too.
        weights = (hash["weights"] != null) ? (System.Collections.Hashtable)hash["weights"] : new Hashtable();
        // Momentum history is not saved, so it restarts at 0 after loading.
        change = new Hashtable();
        foreach (object prevId in weights.Keys)
        {
            change[prevId] = 0;
        }
        // A missing bias keeps the default 0.
        if (hash["bias"] != null)
        {
            bias = System.Convert.ToSingle(hash["bias"]);
        }
        if (hash["backWeights"] != null)
        {
            backWeights = (System.Collections.Hashtable)hash["backWeights"];
        }
    }

    /// <summary>
    /// Stores references to weights and backWeights, not copies; backWeights may be null, and
    /// output, error and momentum are not saved.
    /// </summary>
    public virtual System.Collections.Hashtable toHash()
    {
        System.Collections.Hashtable hash = new Hashtable();
        hash.Add("weights", weights);
        hash.Add("bias", bias);
        hash.Add("backWeights", backWeights);
        return hash;
    }
}
