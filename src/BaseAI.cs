/*
 * Feeds a neural network each frame with target, ground, wall and ladder cues plus three rotating
 * ray sensors. Once ready is set, it turns the named outputs into movement, jump and run input by
 * comparing them with outputThreshold. Inputs are encoded as 1 or -1 flags plus fractions. The
 * sensordir outputs steer the sensor rays, whose hits become the next inputs.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class BaseAI : OverheadInputController{
	
	public GameObject target;
	private SphereCollider sphere;
	public bool debugSensors = false;
	
	[System.NonSerialized]
	public static float outputThreshold = 0.45f;
	[System.NonSerialized]
	public static float rayLength = 10;
	
	[System.NonSerialized]
	public NeuralNetwork brain;
	
	public bool ready = false;
	
	private Hashtable brainOutput;
	
	private Transform trans;
	
	private Transform targetTransform;
	
	/// <summary>
	/// Each entry is a sensor's ray angle as a fraction of a full turn, starting at 0 and advanced
	/// by the network's sensordir outputs.
	/// </summary>
	private float[] sensors;
	private float twoPI = Mathf.PI*2;
	
	public override void Awake(){
		base.Awake();		
	
		sphere = (SphereCollider)gameObject.GetComponentInChildren(typeof(SphereCollider));
		
		trans = transform;
		
		if(target)
			targetTransform = target.transform;
		
		
		sensors = new float[3];
	}
	
	public override void Update(){
		if(Time.timeScale == 0)
			return;
		
		if(brain != null && ready){
			
			// The network runs before the base update, so brainOutput is refreshed before the base
			// update runs.
			brainOutput = brain.run(getBrainInputs());
		}
		
		base.Update();
	}
	
	public virtual void setTarget(GameObject obj){
		target = obj;
		targetTransform = obj.transform;
	}
	
	/// <summary>
	/// One table is reused on every call; each call overwrites the same keys and returns this same
	/// instance.
	/// </summary>
	Hashtable input = new Hashtable();
	public virtual Hashtable getBrainInputs(){		
		if(!motor){
			Debug.LogError("NO MOTOR", this);
			return null;
		}		
		
		input["hasTarget"] = (target == null) ? -1 : 1;
		input["dirToTarget"] = getDirToTarget();
		input["distToTarget"] = getDistInput();
		input["grounded"] = (motor.grounded) ? 1 : -1;
		input["wall"] = (motor.IsTouchingWall()) ? 1 : -1;
		input["ladder"] = (motor.touchingLadder) ? 1 : -1;
		
		// Each side flag is 1 only when a target exists and lies strictly on that side, so a
		// target level on x gives -1 for both left and right.
		input["targetLeft"] = (target && targetTransform.position.x < trans.position.x) ?  1 : -1;
		input["targetRight"] = (target && targetTransform.position.x > trans.position.x) ?  1 : -1;
		input["targetSouth"] = (target && targetTransform.position.z < trans.position.z) ?  1 : -1;
		input["targetNorth"] = (target && targetTransform.position.z > trans.position.z) ?  1 : -1;
		
		input["sensor0"] = getSensorInput(0);
		input["sensor1"] = getSensorInput(1);
		input["sensor2"] = getSensorInput(2);
		
		return input;
	}
	
	public virtual float getDirToTarget(){
		if(!target)
			return -1;
		
		Vector3 dir = targetTransform.position - trans.position;
		// Angle of the offset in the x-y plane divided by a full turn, so the value lies between
		// -0.5 and 0.5; with no target it returns -1.
		return Mathf.Atan2(dir.x,dir.y)/twoPI;
	}
	
	public virtual float getDistToTarget(){
		if(!target)
			return Mathf.Infinity;
		
		return Vector3.Distance(targetTransform.position,trans.position);
	}
	
	public virtual float getDistInput(){
		// Example: with radius 5 and a target 2 units away this gives 0.4; beyond the radius, or
		// with no target (infinite distance), it clamps to 1.
		float value = getDistToTarget()/sphere.radius; // radius of detection sphere
		if(value > 1)
			value = 1;
		
		return value;
	}
	
	public override Vector3 getInputVector(){
		if(!ready)
			return Vector3.zero;
		
		int x = 0;
		// Each direction adds or subtracts its output and rounds to a whole number after each
		// step: right 0.6 then left 0.7 gives round(0.6)=1, then round(1-0.7)=0.
		if(System.Convert.ToSingle(brainOutput["right"]) > outputThreshold)
			x = System.Convert.ToInt32(x + System.Convert.ToSingle(brainOutput["right"]));
		if(System.Convert.ToSingle(brainOutput["left"]) > outputThreshold)
			x = System.Convert.ToInt32(x - System.Convert.ToSingle(brainOutput["left"]));
		
		int y = 0;
		
		if(System.Convert.ToSingle(brainOutput["up"]) > outputThreshold)
			y = System.Convert.ToInt32(y - System.Convert.ToSingle(brainOutput["up"]));
		if(System.Convert.ToSingle(brainOutput["down"]) > outputThreshold)
			y = System.Convert.ToInt32(y + System.Convert.ToSingle(brainOutput["down"]));		
		
		return new Vector3(x,y,0);
	}
	
	public override bool getInputJump(){
		return (!ready) ? false : (System.Convert.ToSingle(brainOutput["jump"]) > outputThreshold);
	}
	
	public override bool getInputRun(){
		return (!ready) ? false : (System.Convert.ToSingle(brainOutput["run"]) > outputThreshold);
	}
	
	// gets range 0-1 from output
	public virtual float getSensorInput(int i){
		if(brainOutput != null && System.Convert.ToSingle(brainOutput["sensordir"+i]) != 0){
			 // Example: an output of 0.8 advances the sensor by 0.1 of a turn; passing 1 wraps
			 // back by one full turn.
			 float change = System.Convert.ToSingle(brainOutput["sensordir"+i])*0.125f; // change by 0.125 in one direction
			
			 sensors[i] = sensors[i]+change;
			if(sensors[i] > 1)
				sensors[i] -= 1;
			
			float angleRad = twoPI*sensors[i];		
			Vector3 v = new Vector3(Mathf.Cos(angleRad),Mathf.Sin(angleRad),0);	
			
			if(debugSensors)
				Debug.Log("sensor out:"+brainOutput["sensordir"+i]+"v:"+v.x+","+v.y);
			
			Color color = Color.magenta;
			switch(i){
				case 0: color = Color.red; break;
				case 1: color = Color.green; break;
				case 2: color = Color.blue; break;
			}
			
			Debug.DrawRay(trans.position,v*rayLength,color);
			
			int mask = 1 << 10; // enemy layer;
			RaycastHit hit = new RaycastHit();
			if(Physics.Raycast(trans.position,v,out hit,rayLength,mask)){
				float dist = Vector3.Distance(trans.position,hit.point);
        		// Closer hits give larger values: a hit 4 units away on a 10-unit ray gives 0.6.
        		float value = (rayLength-dist)/rayLength;
        		if(debugSensors)
						Debug.Log("d:"+dist+" input:"+value);
        		
				return value;
			}			
		}
			
		 // A zero sensordir output skips the ray entirely; that case and a miss both return -1.
		 return -1;
	}
}
