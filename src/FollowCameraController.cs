/*
 * Keeps a top-down camera over the player on x and z, with a height that space toggles between
 * closeZoom and farZoom. A pause holds time scale at 0 while real time counts up to panTime plus
 * half a second, or until Fire1, and then GetReady restores time scale 1; nothing moves during it.
 */
using UnityEngine;

[System.Serializable] public class FollowCameraController : MonoBehaviour
{
	public Vector3 end = Vector3.zero;
	public float panTime = 0.5f;
	
	public float closeZoom = 17.0f;
	public float farZoom = 88.0f;
	
	private float t;
	private float deltaT;
	private float lastT;
	
	private bool donePanning = false;
	[System.NonSerialized] public bool ready;
	
	public virtual void Awake () {
		Vector3 z = transform.position;
		z.y = closeZoom;
		transform.position = z;
	}
	
	public virtual void Update () {
		if(Time.frameCount == 2) if(!ready){
			Debug.Log("SETTING TIME SCALE TO 0");
			Time.timeScale = 0;
		} else ready = true;
		
		if(ready){
			Transform pT = PlayerController.player.transform;
			Vector3 tempP = transform.position;
			tempP.z = pT.position.z;
			transform.position = tempP;
			
			tempP = transform.position;
			tempP.x = pT.position.x;
			transform.position = tempP;
			
			//adjust zoom
			if(Input.GetKeyDown("space")){
				// Exact equality works because this class only ever sets y to closeZoom or
				// farZoom; any other height falls to the else and snaps to closeZoom.
				if(transform.position.y == closeZoom){
					Vector3 z = transform.position;
					z.y = farZoom;
					transform.position = z;
				}
				else{
					Vector3 z = transform.position;
					z.y = closeZoom;
					transform.position = z;
				}
			}
			
		}
		else{
			//finish pan
			if(end == Vector3.zero) GetReady();
			else{
				// The first frame of a pause only records the clock, so deltaT stays 0 until a
				// second reading exists.
				if(lastT == 0) lastT = Time.realtimeSinceStartup;
				else{
					float currentTime = Time.realtimeSinceStartup;
					deltaT = currentTime - lastT;
					lastT = currentTime;
				}
				float startPanOffset = 0;
				t += deltaT;
				if(t >= panTime + startPanOffset + 0.5f) donePanning = true;
			}
			if(Input.GetButtonDown("Fire1") || donePanning) GetReady(); //allow input to skip panning
		}
	}
	
	public virtual void ResetPan () {
		ready = false;
		donePanning = false;
		t = 0;
		deltaT = 0;
		lastT = 0;
		Time.timeScale = 0;
	}
	
	public virtual void GetReady () {
		ready = true;
		Time.timeScale = 1;
	}
}
