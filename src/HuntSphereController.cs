/*
 * A trigger sphere under a hunter that clears the hunter's target when that target leaves; other
 * leaving objects are ignored.
 */
using UnityEngine;

public class HuntSphereController : SphereTriggerController {
	private GameObject enemy;
	private HunterController controller;
	public override void Awake(){
		base.Awake();
		controller = (HunterController)transform.parent.GetComponent(typeof(HunterController)); //the sphere is a child of its hunter
	}
	public void OnTriggerStay(Collider other){
	}
	public override void OnTriggerExit(Collider other){
		if(controller.target == other.gameObject) controller.target = null;
	}	
}
