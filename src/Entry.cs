using UnityEngine;
using System;
using System.Collections;
using Boo.Lang;
using UnityScript.Lang;

[Serializable]
public class Entry{
	
	public string name;//name of the item
	public Hashtable d;//dictionary of all the different properties the item has
	
	public Entry(string words)
	{
		name=words;
		d=new Hash();
	}
	
	//adds item property and defines it using a value
	public virtual void AddProperty(string key, string value)
	{
		if(string.IsNullOrEmpty(d[key] as string)) d[key]=value;
		else d[key]=(string)d[key]+" "+value;
	}
	
	//applies script to item based on its properties
	public virtual void ApplyComponents(GameObject obj)
	{
		if(string.IsNullOrEmpty(d["components"] as string)) return;
		foreach(string c in ((string)d["components"]).Split(" "[0]))
		{
			if(!obj.GetComponent(c)) obj.AddComponent(c);
		}
	}
	
	public virtual void ApplyLikes(GameObject obj)
	{	
		if(!d.Contains("likes")) return;
		foreach(string e in ((string)d["likes"]).Split(" "[0]))
		{
			var parts=e.Split("+"[0]);
			var value=parts[parts.Length-1];
		}
	}
	
	public virtual void ApplyDislikes(GameObject obj)
	{
		if(!d.Contains("dislikes")) return;
		foreach(string e in ((string)d["dislikes"]).Split(" "[0]))
		{
			var parts=e.Split("+"[0]);
			var value=parts[parts.Length-1];
		}
	}
	
	//gets the object's model from the resources folder using the model property, then calls functions to give it its properties 
	public virtual GameObject CreateObject(Vector3 p, Quaternion r)
	{
		
		Debug.Log("creating "+name);
		GameObject obj=null;

		//getting model
		if(!string.IsNullOrEmpty(d["model"] as string) && (string)d["model"]!="null") obj=(GameObject)Resources.Load(d["model"] as string);
		if(!obj)
		{
			if(!string.IsNullOrEmpty(d["sprites"] as string)) obj=(GameObject)Resources.Load("Generic_anim");
			else if(!string.IsNullOrEmpty(d["sprite"] as string)) obj=(GameObject)Resources.Load("Generic");
			else obj=(GameObject)Resources.Load("Null");
		}
		
		//instantiating
		GameObject created=(GameObject)UnityEngine.Object.Instantiate(obj, p, r);
		
		//applying sprites
		if(!string.IsNullOrEmpty(d["sprites"] as string))
		{
			Debug.Log("setting sprites to "+d["sprites"],created);
			var c=created.GetComponentInChildren(typeof(SpriteController)) as SpriteController;
			c.LoadAnimations(d["sprites"] as string);
			c.Play("move");
		}
		else if(!string.IsNullOrEmpty(d["sprite"] as string))//applying single sprites
		{
			
			Debug.Log("setting sprite to "+d["sprite"],created);
			var sprite=created.GetComponentInChildren(typeof(exSprite)) as exSprite;
			var atlases=(GameObject.Find("Atlases").GetComponent(typeof(Atlases)) as Atlases);
		
			string s=d["sprite"] as string; //a range is picked once, for every atlas
			//finding atlas atlasus
			foreach(exAtlas atlas in atlases.atlases)
			{	
				if(s.Contains("["))
				{
					//if sprite is randomized
					int start=(s.IndexOf("[") +1);
					string range=s.Substring(start,s.IndexOf("]")-start);
					
					int dots=range.IndexOf("..");
					int min=int.Parse(range.Substring(0,dots));
					int max=int.Parse(range.Substring(dots+2));
					
					s=s.Substring(0,start-1) + UnityEngine.Random.Range(min,max+1);
					Debug.Log("sprite name is: '"+s+"'");
					
				}
				int index=atlas.GetIndexByName(s);
				if(index>=0)
				{
					Debug.Log("found sprite in "+atlas+" : "+ index);
					sprite.SetSprite(atlas,index,false);
					break;
				}
			}
		}
		else if(string.IsNullOrEmpty(d["model"] as string)) Debug.LogError("no model",created);
		
		//final procedures		
		created.name=this.name;
		ApplyComponents(created);
		ApplyLikes(created);
		ApplyDislikes(created);
		return created;
	}
	
	//actually places object
	public virtual void PlaceObject(GameObject obj)
	{
		var room=GameObject.FindWithTag("room");
		((room.GetComponent(typeof(RoomScript))) as RoomScript).PlaceObject(obj);
	}
}
