/*
 * Training agent that stops updating once a hunter collides with it, recording how long it
 * survived, and scores itself by distance to its target while alive.
 */
using System;
using System.Collections;
using Boo.Lang;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class GazelleAI_training : BaseAI_training
{
    public float deadTime;

    float awakeTime;

    TrainingController trainingController;

    public GazelleAI_training()
    {
        // A negative value marks the gazelle as alive; die() sets it.
        this.deadTime = -1f;
    }

    public override void Awake()
    {
        base.Awake();
        this.trainingController = (TrainingController)GameObject.Find("Controller").GetComponent(typeof(TrainingController));
        this.awakeTime = Time.time;
    }

    public override void Update()
    {
        // Once dead, the base behaviour no longer runs.
        if (!(this.deadTime >= 0)) base.Update();
    }

    public override void OnCollisionEnter(Collision hit)
    {
        var hunter = (HunterAI_training)hit.gameObject.GetComponent(typeof(HunterAI_training));
        if (hunter) this.StartCoroutine_Auto(this.die());
    }

    public virtual IEnumerator die()
    {
        // Survival time is measured from Awake, not from scene start.
        this.deadTime = Time.time - this.awakeTime;
        yield break;
    }

    public override float rawFitness()
    {
        // While alive (deadTime of -1) the score is the distance to target; once caught it is 0.
        return this.deadTime <= 0 ? this.getDistToTarget() : 0;
    }

    public override float standardizedFitness()
    {
        // A caught gazelle has raw fitness 0, so this float division gives positive infinity.
        return 1 / this.rawFitness();
    }
}
