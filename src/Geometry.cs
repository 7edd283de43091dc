/*
 * Static helpers for mesh bounds and planar angles. Bounds are gathered recursively, with each
 * child's box mapped into its parent's local space. The angle helpers turn cross-product signs and
 * Atan2 into degrees, and turn a distance and a degree angle back into points.
 */
using UnityEngine;

public class Geometry
{
	
	public static Vector3 findCenter (GameObject geom){
		// Takes the first MeshFilter on geom or any child, and maps its local bounds center to
		// world space with geom's own transform.
		Mesh mesh = (geom.GetComponentInChildren(typeof(MeshFilter)) as MeshFilter).sharedMesh;
		return geom.transform.TransformPoint(mesh.bounds.center);
	}
	public static Bounds getBounds (GameObject obj){
		 return  getBoundsOfTransform(obj.transform);
	}
	 /// <summary>
	 /// The result is in t's local space, or a zero-size box at the origin when no mesh is on t or
	 /// below it. For example, a child offset by (2,0,0) with a box from (-1,-1,-1) to (1,1,1) adds
	 /// the corners (1,-1,-1) and (3,1,1).
	 /// </summary>
	 public static Bounds getBoundsOfTransform(Transform t) {
         Bounds bounds = new Bounds(Vector3.zero,Vector3.zero);
         bool empty = true; //the first point measured starts the box, so the origin is in it only when measured
         MeshFilter filter = t.gameObject.GetComponent(typeof(MeshFilter)) as MeshFilter;
         if(filter!=null){
         	bounds = new Bounds(filter.sharedMesh.bounds.min, Vector3.zero);
         	empty = false;
         	bounds.Encapsulate(filter.sharedMesh.bounds.min);
			bounds.Encapsulate(filter.sharedMesh.bounds.max);
		}
         foreach (Transform tr in t) {
         	if(tr.GetComponentInChildren(typeof(MeshFilter)) == null) continue; //nothing measured below it
         	Bounds b = getBoundsOfTransform(tr);
         	//a child's box is in the child's space: its corners are brought into this one's
         	Vector3 min = t.InverseTransformPoint(tr.TransformPoint(b.min)), max = t.InverseTransformPoint(tr.TransformPoint(b.max));
         	if(empty) bounds = new Bounds(min, Vector3.zero);
         	empty = false;
             bounds.Encapsulate(min);
			bounds.Encapsulate(max);
         }
         return bounds;
     }
	public static int AngleDir(Vector3 fwd, Vector3 targetDir, Vector3 up){
		// The sign of the cross product along up gives the side: fwd (0,0,1), target (1,0,0) and
		// up (0,1,0) give cross (0,1,0), so 1. Parallel or opposite vectors give 0.
		Vector3 perp = Vector3.Cross(fwd, targetDir);
		 float dir = Vector3.Dot(perp, up);
		 if (dir > 0.0)
		   return 1;
		 else if (dir < 0.0)
		   return -1;
		 else
		   return 0;
	}
	public static float ContAngle(Vector3 fwd, Vector3 targetDir, Vector3 upDir){
		 // Vector3.Angle is 0 to 180, and a target on the -1 side is mirrored, so 90 degrees to
		 // that side returns 270.
		 float angle = Vector3.Angle(fwd,targetDir);
		 return AngleDir(fwd,targetDir,upDir)!=-1?angle:360-angle;
	}
	public static Vector2 PolarOffset (Vector2 origin, float distance, float angle){
    	float x = origin.x + distance * Mathf.Cos(angle*Mathf.Deg2Rad);
        float y = origin.y + distance * Mathf.Sin (angle*Mathf.Deg2Rad);
        return new Vector2(x,y);
	}
	//gets the angle of the vector from a to b on the XZ plane
	public static float Angle (Vector3 a, Vector3 b){
		Vector3 dif = b-a;
		// Measured from +X toward +Z, from -180 to 180; a=(0,0,0) and b=(0,0,1) give 90.
		float rads = Mathf.Atan2(dif.z, dif.x);
        rads *= Mathf.Rad2Deg;
        return rads;
	}
	 public static Vector3 PolarOffsetXZ (Vector3 origin, float distance, float angle){
		float x;
		float z;
		// Every branch computes distance times the cos and sin of the same angle, and the result's
		// y is always 0 whatever origin.y is.
		if(angle<=90){
    		x  = distance * Mathf.Cos(angle*Mathf.Deg2Rad);
        	z  = distance * Mathf.Sin (angle*Mathf.Deg2Rad);
	    }else if(angle<=180){
    		x  = distance * Mathf.Cos(angle*Mathf.Deg2Rad);
        	z  = distance * Mathf.Sin(angle*Mathf.Deg2Rad);
	    }else if(angle<=270){
    		 x  = distance * Mathf.Cos(angle*Mathf.Deg2Rad);
        	z  = distance * Mathf.Sin(angle*Mathf.Deg2Rad);
	    } else{
    		x  = distance * Mathf.Cos(angle*Mathf.Deg2Rad);
        	z  = distance * Mathf.Sin(angle*Mathf.Deg2Rad);
	    }
        return new Vector3(origin.x+x,0,origin.z+z);
	}
}
