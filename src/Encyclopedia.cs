/*
 * Reads the Encyclopedia text resource once into a cached table of named entries, then builds an
 * Entry by merging the properties of each word of a name and following any definition chains.
 */
using UnityEngine;
using System;
using System.Collections;
using Boo.Lang;

[Serializable]
public class Encyclopedia{
	[NonSerialized] public static Hashtable _entries;

	/// <summary>
	/// Merges everything into one shared Entry: "fat goblin" calls Lookup("fat",o) and then
	/// Lookup("goblin",o). Model and sprite come from the first word that has one, while
	/// components, likes and dislikes build up as space-joined lists.
	/// </summary>
	public static Entry Lookup(string words, Entry o)
	{
		if(o==null)
		{
			Debug.Log("--------------------");
			o = new Entry(words);
		}
		string[] names=words.Split(' ');
		
		if(names.Length>1)
		{
			foreach (string name in names) {
				o=Lookup(name,o);
			}
		}
		else
		{	
			Entry c=new Entry(words);
			Hashtable e=entries()[words] as Hashtable;
			if(e!=null)
			{	
			c.d=e;
			}
			else
			{
			Debug.LogError("ERROR:unable to find '"+words+"' in encyclopedia!");
			}
			if(!o.d.Contains("model") && c.d.Contains("model")) o.d["model"]=c.d["model"];
			if(!o.d.Contains("sprite") && c.d.Contains("sprite")) o.AddProperty("sprite",c.d["sprite"]  as string);
			if(!o.d.Contains("sprites") && c.d.Contains("sprites")) o.AddProperty("sprites",c.d["sprites"] as string);
			// The definition is merged into the same Entry after this word's model and sprites are
			// set, so this word's model and sprites win over the definition's.
			if(c.d.Contains("definition")) 
			{
				o=Lookup(c.d["definition"] as string,o);
			}
			if(c.d.Contains("components")) o.AddProperty("components",c.d["components"] as string);
			if(c.d.Contains("likes")) o.AddProperty("likes",c.d["likes"] as string);
			if(c.d.Contains("dislikes")) o.AddProperty("dislikes",c.d["dislikes"] as string);
		}
		return o;
	}

	public static Entry Lookup(string words)
	{
		return Lookup(words,null);
	}
	
	public static Hashtable entries()
	{
		if(_entries!=null) return _entries; 
		
		_entries=new Hash();
		TextAsset file=Resources.Load("Encyclopedia") as TextAsset;
		Hashtable current=new Hash();
		string name=null;
		
		foreach (string rawLine in file.text.Split("\n"[0])) {
			string line=rawLine;
			
			if(line.Length==0)
			{
				continue;
			}
			if(line.StartsWith("//"))
			{
				continue;
			}
			// A '#' line closes the current entry by storing it under the last "name:" line seen,
			// then starts a new empty table.
			if(line.StartsWith("#"))
			{
				if(line.StartsWith("#!ENCYCLOPEDIA")) continue;
				if(!string.IsNullOrEmpty(name))
				{
					_entries[name]=current;
				}
				else
				{
					Debug.LogError("could not save: no name for entry");
				}
				
				current=new Hash();
				name=null;
				
			}
			else
			{
				line=line.Trim();
				if(line.EndsWith(":"))
				{
					name=line.Substring(0,line.Length-1);
				}
				else
				{
					// Only lines with exactly one '=' are kept as key/value pairs.
					string[] parts=line.Split("="[0]);
					if(parts.Length==2)
					{
						current[parts[0]]=parts[1];
					}
				}
			}
			
		}
		
		return _entries;
	}
}
