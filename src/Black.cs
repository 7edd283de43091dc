using UnityEngine;
using System;

[Serializable]
public class Black : ColorScript{
	//sets the object color to black
	public virtual void Awake()
	{	
		ApplyColor(Color.black);
	}
}
