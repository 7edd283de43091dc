/*
 * Moves one camera between two fixed spots: its own starting position and that of the camera
 * tagged SecondCamera, which is disabled. When the player leaves the view, ResetPan sets time
 * scale 0 and Update lerps toward the other spot on real time, until GetReady restores time.
 */
using UnityEngine;

[System.Serializable] public class DualCameraController : MonoBehaviour
{
	public Vector3 end = Vector3.zero;
	public float panTime = 0.5f;
	
	private Vector3 cam1pos = Vector3.zero;
	private Vector3 cam2pos = Vector3.zero;
	
	private Vector3 start;
	private float t;
	private float deltaT;
	private float lastT;
	
	private bool donePanning = false;
	public bool ready;
	
	public virtual void Awake () {
		cam1pos = transform.position;
		GameObject otherCam = GameObject.FindWithTag("SecondCamera");
		if(otherCam){
			cam2pos = otherCam.transform.position;
			((Camera)otherCam.GetComponent(typeof(Camera))).enabled = false;
		}
		
		if(PlayerController.player && !isPlayerOnscreen()) transform.position = cam2pos;
	}
	
	public virtual void Start () {
		if(Time.frameCount >= 2) GetReady();
	}
	
	public virtual void Update () {
		// On frame 2 a controller not yet ready freezes time; Start calls GetReady only from frame
		// 2 on.
		if(Time.frameCount == 2) if(!ready){
			Debug.Log("SETTING TIME SCALE TO 0");
			Time.timeScale = 0;
		} else ready = true;
		
		if(ready){
			if(PlayerController.player && !isPlayerOnscreen()){
				Debug.Log("offscreen!");
				if(cam2pos != Vector3.zero){
					ResetPan();
					// The target is whichever stored spot the camera did not start from; from
					// cam1pos it pans to cam2pos.
					if(start == cam1pos) end = cam2pos; else end = cam1pos;
				}
				else{} //nowhere to go, but a player hit here should restart
			}
		}
		else{
			//finish pan
			if(end == Vector3.zero) GetReady();
			else{
				if(lastT == 0) lastT = Time.realtimeSinceStartup;
				else{
					float currentTime = Time.realtimeSinceStartup;
					deltaT = currentTime - lastT;
					lastT = currentTime;
				}
				float startPanOffset = 0;
				// With panTime 0.5 the factor hits 1 at t = 0.5; Lerp clamps it, so the camera
				// holds at end for the last half second.
				if(t > startPanOffset || t < (panTime + 0.5f)) transform.position = Vector3.Lerp(start, end, (t - startPanOffset) / panTime);
				t += deltaT;
				if(t >= panTime + startPanOffset + 0.5f) donePanning = true;
			}
			if(Input.GetButtonDown("Fire1") || donePanning) GetReady(); //allow input to skip panning
		}
	}
	
	public virtual bool isPlayerOnscreen () {
		if(!PlayerController.player) return false;
		Transform playerTransform = PlayerController.player.transform;
		Vector3 camPoint = camera.WorldToViewportPoint(playerTransform.position);
		// Only y is tested, so leaving sideways starts no pan.
		return (camPoint.y > 0 && camPoint.y < 1.0f);
	}
	
	public virtual void ResetPan () {
		ready = false;
		donePanning = false;
		start = transform.position;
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
