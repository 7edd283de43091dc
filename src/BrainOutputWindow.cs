/// <summary>
/// Shows a text message in a screen-centred 320x240 IMGUI box with a close button. Alert creates a
/// GameObject that carries this component and sets its rect and text; OnGUI then draws them on each
/// GUI pass until the button destroys the object.
/// </summary>
[System.Serializable]
public class BrainOutputWindow : UnityEngine.MonoBehaviour{
	public UnityEngine.Rect rect = default(UnityEngine.Rect);
	public string text;
	public static UnityEngine.GameObject Alert (string str) {
		UnityEngine.GameObject go = new UnityEngine.GameObject("output");
		int width = 320;
		int height = 240;
		// Centring uses integer division; for example, a 1024x768 screen places the box at
		// 352,264. The rect is computed once, so later screen resizes do not move it.
		UnityEngine.Rect rect = new UnityEngine.Rect(
			(UnityEngine.Screen.width-width)/2,
			(UnityEngine.Screen.height-height)/2,
			width,
			height);
		BrainOutputWindow win = (BrainOutputWindow)go.AddComponent(typeof(BrainOutputWindow));
		win.rect = rect;
		win.text = str;
		return go;
	}
	
	public void OnGUI () {
		UnityEngine.GUI.BeginGroup(rect);
		// The bottom 20 pixels of the box are left for the close button.
		UnityEngine.GUI.TextArea(new UnityEngine.Rect(0,0,rect.width,rect.height-20), text);
		if (UnityEngine.GUI.Button(new UnityEngine.Rect(0,rect.height-20,rect.width,20),"close"))
			UnityEngine.Object.Destroy(gameObject);
		UnityEngine.GUI.EndGroup();
	}
	public virtual void Main (){
	}
}
