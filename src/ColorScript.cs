using UnityEngine;
using System;

[Serializable]
public class ColorScript : MonoBehaviour{
	//base component for color changes
	public virtual void ApplyColor(Color c)
	{//since we dont want to mess with the transparency of whatever this is on, we adopt it from the current color
		if(gameObject.renderer)
		{
			c.a=gameObject.renderer.material.color.a;
			gameObject.renderer.material.color=c;
		}	
	}
}
