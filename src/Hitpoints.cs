/*
 * Holds current and maximum hit points, both starting at 3; health is low below half the maximum,
 * so at 1 but not at 2.
 */
using Boo.Lang;
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class Hitpoints : MonoBehaviour
{
	public float currentHP;
	public float maxHP;

	 public virtual void Awake()
	{
		setHP(3f);
	}

	public virtual void setHP(float val)
	{
		currentHP = val;
		maxHP = val;
	}

	public virtual bool lowHealthCheck()
	{
		return currentHP < maxHP / 2;
	}
}
