/*
 * On wake, switches the material to the Transparent/Diffuse shader and sets its color's alpha to
 * 0.5, keeping the RGB values.
 */
using Boo.Lang;
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class Transparent : MonoBehaviour
{
	 public virtual void Awake()
	{
		gameObject.renderer.material.shader = Shader.Find("Transparent/Diffuse");
		Color newColor = gameObject.renderer.material.color;
		newColor.a = 0.5f;
		gameObject.renderer.material.color = newColor;
	}

	 public virtual void Main()
	{
	}
}
