using UnityEngine;
using System;

[Serializable]
public class Blue : ColorScript{
	//sets the object color to blue
	public virtual void Awake()
	{	
		ApplyColor(Color.blue);
	}
}
