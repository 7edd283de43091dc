/*
 * Holds a sender, a name and optional data for a notification; the two-argument constructor leaves
 * data null.
 */
using System;

[Serializable]
public class Notification
{
	public Object sender;
	public string name;
	public Object data;

	public Notification(Object aSender, string aName)
	{
		this.sender = aSender;
		this.name = aName;
		this.data = null;
	}

	public Notification(Object aSender, string aName, Object aData)
	{
		this.sender = aSender;
		this.name = aName;
		this.data = aData;
	}
}
