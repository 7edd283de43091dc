/*
 * Pauses the training run behind a centered menu and saves the running time scale, so export,
 * start or restart and resume can restore it. Show sizes the menu for four rows, or five once the
 * training controller is initialized. OnGUI draws the title and buttons top to bottom each frame.
 * The settings button hands off to SettingsMenu without restoring time.
 */
using Boo.Lang;
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class PauseMenu : MonoBehaviour
{
	public Rect rect;
	public string text;
	[System.NonSerialized]
	private static float savedTimeScale;

	public static void Show()
	{
		var menu = new GameObject("PauseMenu");
		int buttonCount = 4;
		TrainingController controller = TrainingController.sharedController();
		if (controller.initialized) { buttonCount = 5; };
		int menuWidth = 120;
		// Rows are 20 pixels, so an initialized controller gives five rows, 100 pixels high.
		int menuHeight = 20 * buttonCount;
		var menuRect = new Rect((Screen.width - menuWidth) / 2, (Screen.height - menuHeight) / 2, menuWidth, menuHeight);
		var script = (PauseMenu) menu.AddComponent(typeof(PauseMenu));
		script.rect = menuRect;
		script.text = "Paused";
		if (Time.timeScale > 0) savedTimeScale = Time.timeScale; // opened over a paused game (settings cancelled) it keeps the running scale
		Time.timeScale = 0f;
	}

	 public virtual void OnGUI()
	{
		var buttonHeight = ( 20);
		var curY = ( 0);
		var controller = TrainingController.sharedController();
		System.Func<Rect> buttonRect = delegate() {
			var next = new Rect(0, curY, this.rect.width, buttonHeight);
			curY += buttonHeight;
			return next;
		};
		GUI.BeginGroup(rect);
		GUI.Box(buttonRect(), text);
		if (GUI.Button(buttonRect(), "export graph"))
		{
			var colony = TrainingController.sharedController();
			var generations = colony.populations[0].generations;
			var value = Chart.exportChart(generations);
			// The settings text is appended only when generations is non-null.
			if (generations != null) { value += colony.exportSettings(); };
			BrainOutputWindow.Alert(value);
			Time.timeScale = savedTimeScale;
			Destroy(gameObject);
		}
		if (GUI.Button(buttonRect(), "settings"))
		{
			// Time stays at zero; SettingsMenu's start or cancel sets the scale afterwards.
			Destroy(gameObject);
			SettingsMenu.Show();
		}
		var label = ( (!controller.initialized ? "start" : "restart"));
		if (GUI.Button(buttonRect(), label))
		{
			Time.timeScale = savedTimeScale;
			controller.Reset(); // restart clears the running generation first, as the settings menu's start does
			controller.Go();
			Destroy(gameObject);
		}
		// The short-circuit means the resume button is neither drawn nor given a row until the
		// controller is initialized.
		if (controller.initialized && GUI.Button(buttonRect(), "resume"))
		{
			Time.timeScale = savedTimeScale;
			Destroy(gameObject);
		}
		GUI.EndGroup();
	}

	 public virtual void Main()
	{
	}
}
