/*
 * Edits the training controller's organism count, run length and three run-mode flags in a
 * centered menu while time is stopped. Show copies the current values in through loadSettings, and
 * each frame the fields edit local copies as strings and bools. Only start writes them back
 * through saveSettings, then resets the controller, sets double speed and starts it. Cancel
 * discards the edits, and either reopens the pause menu or resumes at double speed.
 */
using Boo.Lang;
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class SettingsMenu : MonoBehaviour
{
	public Rect rect;
	public string text;
	public string numOrganismsString;
	public string runLengthString;
	public bool doTraining;
	public bool doHybridTraining;
	public bool doCompetitiveRun;
	[System.NonSerialized]
	public static int buttonHeight = 20;

	 public SettingsMenu()
	{
		numOrganismsString = string.Empty; runLengthString = string.Empty;
	}

	public static void Show()
	{
		var menu = new GameObject("SettingsMenu");
		int menuWidth = 180;
		int menuHeight = buttonHeight * 9;
		// For example, on a 1280x720 screen the 180x180 menu sits at (550, 270).
		var menuRect = new Rect((Screen.width - menuWidth) / 2, (Screen.height - menuHeight) / 2, menuWidth, menuHeight);
		var script = (SettingsMenu) menu.AddComponent(typeof(SettingsMenu));
		// Values are loaded before the first OnGUI, so the fields open showing the controller's
		// current settings.
		script.loadSettings();
		script.rect = menuRect;
		script.text = "Settings";
		Time.timeScale = 0f;
	}

	public virtual string labelField(Rect rect, string text, int length, string labelText)
	{
		// The label takes two thirds and the field one third, so a 180-wide row gives 120 and 60.
		float col = rect.width / 3;
		GUI.Box(new Rect(rect.x, rect.y, col * 2, rect.height), labelText);
		return GUI.TextField(new Rect(rect.x + col * 2, rect.y, col, rect.height), text, length);
	}

	public virtual void loadSettings()
	{
		TrainingController controller = TrainingController.sharedController();
		// Joining with an empty string turns the numbers into editable text.
		numOrganismsString = string.Empty + controller.numOrganisms;
		runLengthString = string.Empty + controller.runLength;
		doTraining = controller.doTraining;
		doHybridTraining = controller.doHybridTraining;
		doCompetitiveRun = controller.doCompetitiveRun;
	}

	public virtual void saveSettings()
	{
		TrainingController controller = TrainingController.sharedController();
		// Text is parsed only here, so whatever was typed reaches the controller only when start
		// is pressed.
		controller.numOrganisms = UnityBuiltins.parseInt(numOrganismsString);
		controller.runLength = UnityBuiltins.parseFloat(runLengthString);
		controller.doTraining = doTraining;
		controller.doHybridTraining = doHybridTraining;
		controller.doCompetitiveRun = doCompetitiveRun;
	}

	 public virtual void OnGUI()
	{
		var curY = ( 0);
		var controller = TrainingController.sharedController();
		System.Func<Rect> buttonRect = delegate() {
			var next = new Rect(0, curY, this.rect.width, buttonHeight);
			curY += buttonHeight;
			return next;
		};
		GUI.BeginGroup(rect);
		GUI.Box(buttonRect(), text);
		numOrganismsString = labelField(buttonRect(), numOrganismsString, 5, "# organisms");
		runLengthString = labelField(buttonRect(), runLengthString, 10, "run length");
		doTraining = GUI.Toggle(buttonRect(), doTraining, "Do traditional training");
		doHybridTraining = GUI.Toggle(buttonRect(), doHybridTraining, "Do hybrid training");
		doCompetitiveRun = GUI.Toggle(buttonRect(), doCompetitiveRun, "Do competitive run");
		if (GUI.Button(buttonRect(), "cancel"))
		{
			Destroy(gameObject);
			// Cancel before any run returns to the pause menu with time still stopped; during a
			// run it resumes at the double speed that start uses.
			if (!controller.initialized) { PauseMenu.Show(); } else { Time.timeScale = 2f; };
		}
		if (GUI.Button(buttonRect(), "start"))
		{
			// Edits are written back before Reset and Go run, so both see the new values.
			saveSettings();
			controller.Reset();
			Time.timeScale = 2f;
			controller.Go();
			Destroy(gameObject);
		}
		GUI.EndGroup();
	}

	 public virtual void Main()
	{
	}
}
