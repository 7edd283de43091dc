/*
 * Builds static pools of prop names, prop adjectives, enemy names and enemy adjectives, then rolls
 * the list of name strings a room should hold. seedPools must run before randomObjects, because
 * randomObjects reads floorPool, which seedPools fills with a random subset of canonicalPool.
 * Reset nulls every pool again. extendFrom moves entries out of one pool into another, so a name
 * given to the floor is gone from its source.
 */
using System;
using Boo.Lang;
using UnityEngine;
using UnityScript.Lang;
using Array = UnityScript.Lang.Array;
using Random = UnityEngine.Random;

[Serializable]
public class ObjectPlacement
{
	[NonSerialized]
	public static Pool canonicalPool;
	[NonSerialized]
	public static Pool unusedPool;
	
	[NonSerialized]
	public static Pool levelPool;
	[NonSerialized]
	public static Pool floorPool;
	
	public static void Reset ()
	{
		canonicalPool = null;
		unusedPool = null;
		levelPool = null;
		floorPool = null;
	}
	
	public static void seedPools ()
	{
		Array fuzzable = new string[] {"cube", "cylinder", "sphere", "dog", "chair", "table", "bed", "mushroom", "grass"};
		Array fuzzyable = new string[] {"red", "blue", "flaming", "frozen"};
		Array mobable = new string[] {"hopper", "bat", "patroller", "dog", "bandit", "hunter"};
		Array mobFuzzyable = new string[] {"angry", "large", "small", "frozen"};
		
		// THE LIBRARY OF SOULS (AND STUFF)
		canonicalPool = new Pool (fuzzable, fuzzyable, mobable, mobFuzzyable);
		// Both fields refer to the same Pool, so items moved out of unusedPool are gone from
		// canonicalPool too.
		unusedPool = canonicalPool;
		
		floorPool = new Pool (null, null, null, null);
		// With the default counts the floor gets 3 props, 1 prop adjective, 2 enemies and 1 enemy
		// adjective.
		floorPool.extendFrom (unusedPool);
	}
	
	public static Array randomObjects ()
	{
		Pool pool = floorPool;
		
		Array toPlace = new Array ();
		
		// placements
		int i;
		string str;
		string mystr;
		// Props are drawn with replacement, so both picks can be the same name.
		for (i = 0; i < 2; i++) 
		{
			str = (string)pool.objects[Random.Range(0, pool.objects.length)];
			mystr = str;
			// Two of the ten values 0 to 9 pass, so an adjective is added 20% of the time, as in
			// "red chair".
			if (Random.Range (0, 10) < 2)
			{
				mystr = pool.adjectives[Random.Range(0, pool.adjectives.length)] + " " + mystr;
			}
			
			toPlace.Push (mystr);
		}
		
		// now for enemies
		Array roomEnemies = new Array();
		roomEnemies = roomEnemies.Concat (pool.enemies);
		
		// Weighted table of how many of one enemy type to place: 1 comes up 5 times in 19, 0 comes
		// up 3 times, and the most is 6.
		Array placementArray = new int[] {0,0,0,1,1,1,1,1,2,2,2,2,3,3,3,4,4,5,6};
		
		int monsPlacementQty;
		
		for (i = 0; i < Mathf.Min(3, roomEnemies.length); i++)	// up to 3 enemy types in a given room
		{
			monsPlacementQty = (int)placementArray [Random.Range (0, placementArray.length)];
			
			str = (string)roomEnemies[Random.Range (0, roomEnemies.length)];
			// Removing the chosen name keeps one enemy type from being picked twice for the same
			// room.
			roomEnemies.Remove (str);
			mystr = str;
			if (Random.Range (0, 10) < 2)
			{
				mystr = pool.enemyAdjectives[Random.Range(0, pool.enemyAdjectives.length)] + " " + mystr;
			}
			for (int j = 0; j < monsPlacementQty; j++)
			{
				toPlace.Push (mystr);
			}
		}
		
		return toPlace;
	}
}

[Serializable]
public class Pool
{
	public Array objects;
	public Array adjectives;
	
	public Array enemies;
	public Array enemyAdjectives;
	
	public Pool (Array objs, Array adjs, Array e, Array ea)
	{
		// Null arrays become empty ones so extendFrom can Push into a pool built from nulls, as
		// floorPool is.
		if (objs == null)
			objs = new Array ();
		if (adjs == null)
			adjs = new Array ();
		if (e == null)
			e = new Array ();
		if (ea == null)
			ea = new Array ();
		
		objects = objs;
		adjectives = adjs;
		enemies = e;
		enemyAdjectives = ea;
	}
	
	public virtual void extendFrom (Pool pool, int numObjs, int numAdjs, int numEnemies, int numEAdjs)
	{
		// Only the prop and adjective counts are checked; when either is short, nothing moves and
		// an error is logged.
		if (pool.objects.length < numObjs || pool.adjectives.length < numAdjs)
			Debug.LogError ("not enough objects left in the pool to extend");
		else
		{
			int r;
			int i;
			
			for (i = 0; i < numObjs; i++)
			{
				r = Random.Range(0, pool.objects.length);
				objects.Push (pool.objects[r]);
				pool.objects.RemoveAt (r);
			}
			for (i = 0; i < numAdjs; i++)
			{
				r = Random.Range(0, pool.adjectives.length);
				adjectives.Push (pool.adjectives[r]);
				pool.adjectives.RemoveAt (r);
			}
			for (i = 0; i < numEnemies; i++)
			{
				r = Random.Range(0, pool.enemies.length);
				enemies.Push (pool.enemies[r]);
				pool.enemies.RemoveAt (r);
			}
			for (i = 0; i < numEAdjs; i++)
			{
				r = Random.Range(0, pool.enemyAdjectives.length);
				enemyAdjectives.Push (pool.enemyAdjectives[r]);
				pool.enemyAdjectives.RemoveAt (r);
			}
		}
	}
	
	public virtual void extendFrom (Pool pool)
	{
		extendFrom (pool, 3, 1, 2, 1);
	}
}
