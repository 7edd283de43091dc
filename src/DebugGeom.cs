/*
 * Each frame draws three 5-unit XZ rays from this object: magenta at the angle Geometry.Angle
 * gives toward the player, cyan opposite it, and green sweeping round through t.
 */
using UnityEngine;

//polar coordinates!

[System.Serializable]
public class DebugGeom : MonoBehaviour{
	public float angle;
	public float modAngle;
	public float t;

	public void Update(){
		Vector3 dest = PlayerController.player.transform.position;
		Vector3 orig = transform.position;
		float xzAngle = Geometry.Angle(orig,dest);
		modAngle = xzAngle;
		angle = Vector2.Angle(new Vector2(orig.x,orig.z),new Vector2(dest.x,dest.z));
		
		Vector3 offset = Geometry.PolarOffsetXZ(new Vector3(0,0,0),5f,xzAngle);
		Debug.DrawRay(orig,offset, Color.magenta);
		
		xzAngle += 180f;
		offset = Geometry.PolarOffsetXZ(new Vector3(0,0,0),5f,xzAngle);
		Debug.DrawRay(orig,offset, Color.cyan);
		
		Vector3 t_offset = Geometry.PolarOffsetXZ(new Vector3(0,0,0),5f,t);
		Debug.DrawRay(orig,t_offset, Color.green);
		
		// t steps 5 per frame, not per second, and after reaching 360 the next step wraps it to 0.
		t+=5;
		if(t>360)
			t=0;
	}
}
