/*
 * Pauses the game behind a centered menu that takes an encyclopedia entry name, then on okay
 * creates and places that entry's object; both buttons restore normal time and remove the menu.
 */
using Boo.Lang;
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class EncyclopediaMenu : MonoBehaviour
{
	public Rect rect;
	public string text;
	public string entryString = string.Empty;
	[System.NonSerialized]
	public static int buttonHeight = 20;

	public static void Show()
	{
		var menu = new GameObject("EncyclopediaMenu");
		int menuWidth = 280;
		int menuHeight = buttonHeight * 9;
		// For example, on a 1280x720 screen the 280x180 menu sits at (500, 270).
		var menuRect = new Rect((Screen.width - menuWidth) / 2, (Screen.height - menuHeight) / 2, menuWidth, menuHeight);
		var script = (EncyclopediaMenu) menu.AddComponent(typeof(EncyclopediaMenu));
		script.rect = menuRect;
		script.text = "Encyclopedia";
		Time.timeScale = 0f;
	}

	public virtual string labelField(Rect rect, string text, int length, string labelText)
	{
		// A quarter of the row is the label and three quarters the text field, so a 280-wide row
		// gives 70 and 210.
		float col = rect.width / 4;
		GUI.Box(new Rect(rect.x, rect.y, col, rect.height), labelText);
		return GUI.TextField(new Rect(rect.x + col, rect.y, col * 3, rect.height), text, length);
	}

	 public virtual void OnGUI()
	{
		var curY = ( 0);
		// Each call returns the next full-width row and advances curY, so the order of calls below
		// sets the top-to-bottom order of the controls.
		System.Func<Rect> buttonRect = delegate() {
			var next = new Rect(0, curY, this.rect.width, buttonHeight);
			curY += buttonHeight;
			return next;
		};
		GUI.BeginGroup(rect);
		GUI.Box(buttonRect(), text);
		entryString = labelField(buttonRect(), entryString, 25, "create");
		if (GUI.Button(buttonRect(), "cancel"))
		{
			Time.timeScale = 1f;
			Destroy(gameObject);
		}
		if (GUI.Button(buttonRect(), "okay"))
		{
			var entry = Encyclopedia.Lookup(entryString);
			var obj = entry.CreateObject(Vector3.zero, Quaternion.identity);
			entry.PlaceObject(obj);
			Time.timeScale = 1f;
			Destroy(gameObject);
		}
		GUI.EndGroup();
	}

	 public virtual void Main()
	{
	}
}
