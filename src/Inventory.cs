using UnityEngine;
using System.Collections;

public class Inventory : MonoBehaviour
{
	public Hashtable items;
	private bool displaying;
	private int selectedButtonIndex = -1;
	
	public void Awake () {
		items = new Hashtable();
	}
	
	public void addItem(string item, int n){
	  // Absent keys read as null, so the first add stores n and later adds sum onto it.
	  if(items[item] != null)	items[item] = (int)items[item] + n;
	  else items[item]=n;
	}
	
	public void addItem(string item){
	  addItem(item,1);
	}
	
	public int itemCount(string item){
	  return items[item] != null ? (int)items[item] : 0;
	}
	
	public void OnGUI(){
	  if(!displaying) return;
	  // The group height grows by 20 pixels per item, which matches each button's row.
	  Rect r = new Rect(120,10,100,(items.Keys.Count * 20)  );
	  GUI.BeginGroup(r);
	  GUIStyle boxStyle = GUI.skin.box;
	  boxStyle.wordWrap = true;
	  boxStyle.focused.textColor = Color.red;
	  boxStyle.hover.textColor = Color.blue;
	  if(items.Keys.Count!=0){
	    GUIStyle buttonStyle = GUI.skin.button;
	    buttonStyle.normal.textColor = Color.white;
	    buttonStyle.focused.textColor = Color.red;
	    buttonStyle.hover.textColor = Color.yellow;
	    int i=0;
	    foreach (object item in items.Keys) {
	      GUI.SetNextControlName ("button"+i);
	      string s =  "" + itemCount((string)item) + " " + item;
	      if(GUI.Button(new Rect(0, i*20, r.width, 20), s ,buttonStyle)){
	        didChooseOption(i);
	      }
	      i++;
	    }
	    GUI.FocusControl("button" + selectedButtonIndex);
	  }
	  GUI.EndGroup();
	}
	
	public void Update () {
      if(!displaying) return;
	  if(items.Keys.Count!=0){
	    if     (Input.GetKeyDown("down")) selectedButtonIndex++;
	    else if(Input.GetKeyDown("up"))   selectedButtonIndex--;
	    // After Display sets -1, the first frame with items and no key wraps it to the last item:
	    // with three items it becomes 2, and pressing down then wraps it to 0.
	    if(selectedButtonIndex<0) selectedButtonIndex = items.Keys.Count-1;
	    if(selectedButtonIndex>items.Keys.Count-1) selectedButtonIndex = 0;
	  }
	  // With no items, the index stays at -1 and is passed on as it is.
	  if(Input.GetButtonDown("Fire1")) didChooseOption(selectedButtonIndex);
	  if(Input.GetButtonDown("Fire2")) Dismiss();
	}
	
	public void didChooseOption(int opt){
		Debug.Log("chose " + opt);
	}
	public void Display(){
		// Game time stops while the menu shows, but Update still reads keys, and Dismiss restores
		// the time scale.
		Time.timeScale = 0;
		selectedButtonIndex = -1;
		displaying = true;
	}
	public void Dismiss(){
		Time.timeScale = 1;
		displaying = false;
	}
}
