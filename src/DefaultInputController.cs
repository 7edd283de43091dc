/*
 * Moves a character along the x axis in the direction of facing, which flips sign each time an
 * enemyHit message arrives.
 */
using UnityEngine;

[System.Serializable] public class DefaultInputController : OverheadInputController
{
	public float facing = 1.0f;
	
	public override void Awake () {
		base.Awake();
		pushPower = 0.5f;
		gameObject.layer = 11;
		// Characters on layer 11, this one included, pass through each other.
		Physics.IgnoreLayerCollision(11, 11);
	}
	
	public virtual void Start () {
		NavMeshAgent navAgent = (NavMeshAgent)gameObject.GetComponent("NavMeshAgent");
		if(navAgent) motor.canControl = false;
	}

	public override void OnCollisionEnter (Collision hit) {
	}
	
	public virtual void enemyHit (float damage) { facing = -facing; }

	public virtual void interact (GameObject obj) {
		GameObject player = PlayerController.player;
		if(obj == player) Debug.Log("oh!");
	}
	
	public override Vector3 getInputVector () { return new Vector3(facing, 0.0f, 0.0f); }
}
