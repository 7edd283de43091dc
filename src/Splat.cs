/*
 * Creates a blood sprite lying flat within one unit of a point on x and z, using the first atlas
 * on the Atlases object that holds the chosen frame, and destroys it after 5 to 6.5 seconds.
 */
using UnityEngine;
using System;

[Serializable]
public class Splat
{
	public static  GameObject bloodSplatter(Vector3 pos)
	{
		GameObject sp = new GameObject("splat");
		sp.transform.Rotate(new Vector3(90,0,0));
		sp.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
		sp.transform.position = pos + new Vector3(UnityEngine.Random.Range(-1.0f,1f), 0, UnityEngine.Random.Range(-1.0f,1f));



		exSprite esp = (exSprite)sp.AddComponent(typeof(exSprite));

		// The integer Range excludes its maximum, so names run from blood 1 to blood 5.
		string spriteName = "blood "+UnityEngine.Random.Range(1, 6);

		Atlases atl = (Atlases)GameObject.Find("Atlases").GetComponent(typeof(Atlases));

		foreach (exAtlas at in atl.atlases) {

			int index = at.GetIndexByName(spriteName);
			if (index >= 0) {
				Debug.Log("found sprite in "+at+" : "+index);
				esp.SetSprite(at, index, false);
				break;
			}
		}

		UnityEngine.Object.Destroy(sp, 5+UnityEngine.Random.Range(0f, 1.5f));

		return sp;
	}
}
