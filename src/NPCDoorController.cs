/*
 * Destroys a transient object entering this trigger unless its NPC walker started at this door.
 */
using UnityEngine;

[System.Serializable]
public class NPCDoorController : MonoBehaviour
{
	public virtual void OnTriggerEnter(UnityEngine.Collider other)
	{
		if (other.gameObject.tag == "transient")
		{
			var npc = (NPCWalkerController)other.gameObject.GetComponentInChildren(typeof(NPCWalkerController));
			if (npc.startDoor != gameObject)
			{
				Destroy(other.gameObject);
			}
		}
	}
}
