/*
 * Widens the object by half on Awake: a scale of (2,3,2) becomes (3,3,3), and the height stays the
 * same.
 */
using UnityEngine;
using System;

[Serializable]
public class Fat : MonoBehaviour{
	//Fattens the object 50%
	public virtual void Awake(){
		var originalScale=gameObject.transform.localScale;
		gameObject.transform.localScale=new Vector3(originalScale.x * 1.5f, originalScale.y, originalScale.z * 1.5f);//yummy
	}
}
