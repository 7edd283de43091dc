/*
 * Shows how a population of networks is evolving, using node markers in the scene and a fitness
 * graph on screen. The first ToggleDisplay call takes the primary and optional secondary
 * generations and treats the last primary generation as current. It scans the finished generations
 * for the fitness range and spawns one marker per input and output node of each subject in the
 * current generation. Update then recolours those markers every frame, and OnGUI draws the graph
 * and fitness labels. A second ToggleDisplay call destroys everything it created, including this
 * component's GameObject.
 */
using UnityEngine;
using System.Collections;
using Boo.Lang;
using UnityScript.Lang;

[System.Serializable]
public class NetDisplay : MonoBehaviour
{
	public GameObject displays;
	public Generation[] generations;
	private Texture2D graphTex;

	private float maxFitness;
	private float minFitness=Mathf.Infinity;

	public Generation currentGeneration;
	public Generation[] secondaryGenerations;

	/// <summary>
	/// Only recolours markers built by ToggleDisplay; it looks each one up by subject index and
	/// node key in the current generation's displays table.
	/// </summary>
	public virtual void Update ()
	{
		for (int i=0;i<currentGeneration.subjects.Length;i++)
		{
			GameObject subject = currentGeneration.subjects[i];
			NeuralNetwork network = ((BaseAI_training)subject.GetComponent(typeof(BaseAI_training))).brain;
			float xOffset=0;
			Node node;
			GameObject display;
			float red;
			float greenBlue;
			foreach (object key in network.inputLayer.nodes.Keys)
			{
				node=(Node)network.inputLayer.nodes[key];
				display = (GameObject)((Hashtable)((Hashtable)currentGeneration.displays[i])["in"])[key];
				// A negative output shows as pure red of its magnitude, while a non-negative one
				// shows as grey, e.g. -0.5 gives (0.5,0,0) and 0.7 gives (0.7,0.7,0.7).
				red = node.output<0?-node.output:node.output;
				greenBlue = node.output<0?0:node.output;
				display.renderer.material.color = new Color(red,greenBlue,greenBlue, 1);
				xOffset+=5;
			}
			xOffset=0;
			foreach (object key1 in network.outputLayer.nodes.Keys)
			{
				node = (Node)network.outputLayer.nodes[key1];
				display = (GameObject)((Hashtable)((Hashtable)currentGeneration.displays[i])["out"])[key1];
				red = node.output<0?-node.output:node.output;
				greenBlue = node.output<0?0:node.output;
				display.renderer.material.color = new Color(red,greenBlue,greenBlue, 1);
				xOffset+=5;
			}
		}
	}

	public virtual void ToggleDisplay(Array gens, Array secondary)
	{
		// An unset displays root marks the first call of a pair, so this branch builds the view
		// and the else branch tears it down.
		if(!displays)
		{
			generations=(Generation[])gens.ToBuiltin(typeof(Generation));
			if(secondary!=null) secondaryGenerations=(Generation[])secondary.ToBuiltin(typeof(Generation));
			currentGeneration = generations[generations.Length-1];

			// Only finished generations count; maxFitness is the highest peak fitness and
			// minFitness is the lowest average fitness, not the lowest individual score.
			foreach(Generation g in generations)
			{
				if(g.finished)
				{
				if(g.maxFitness>maxFitness) maxFitness=g.maxFitness;
				if(g.avgFitness<minFitness) minFitness=g.avgFitness;
				}
			}
			if(secondaryGenerations.Length!=0)
			{
				foreach(Generation s in secondaryGenerations)
				{
					if(s.finished)
					{
					if(s.maxFitness>maxFitness) maxFitness=s.maxFitness;
					if(s.avgFitness<minFitness) minFitness=s.avgFitness;
					}
				}
			}

			displays = new GameObject();
			displays.name="displays";

			currentGeneration.displays=new Array();
			for (int i=0;i<currentGeneration.subjects.Length;i++)
			{
				GameObject subject = currentGeneration.subjects[i];
				NeuralNetwork network = ((BaseAI_training)subject.GetComponent(typeof(BaseAI_training))).brain;
				float xOffset=0;
				// Builds one marker for a node and parents it under the displays root. It offsets
				// x and y from the subject's world position but takes z straight from p, so input
				// rows sit at z 10 and output rows at z 5, spaced 5 units apart along x.
				System.Func<GameObject, Node, Vector3, GameObject> makeNodeDisplay = (par, node, p) => {
				GameObject obj = (GameObject)Instantiate (Resources.Load("node"));
				obj.transform.parent =  displays.transform;
				obj.transform.localPosition = new Vector3(par.transform.position.x+p.x,par.transform.position.y+p.y,p.z);
				float red = node.output<0?-node.output:node.output;
				float greenBlue = node.output<0?0:node.output;
				obj.renderer.material.color = new Color(red,greenBlue,greenBlue, 1);
				return obj;
				};
				Hashtable ins=new Hash();
				Hashtable outs=new Hash();
				foreach (object key in network.inputLayer.nodes.Keys)
				{
					ins[key] = makeNodeDisplay(subject,(Node)network.inputLayer.nodes[key], new Vector3(xOffset,0, 10));
					xOffset+=5;
				}
				xOffset=0;
				foreach (object key1 in network.outputLayer.nodes.Keys)
				{
					outs[key1] = makeNodeDisplay(subject,(Node)network.outputLayer.nodes[key1], new Vector3(xOffset,0, 5));
					xOffset+=5;
				}
				// Each entry maps "in" and "out" to tables of node key to marker, which is the
				// shape Update and the teardown branch read.
				currentGeneration.displays[i] = new Hash { { "in", ins }, { "out", outs } };
			}
		}
		else
		{
			foreach(Hashtable display in currentGeneration.displays)
			{
				foreach(object i in ((Hashtable)display["in"]).Keys)
				{
					Destroy((UnityEngine.Object)((Hashtable)display["in"])[i]);
				}
				foreach(object i in ((Hashtable)display["out"]).Keys)
				{
					Destroy((UnityEngine.Object)((Hashtable)display["out"])[i]);
				}
			}
			// Clearing the table makes the graph code in OnGUI skip plotting if it runs again.
			currentGeneration.displays=null;
			Destroy(graphTex);
			graphTex=null;
			Destroy(displays);
			enabled=false; // no Update on the cleared displays before the end-of-frame destroy
			Destroy(gameObject);
		}
	}

