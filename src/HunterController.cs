using UnityEngine;

[System.Serializable] public class HunterController : OverheadInputController
{
	public float damage = 1.0f; //damage dealt
	public Vector3 facing = Vector3.zero; //how the enemy is presently directed, forward is 1.0,
	public float changeDirectionAfterTime; //how frequently (in seconds) the enemy will change direction

	[System.NonSerialized] public GameObject target; //target for easy monster AI when training has been removed
	[System.NonSerialized] public float distanceToTarget; //distance to target

	private bool jumping;

	private float walkTimer;

	public override void Update () {
		if(target){
			Vector3 directionToTarget = target.transform.position - gameObject.transform.position;
			directionToTarget.Normalize();
			facing = directionToTarget;
			motor.movement.trotAfterSeconds = 0.5f;
		}
		else RandomWalk();
		base.Update();
		
		//jumping
		if(motor.grounded){
			RaycastHit hit;
			int layerMask = 1 << 10;
			if(Physics.Raycast(transform.position, facing, out hit, 3.6f, layerMask)) jumping = true;
		}
		else if(jumping && motor.movement.velocity.y < 0) jumping = false;
	}

	public override void OnCollisionEnter (Collision hit) {
		//eat food on contact
		if(hit.gameObject == target) {
			GameObject corpse = (GameObject)Resources.Load("Corpse");
			GameObject instance = (GameObject)Instantiate(corpse, transform.position, transform.rotation);
			Destroy(hit.gameObject);
		} //eat your food
		
		//all each other with the enemyHit message'
		hit.gameObject.SendMessage("enemyHit", damage, SendMessageOptions.DontRequireReceiver);
	}

	public virtual void playerHit (float damage) { Debug.Log("player hit!"); }
	public virtual void enemyHit (float damage) { facing = -facing; }

	public virtual void interact (GameObject obj) { //only pick up the thing if it is a player
		if(obj == PlayerController.player) Debug.Log("ouch!");
	}

	public override Vector3 getInputVector () { return facing; }
	public override bool getInputJump () { return jumping; }
	public override bool getInputRun () {return (target && distanceToTarget < 5);}

	public virtual void RandomWalk () {
		walkTimer += Time.deltaTime;
		if(walkTimer > changeDirectionAfterTime){
			if(Random.Range(0, 100) < (10 + walkTimer)){
				facing = Vector3.right;
				walkTimer = 0;
			}
			else if(Random.Range(0, 100) < (10 + walkTimer)){
				facing = Vector3.left;
				walkTimer = 0;
			}
			else if(Random.Range(0, 100) < (10 + walkTimer)){
				facing = Vector3.zero;
				walkTimer = 0;
			}
		}
		motor.movement.trotAfterSeconds = 30;
	}
}
