/*
 * Shows one modal speech bubble above a world object, optionally with answer buttons, and freezes
 * game time while it is open. MakeSpeechBubble creates the bubble, stores the text, options and
 * callback, and sets Time.timeScale to 0. OnGUI draws the bubble and Update moves the keyboard
 * selection and watches Fire1. didChooseOption destroys the bubble, sets time scale back to 1 and
 * runs the callback with the chosen index.
 */
using UnityEngine;
using System;

[Serializable]
public class SpeechScript : MonoBehaviour
{
	[NonSerialized]
	public static GameObject activeDialog; // only one 
	public  Rect bubbleRect;

	// std bubble stuff
	public  string text;

	// menu stuff
	public  UnityScript.Lang.Array options;
	public  Boo.Lang.ICallable callback;
	int selectedButtonIndex = -1;

	public static  void MakeSpeechBubble(GameObject obj, string str, UnityScript.Lang.Array opts, Boo.Lang.ICallable callback)
	{
		GameObject bObj = new GameObject("speechBubble");
		activeDialog = bObj;

		int width = 120;
		int height = 80;
		Vector3 scr = Camera.main.WorldToScreenPoint(obj.transform.position);
		// Centres the 120-wide box on the object's screen x: at x 400 the box starts at 340.
		// Screen y counts from the bottom and GUI y from the top: the box ends 20 above the object.
		Rect bRect = new Rect(scr.x-(width/2), Screen.height-scr.y-height-20, width, height);
		SpeechScript bubble = (SpeechScript)bObj.AddComponent(typeof(SpeechScript));
		bubble.bubbleRect = bRect;
		bubble.text = str;
		bubble.options = opts;
		bubble.callback = callback;

		Time.timeScale = 0f;
	}


	
	public static  void MakeSpeechBubble(GameObject obj, string str)
	{
		MakeSpeechBubble(obj, str, null, null);

	}

	public virtual  void OnGUI()
	{
		Rect r = bubbleRect;
		Rect opRect = new Rect(0, 0, bubbleRect.width, bubbleRect.height);
		// Each option adds a 20-pixel row: three options make the group 140 high, with buttons at
		// y 80, 100 and 120.
		if (options != null) r.height += options.length * 20;

		GUI.BeginGroup(r);

		GUIStyle boxStyle = GUI.skin.box;
		boxStyle.wordWrap = true;
		boxStyle.focused.textColor = Color.red;
		boxStyle.hover.textColor = Color.blue;
		GUI.TextArea(opRect, text, boxStyle);

		if (options != null) {
			boxStyle = GUI.skin.button;
			boxStyle.normal.textColor = Color.white;
			boxStyle.focused.textColor = Color.red;
			boxStyle.hover.textColor = Color.yellow;

			for (int i = 0; i < options.length; i++) 
			{
				GUI.SetNextControlName("button"+i);
				if ((bool)Boo.Lang.Runtime.RuntimeServices.Invoke(typeof(GUI), "Button", new object[] { new Rect(0, opRect.height + i*20, r.width, 20), options[i], boxStyle }))
				{
					didChooseOption(i);
				}
			}
			
			// At the starting index of -1 no control is named button-1, so nothing is focused
			// until an arrow key is pressed.
			GUI.FocusControl("button"+selectedButtonIndex);
		
		}

		GUI.EndGroup();
	}

	public virtual  void Update()
	{
		if (options != null && (Input.GetKeyDown("down") || Input.GetKeyDown("up"))) {
			if (Input.GetKeyDown("down")) selectedButtonIndex ++;
			else if (Input.GetKeyDown("up")) selectedButtonIndex --;

			if (selectedButtonIndex < 0) selectedButtonIndex = options.length-1;
			if (selectedButtonIndex > (options.length-1)) selectedButtonIndex = 0;
		}

		if (Input.GetButtonDown("Fire1")) didChooseOption(selectedButtonIndex);
	}

	public virtual  void didChooseOption(int opt)
	{
		UnityEngine.Object.Destroy(gameObject);
		activeDialog = null;
		Time.timeScale = 1f;

		// Fire1 with index -1 closes the bubble without calling back. The callback runs after the
		// close, so a bubble it opens stays the active one.
		if (options != null) {
			if (opt >= 0) Debug.Log("chose "+options[opt]);
			if (opt >= 0) callback.Call(new object[] { opt });
		}
	}
	
}
