/*
 * Gives a hunting enemy its starting neural network by building a fixed set of weights and biases
 * as nested Hash tables and handing them to NeuralNetwork when the component wakes. Awake first
 * runs the base class setup. It then fills one top-level table under the key "layers" with four
 * layer tables, each holding a "nodes" table of named nodes. The first layer lists ten input nodes
 * that have no weights. Two layers of eight nodes named "0" to "7" follow, and the last layer
 * holds seven output nodes: sensordir1, sensordir2, sensordir3, left, right, run and jump. The
 * finished table, with backPropogation set to true, becomes the brain, which the class assigns but
 * does not declare, so it is declared in BaseAI or above.
 */
using System;
using Boo.Lang;
using UnityEngine;
using UnityScript.Lang;

/// <summary>
/// Marks the class for serialization. The class declares no fields of its own, so everything it
/// keeps, including the brain it assigns in Awake, lives in members declared higher in the
/// hierarchy.
/// </summary>
[Serializable]
public class HunterAI : BaseAI
{
	/// <summary>
	/// Builds nothing. The network is only created in Awake, so until Awake runs the brain is
	/// whatever the base class left in it.
	/// </summary>
	public HunterAI()
	{
	}

	/// <summary>
	/// Every call builds brand-new Hash tables and a new NeuralNetwork from the same starting
	/// numbers, so no two hunters share these table objects even though they start from identical
	/// values.
	/// </summary>
	public override void Awake()
	{
		// Runs the base setup before brain is replaced. Any code in the base Awake that reads
		// brain sees the earlier value, not the network built below.
		base.Awake();
		// Top-level description handed to the network; after the Add below it holds exactly one
		// entry.
		Hash hash = new Hash();
		// Name of the only top-level entry. Its value is the array below, whose index gives layer
		// order: inputs at 0, the two eight-node layers at 1 and 2, and outputs at 3.
		string key = "layers";
		// Each node maps "weights" to a table keyed by the node names of the layer before it, and
		// also has one "bias"; input nodes carry null for both, and every node carries null
		// "backWeights". Those keys repeat names as plain strings, so names must match exactly
		// across layers. For example, renaming the input "grounded" means changing its key in all
		// eight weight tables of layer 1, and the hidden names "0" to "7" reappear as keys in
		// layers 2 and 3.
		Hash[] layers = new Hash[4]
		{
			new Hash
			{
				{
					"nodes",
					new Hash
					{
						{
							"wall",
							new Hash
							{
								{ "weights", null },
								{ "bias", null },
								{ "backWeights", null }
							}
						},
						{
							"hasTarget",
							new Hash
							{
								{ "weights", null },
								{ "bias", null },
								{ "backWeights", null }
							}
						},
						{
							"distToTarget",
							new Hash
							{
								{ "weights", null },
								{ "bias", null },
								{ "backWeights", null }
							}
						},
						{
							"targetRight",
							new Hash
							{
								{ "weights", null },
								{ "bias", null },
								{ "backWeights", null }
							}
						},
						{
							"sensor0",
							new Hash
							{
								{ "weights", null },
								{ "bias", null },
								{ "backWeights", null }
							}
						},
						{
							"sensor1",
							new Hash
							{
								{ "weights", null },
								{ "bias", null },
								{ "backWeights", null }
							}
						},
						{
							"sensor2",
							new Hash
							{
								{ "weights", null },
								{ "bias", null },
								{ "backWeights", null }
							}
						},
						{
							"targetLeft",
							new Hash
							{
								{ "weights", null },
								{ "bias", null },
								{ "backWeights", null }
							}
						},
						{
							"grounded",
							new Hash
							{
								{ "weights", null },
								{ "bias", null },
								{ "backWeights", null }
							}
						},
						{
							"dirToTarget",
							new Hash
							{
								{ "weights", null },
								{ "bias", null },
								{ "backWeights", null }
							}
						}
					}
				}
			},
			new Hash
			{
				{
					"nodes",
					new Hash
					{
						{
							"0",
							new Hash
							{
								{
									"weights",
									new Hash
									{
										{ "wall", 0.7767327f },
										{ "hasTarget", 0.9790678f },
										{ "distToTarget", 0.4914481f },
										{ "targetRight", 0.9331656f },
										{ "sensor0", 0.8955524f },
										{ "sensor1", -0.2801417f },
										{ "sensor2", 0.9938257f },
										{ "targetLeft", 0.6181445f },
										{ "grounded", -0.07901084f },
										{ "dirToTarget", -0.7064919f }
									}
								},
								{ "bias", -0.4290057f },
								{ "backWeights", null }
							}
						},
						{
							"1",
							new Hash
							{
								{
									"weights",
									new Hash
									{
										{ "wall", 0.7521574f },
										{ "hasTarget", 0.5019295f },
										{ "distToTarget", -0.1012622f },
										{ "targetRight", 0.8474548f },
										{ "sensor0", 0.1346105f },
										{ "sensor1", 0.2648985f },
										{ "sensor2", -0.2041429f },
										{ "targetLeft", -0.4038275f },
										{ "grounded", 0.2771578f },
										{ "dirToTarget", -0.9056184f }
									}
								},
								{ "bias", -0.9707172f },
								{ "backWeights", null }
							}
						},
						{
							"2",
							new Hash
							{
								{
									"weights",
									new Hash
									{
										{ "wall", -0.01660287f },
										{ "hasTarget", 0.8979716f },
										{ "distToTarget", 0.1457616f },
										{ "targetRight", -0.003314614f },
										{ "sensor0", -0.6637886f },
										{ "sensor1", 0.9879432f },
										{ "sensor2", -0.002177358f },
										{ "targetLeft", -0.4823619f },
										{ "grounded", 0.3343606f },
										{ "dirToTarget", 0.1316468f }
									}
								},
								{ "bias", -0.05824721f },
								{ "backWeights", null }
							}
						},
						{
							"3",
							new Hash
							{
								{
									"weights",
									new Hash
									{
										{ "wall", -0.2863456f },
										{ "hasTarget", -0.8992867f },
										{ "distToTarget", -0.8833985f },
										{ "targetRight", 0.5451448f },
										{ "sensor0", -0.6832116f },
										{ "sensor1", -0.5932422f },
										{ "sensor2", -0.618818f },
										{ "targetLeft", -0.8079195f },
										{ "grounded", -0.5280402f },
										{ "dirToTarget", 0.314486f }
									}
								},
								{ "bias", -0.4313995f },
								{ "backWeights", null }
							}
						},
						{
							"4",
							new Hash
							{
								{
									"weights",
									new Hash
									{
										{ "wall", 0.8865201f },
										{ "hasTarget", 0.9234042f },
										{ "distToTarget", -0.554508f },
										{ "targetRight", -0.2468373f },
										{ "sensor0", 0.5229397f },
										{ "sensor1", 0.7208369f },
										{ "sensor2", 0.5982599f },
										{ "targetLeft", -0.9915438f },
										{ "grounded", -0.3735343f },
										{ "dirToTarget", 0.5724332f }
									}
								},
								{ "bias", -0.2067927f },
								{ "backWeights", null }
							}
						},
						{
							"5",
							new Hash
							{
								{
									"weights",
									new Hash
									{
										{ "wall", 0.3896773f },
										{ "hasTarget", 0.3063144f },
										{ "distToTarget", 0.4216749f },
										{ "targetRight", 0.1262974f },
										{ "sensor0", -0.591315f },
										{ "sensor1", -0.1704472f },
										{ "sensor2", 0.06665003f },
										{ "targetLeft", -0.003481507f },
										{ "grounded", -0.2502977f },
										{ "dirToTarget", 0.2554934f }
									}
								},
								{ "bias", 0.450608f },
								{ "backWeights", null }
							}
						},
						{
							"6",
							new Hash
							{
								{
									"weights",
									new Hash
									{
										{ "wall", -0.1460942f },
										{ "hasTarget", 0.1581243f },
										{ "distToTarget", -0.00128448f },
										{ "targetRight", -0.6906421f },
										{ "sensor0", -0.8129156f },
										{ "sensor1", 0.07679856f },
										{ "sensor2", -0.9239459f },
										{ "targetLeft", 0.3862529f },
										{ "grounded", 0.35257f },
										{ "dirToTarget", -0.2741276f }
									}
								},
								{ "bias", 0.1125931f },
								{ "backWeights", null }
							}
						},
						{
							"7",
							new Hash
							{
								{
									"weights",
									new Hash
									{
										{ "wall", -0.1408767f },
										{ "hasTarget", -0.2391084f },
										{ "distToTarget", 0.6822326f },
										{ "targetRight", -0.5095625f },
										{ "sensor0", -0.1578025f },
										{ "sensor1", 0.2342151f },
										{ "sensor2", 0.3031609f },
										{ "targetLeft", 0.8715081f },
										{ "grounded", 0.1976792f },
										{ "dirToTarget", -0.6889729f }
									}
								},
								{ "bias", -0.6384284f },
								{ "backWeights", null }
							}
						}
					}
				}
			},
			new Hash
			{
				{
					"nodes",
					new Hash
					{
						{
							"0",
							new Hash
							{
								{
									"weights",
									new Hash
									{
										{ "0", 0.1548015f },
										{ "1", 0.01105821f },
										{ "2", -0.6622767f },
										{ "3", 0.5925713f },
										{ "4", 0.1743528f },
										{ "5", -0.3818725f },
										{ "6", -0.8673034f },
										{ "7", 0.4123287f }
									}
								},
								{ "bias", -0.8281558f },
								{ "backWeights", null }
							}
						},
						{
							"1",
							new Hash
							{
								{
									"weights",
									new Hash
									{
										{ "0", 0.6547318f },
										{ "1", 0.4881787f },
										{ "2", -0.6686285f },
										{ "3", -0.9520416f },
										{ "4", -0.4565908f },
										{ "5", -0.877311f },
										{ "6", 0.7468474f },
										{ "7", 0.9656916f }
									}
								},
								{ "bias", 0.321723f },
								{ "backWeights", null }
							}
						},
						{
							"2",
							new Hash
							{
								{
									"weights",
									new Hash
									{
										{ "0", -0.7401493f },
										{ "1", 0.135419f },
										{ "2", -0.9933062f },
										{ "3", 0.2954006f },
										{ "4", 0.3820665f },
										{ "5", 0.02152359f },
										{ "6", -0.178449f },
										{ "7", -0.1220351f }
									}
								},
								{ "bias", -0.8872597f },
								{ "backWeights", null }
							}
						},
						{
							"3",
							new Hash
							{
								{
									"weights",
									new Hash
									{
										{ "0", 0.8470075f },
										{ "1", -0.01629031f },
										{ "2", 0.4047973f },
										{ "3", -0.6515183f },
										{ "4", -0.2913378f },
										{ "5", 0.06859553f },
										{ "6", 0.009657741f },
										{ "7", -0.03760159f }
									}
								},
								{ "bias", 0.4247033f },
								{ "backWeights", null }
							}
						},
						{
							"4",
							new Hash
							{
								{
									"weights",
									new Hash
									{
										{ "0", 0.4770844f },
										{ "1", -0.2376822f },
										{ "2", -0.9718745f },
										{ "3", 0.5773792f },
										{ "4", 0.03167927f },
										{ "5", -0.7166944f },
										{ "6", -0.3765792f },
										{ "7", -0.753319f }
									}
								},
								{ "bias", -0.7563212f },
								{ "backWeights", null }
							}
						},
						{
							"5",
							new Hash
							{
								{
									"weights",
									new Hash
									{
										{ "0", 0.08893478f },
										{ "1", 0.4033706f },
										{ "2", -0.9500656f },
										{ "3", 0.8103147f },
										{ "4", 0.4277713f },
										{ "5", -0.8684454f },
										{ "6", 0.3797915f },
										{ "7", 0.2825494f }
									}
								},
								{ "bias", -0.3056549f },
								{ "backWeights", null }
							}
						},
						{
							"6",
							new Hash
							{
								{
									"weights",
									new Hash
									{
										{ "0", 0.1634103f },
										{ "1", -0.8576851f },
										{ "2", 0.315396f },
										{ "3", 0.5887351f },
										{ "4", 0.8706846f },
										{ "5", -0.4154602f },
										{ "6", 0.006250262f },
										{ "7", -0.2510813f }
									}
								},
								{ "bias", -0.1569294f },
								{ "backWeights", null }
							}
						},
						{
							"7",
							new Hash
							{
								{
									"weights",
									new Hash
									{
										{ "0", 0.7411227f },
										{ "1", 0.6374395f },
										{ "2", 0.4012954f },
										{ "3", -0.04214323f },
										{ "4", 0.4813189f },
										{ "5", 0.4024937f },
										{ "6", -0.4868611f },
										{ "7", -0.173478f }
									}
								},
								{ "bias", -0.6850243f },
								{ "backWeights", null }
							}
						}
					}
				}
			},
			new Hash
			{
				{
					"nodes",
					new Hash
					{
						{
							"sensordir2",
							new Hash
							{
								{
									"weights",
									new Hash
									{
										{ "0", -0.09764159f },
										{ "1", -0.6651545f },
										{ "2", 0.1741334f },
										{ "3", -0.1206964f },
										{ "4", -0.9786894f },
										{ "5", 0.6824462f },
										{ "6", -0.8534286f },
										{ "7", 0.4161339f }
									}
								},
								{ "bias", -0.9995856f },
								{ "backWeights", null }
							}
						},
						{
							"sensordir3",
							new Hash
							{
								{
									"weights",
									new Hash
									{
										{ "0", 0.6338801f },
										{ "1", -0.2021095f },
										{ "2", 0.9783375f },
										{ "3", 0.1400586f },
										{ "4", 0.9209831f },
										{ "5", -0.6205976f },
										{ "6", -0.2745064f },
										{ "7", -0.09005344f }
									}
								},
								{ "bias", -0.4337765f },
								{ "backWeights", null }
							}
						},
						{
							"left",
							new Hash
							{
								{
									"weights",
									new Hash
									{
										{ "0", 0.4049492f },
										{ "1", 0.7002816f },
										{ "2", 0.2764246f },
										{ "3", -0.8787768f },
										{ "4", 0.2943091f },
										{ "5", -0.5833797f },
										{ "6", -0.1596535f },
										{ "7", -0.7120876f }
									}
								},
								{ "bias", 0.7036235f },
								{ "backWeights", null }
							}
						},
						{
							"run",
							new Hash
							{
								{
									"weights",
									new Hash
									{
										{ "0", -0.7323349f },
										{ "1", -0.07777774f },
										{ "2", 0.2533424f },
										{ "3", 0.356801f },
										{ "4", 0.5563877f },
										{ "5", 0.5791104f },
										{ "6", 0.699832f },
										{ "7", -0.8217356f }
									}
								},
								{ "bias", -0.01562607f },
								{ "backWeights", null }
							}
						},
						{
							"right",
							new Hash
							{
								{
									"weights",
									new Hash
									{
										{ "0", 0.3570306f },
										{ "1", -0.7955172f },
										{ "2", 0.3255913f },
										{ "3", 0.5193939f },
										{ "4", -0.7453167f },
										{ "5", -0.1561319f },
										{ "6", -0.3781461f },
										{ "7", 0.8295321f }
									}
								},
								{ "bias", -0.2663828f },
								{ "backWeights", null }
							}
						},
						{
							"jump",
							new Hash
							{
								{
									"weights",
									new Hash
									{
										{ "0", 0.8482358f },
										{ "1", 0.3344571f },
										{ "2", -0.3948563f },
										{ "3", 0.08689058f },
										{ "4", -0.8664348f },
										{ "5", -0.6487784f },
										{ "6", -0.244825f },
										{ "7", 0.453572f }
									}
								},
								{ "bias", -0.3030452f },
								{ "backWeights", null }
							}
						},
						{
							"sensordir1",
							new Hash
							{
								{
									"weights",
									new Hash
									{
										{ "0", 0.808588f },
										{ "1", 0.1906079f },
										{ "2", -0.05854785f },
										{ "3", 0.4450211f },
										{ "4", -0.1886011f },
										{ "5", 0.4734931f },
										{ "6", 0.0966934f },
										{ "7", -0.795537f }
									}
								},
								{ "bias", 0.9354782f },
								{ "backWeights", null }
							}
						}
					}
				}
			}
		};
		// Hash.Add throws if the key already exists, which cannot happen here because the table is
		// new. Hash is a Hashtable, so it does not keep the order in which entries were written.
		// No meaning may rest on which node is listed first in any layer, such as sensordir2
		// coming before sensordir1 among the outputs.
		hash.Add(key, layers);
		// Stores the network built from this description in brain, with backPropogation set to
		// true. The "hash" entry refers to the same table filled above, not a copy. The
		// description holds 8×10 + 8×8 + 7×8 = 200 weights and 8 + 8 + 7 = 23 biases, 223 numbers
		// in all.
		brain = new NeuralNetwork(new Hash
		{
			{ "hash", hash },
			{
				"backPropogation",
				true
			}
		});
	}
}
