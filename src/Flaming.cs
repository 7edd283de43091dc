/*
 * Turns the object into a burning particle effect on Awake and removes that effect after enough
 * water collisions.
 */
using UnityEngine;
using System;

[Serializable]
public class Flaming : MonoBehaviour{
	//creates fire, and allows itself to be extinguished
	
	private ParticleEmitter emitter;
	private ParticleAnimator animator;
	private ParticleRenderer particleRend;
	private int extinguishCount=0;
	
	public virtual void Awake()
	{//sets fire particle behaviors'
		emitter=gameObject.AddComponent("MeshParticleEmitter") as ParticleEmitter;
		emitter.worldVelocity=new Vector3(0,1,0);
		emitter.rndVelocity=new Vector3(0.25f,0.1f,0.25f);
		emitter.minEnergy=0.25f;
		emitter.maxEnergy=1;
		animator=gameObject.AddComponent(typeof(ParticleAnimator)) as ParticleAnimator;
		animator.doesAnimateColor=true;
		// The five colour keys run from opaque red to faint yellow, with alpha dropping from 1 to
		// 0.2 over each particle's life.
		var colors=animator.colorAnimation;
		colors[0]=new Color(1,0,0,1);
		colors[1]=new Color(0.9f,0.1f,0,0.8f);
		colors[2]=new Color(0.9f,0.3f,0,0.6f);
		colors[3]=new Color(0.9f,0.6f,0,0.4f);
		colors[4]=new Color(0.9f,0.9f,0,0.2f);
		animator.colorAnimation=colors;
		particleRend= (gameObject.AddComponent(typeof(ParticleRenderer)) as ParticleRenderer);
		Debug.Log("renderer:"+particleRend);
		var materials=particleRend.materials;	
		var material=new Material(Shader.Find("Particles/Alpha Blended Premultiply"));
		materials[0]=material;
		particleRend.materials=materials;
	}
	
	public virtual void OnCollisionEnter (Collision collisionInfo) 
		{
		
		//if liquid hits the fire 10 times, extinguish
		if(collisionInfo.gameObject.layer==SinLiquid.layer)
		{	
			// The liquid that hit must have a parent carrying Water; any other liquid is ignored
			// and is not destroyed.
			var pool=collisionInfo.gameObject.transform.parent.gameObject;
			var water=pool.GetComponent(typeof(Water)) as Water;
			if(water)
			{
				extinguishCount++;
				Destroy(collisionInfo.gameObject);//destroy the liquid
				// The count carries over between collisions, so the tenth water hit puts the fire
				// out.
				if(extinguishCount>=10) Extinguish();
			}
			
		}

	}

	/// <summary>
	/// Removes the three added particle components and this script, so a Flammable on the object
	/// can catch fire again later.
	/// </summary>
	public virtual void Extinguish()
	{//destroys all fire components
		Destroy(particleRend);
		Destroy(animator);
		Destroy(emitter);
		Destroy(this);
	}
}
