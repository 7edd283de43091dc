using UnityEngine;
public class LadderScript : MonoBehaviour
{
	//when another object enters this trigger
	public void OnTriggerEnter(Collider other){
		//send it a message
		other.gameObject.SendMessage("ladderTouch", null, SendMessageOptions.DontRequireReceiver);
	}
	//when the other object leaves the trigger
	public void OnTriggerExit(Collider other){
		//send it a message
		other.gameObject.SendMessage("ladderLeave", null, SendMessageOptions.DontRequireReceiver);
	}
}
