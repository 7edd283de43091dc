using UnityEngine;
using System;

[Serializable]
public class Cold : MonoBehaviour{
	//experimental class for temperature changeable items

	public virtual void Awake(){
	}
}
