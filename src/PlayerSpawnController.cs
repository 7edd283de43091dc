/*
 * Creates the player from prefab at this spawn point, carrying over the active quest, unless a
 * player already exists. It then always posts playerInstantiated with the player, whether new or
 * already present.
 */
using UnityEngine;

[System.Serializable]
public class PlayerSpawnController : MonoBehaviour
{
	public GameObject prefab;
	
	public virtual void Awake()
	{
		if (!PlayerController.player)
		{
			PlayerController.player = (GameObject)Object.Instantiate (prefab, transform.position, transform.rotation);
			PlayerController p = PlayerController.player.GetComponent<PlayerController>();
			p.activeQuest = Quest.activeQuest;
		}
		
		NotificationCenter.DefaultCenter().PostNotification(this, "playerInstantiated", PlayerController.player);
	}

	public virtual void OnDrawGizmos()
	{
		Gizmos.DrawIcon (transform.position, "Spawn.png");
	}

}
