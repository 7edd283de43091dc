/*
 * Posts a Notification as a message named after it to every live GameObject; objects without a
 * method of that name ignore it. The one center lives on its own GameObject, made on first use and
 * kept across loads.
 */
using UnityEngine;

[System.Serializable]
public class NotificationCenter : MonoBehaviour
{
	[System.NonSerialized]
	private static NotificationCenter defaultCenter;

	public static NotificationCenter DefaultCenter()
	{
		if (!defaultCenter)
		{
			GameObject obj = new GameObject("Default Notification Center");
			defaultCenter = (NotificationCenter) obj.AddComponent(typeof(NotificationCenter));
			DontDestroyOnLoad(obj);
		}
		return defaultCenter;
	}

	public virtual void PostNotification(object aSender, string aName, object aData)
	{
		Notification notification = new Notification(aSender, aName, aData);
		foreach (GameObject obj in FindObjectsOfType(typeof(GameObject)))
		{
			if (obj) obj.SendMessage(aName, notification, SendMessageOptions.DontRequireReceiver);
		}
	}
}
