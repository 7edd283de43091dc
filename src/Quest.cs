/*
 * Holds a fetch quest as an item name and a count, and keeps one shared active quest. randomQuest
 * rolls a new one.
 */
using System;
using Boo.Lang;
using UnityEngine;
using UnityScript.Lang;
using Array = UnityScript.Lang.Array;
using Random = UnityEngine.Random;

[Serializable]
public class Quest
{
	// singleton
	[NonSerialized]
	public static Quest activeQuest;
	public bool active;
	
	public int count;
	public string itemTarget;
	public string enemyTarget;
	
	public static Quest randomQuest () 
	{
		Array fuzzable = new string[] {"herb", "gear", "potion", "rock"};
		Array fuzzyable = new string[] {"red", "blue", "big", "small", "rusty", "shiny", "black", "white"};
		
		Quest q = new Quest();
		// The upper bound is exclusive, so count is 1 to 7.
		q.count = Random.Range(1, 8);
		string str = (string)fuzzable[Random.Range (0, fuzzable.length)];
		// Each of three passes puts an adjective in front with a 30% chance, so a name carries up
		// to three adjectives, which may repeat, as in "shiny red herb".
		for (int i = 0; i < 3; i++)
		{
			if (Random.Range (0, 10) < 3)
			{
				str = fuzzyable [Random.Range(0, fuzzyable.length)] + " " + str;
			}
		}
		q.itemTarget = str;
		q.active = true;
		
		return q;
	}
	
	public virtual void complete ()
	{
		Inventory inv = (PlayerController.player.GetComponent<Inventory>());
		// Adding a negative count takes the quest items out of the inventory before both quest
		// references are cleared.
		inv.addItem (itemTarget, -count);
		
		PlayerController pc = (PlayerController.player.GetComponent<PlayerController>());
		pc.activeQuest = null;
		
		activeQuest = null;
	}
}