	public virtual void ToggleDisplay(Array gens)
	{
		ToggleDisplay(gens,null);
	}

	public virtual void OnGUI()
	{
		// Size multiplier for both GUI boxes; 1 draws the 200x100 graph at native size.
		var w = 1;
	  // The texture is built and plotted only once, on the first OnGUI after creation or teardown,
	  // so later generations do not redraw it.
	  if(!graphTex)
	  {
		graphTex = new Texture2D(200,100);

		for(int i=0;i<graphTex.height;i++)
		{
			for(int j=0;j<graphTex.width;j++)
			{
				graphTex.SetPixel(j,i,Color.white);
			}
		}


		if(currentGeneration.displays!=null)
		{
			// These guards keep yscale and xscale from dividing by zero.
			if(maxFitness>0 && generations.Length>=2)
			{
				// Scales the peak fitness to the top row and spreads the generations across the
				// full width, e.g. maxFitness 50 gives yscale 2, and five generations give xscale
				// 50 with the last one at x 200.
				float yscale = (graphTex.height/ maxFitness);
				float xscale = ((float)graphTex.width/ (generations.Length-1));
				Generation g=null;

				TextureDraw.color=Color.red;
				TextureDraw.position=new Vector2(0, (generations[0].maxFitness) * yscale);
				for (int i=0; i<generations.Length; i++)
				{
					g = generations[i];
					// Unfinished generations get no LineTo call, so the pen stays at the last
					// finished point.
					if(g.finished) TextureDraw.LineTo(graphTex, new Vector2(i * xscale, (g.maxFitness) * yscale));
				}

				TextureDraw.color=Color.magenta;
				TextureDraw.position=new Vector2(0, (generations[0].avgFitness) * yscale);
				for (int i=0; i<generations.Length; i++)
				{
					g = generations[i];
					if(g.finished) TextureDraw.LineTo(graphTex, new Vector2(i * xscale, (g.avgFitness) * yscale));
				}


				// Secondary curves reuse the primary xscale, so they line up by generation index
				// with the primary curves.
				if(secondaryGenerations.Length!=0)
				{
					TextureDraw.color=Color.blue;
					TextureDraw.position=new Vector2(0, (secondaryGenerations[0].maxFitness) * yscale);
					for (int i=0; i<secondaryGenerations.Length; i++)
					{
						g = secondaryGenerations[i];
						if(g.finished) TextureDraw.LineTo(graphTex,new Vector2(i * xscale, (g.maxFitness) * yscale));
					}

					TextureDraw.color=Color.green;
					TextureDraw.position=new Vector2(0, (secondaryGenerations[0].avgFitness) * yscale);
					for (int i=0; i<secondaryGenerations.Length; i++)
					{
						g = secondaryGenerations[i];
						if(g.finished) TextureDraw.LineTo(graphTex, new Vector2(i *xscale, (g.avgFitness) * yscale));
					}
				}
			}
			graphTex.Apply();
		}
	  }

		GUILayout.BeginArea(new Rect(5,5, graphTex.width * w, graphTex.height * w), "", "Box");
		GUI.DrawTexture(new Rect(0,0, graphTex.width * w, graphTex.height * w), graphTex);
		GUILayout.EndArea();
		GUILayout.BeginArea(new Rect(5,5 + graphTex.height * w, graphTex.width * w, 60), "", "Box");
		// The generation label shows the count of primary generations passed in, not an index.
		GUILayout.Label("generation:"+generations.Length);
		GUILayout.Label("Fitness: max:" + maxFitness + " min:"+minFitness);
		GUILayout.EndArea();
	}
}
