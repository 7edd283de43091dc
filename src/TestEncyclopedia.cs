/*
 * On Awake, creates the encyclopedia entry named by lookup at this object's position and rotation.
 */
using UnityEngine;
using System;

[Serializable]
public class TestEncyclopedia : MonoBehaviour
{
	public  string lookup;

	public virtual  void Awake()
	{
		Entry ent = Encyclopedia.Lookup(lookup);
		
		GameObject go = ent.CreateObject(transform.position, transform.rotation);
	}
}
