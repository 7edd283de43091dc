/*
 * On wake, fills a 12 by 12 grid of LeviLiquid prefab drops spaced 0.2 units apart around this
 * object at z 0, each on layer 10 and parented here.
 */
using Boo.Lang;
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class SinLiquid : MonoBehaviour
{
	[System.NonSerialized]
	public static int layer = 10;

	 public virtual void Awake()
	{
		Debug.Log("*** LIQUID ***");
		int r = 6;
		GameObject prefab = (GameObject) Resources.Load("LeviLiquid");
		Vector3 pos = transform.position;
		// x and y run from -6 to 5, so the drops span -1.2 to +1.0 units from the centre.
		for (int x = -r; x < r; x++)
		{
			for (int y = -r; y < r; y++)
			{
				var drop = (GameObject) Instantiate(prefab, new Vector3(pos.x + x * 0.2f, pos.y + y * 0.2f, 0f), transform.rotation);
				drop.layer = SinLiquid.layer;
				drop.transform.parent = gameObject.transform;
			}
		}
	}

	 public virtual void OnCollisionEnter(Collision collisionInfo)
	{
		Debug.Log("do I even collide?");
	}

	 public virtual void Main()
	{
	}
}
