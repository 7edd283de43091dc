/*
 * Serializable record of one population: subject objects, their networks, display and progress
 * lists, trained count and fitness summary.
 */
using UnityEngine;

[System.Serializable]
public class Generation
{
    public GameObject[] subjects;
    public NeuralNetwork[] brainJars;
    public UnityScript.Lang.Array displays;
    public UnityScript.Lang.Array progress;
    public int nTrained;
    public bool finished;
    public float avgFitness;
    public float maxFitness;

    public Generation()
    {
        // Only progress is created here; the arrays and displays stay null until assigned.
        progress = new UnityScript.Lang.Array();
    }
}
