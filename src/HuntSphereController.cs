using UnityEngine;

public class HuntSphereController : SphereTriggerController {
	private GameObject enemy;
	private HunterController controller;
	public void OnTriggerStay(Collider other){
	}
	public void OnTriggerLeave(Collider other){
		if(controller.target == other.gameObject) controller.target = null;
	}	
}
