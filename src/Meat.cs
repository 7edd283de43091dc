/*
 * On wake, makes sure an AudioSource exists and loads the hurt clip from Resources; each Hurt
 * message then plays that clip once and spawns one blood splatter.
 */
using Boo.Lang;
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class Meat : MonoBehaviour
{
	public AudioClip hurtSound;

	 public virtual void Awake()
	{
		if (!audio)
		{
			gameObject.AddComponent(typeof(AudioSource));
		}
		hurtSound = Resources.Load("audio/hurt") as AudioClip;
	}

	 public virtual void Hurt(GameObject obj)
	{
		audio.PlayOneShot(hurtSound);
		Splat.bloodSplatter(gameObject.transform.position);
	}

	 public virtual void Main()
	{
	}
}
