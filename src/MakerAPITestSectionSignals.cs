/*
 * Builds one button per AppModeSignal value and sends that signal to the api when it is clicked.
 * Each enable destroys the buttons from the last build and creates them again, so the buttons
 * follow the enum's current values.
 */
using UnityEngine;
using UnityEngine.UI;

public class MakerAPITestSectionSignals : MakerAPITestSection {

	#region Public Methods
	public Button buttonPrefab;
	#endregion

	#region Private Methods
	/// <summary>
	/// Buttons from the last AdjustUI call, kept so the next rebuild can remove them; null before
	/// the first enable.
	/// </summary>
	Button[] buttons;
	#endregion

	protected override void OnEnable() {
		base.OnEnable();
		AdjustUI();
	}

	protected override void OnDisable() {
		base.OnDisable();
	}

	void AdjustUI() {
		if (buttons != null) {
			foreach (Button button in buttons) {
				if (button != null) {
					button.onClick.RemoveAllListeners();
					Destroy(button.gameObject);
				}
			}
		}

		// The array is sized from the enum, and each index is read back through GetValue, so a
		// button exists for every declared value.
		int length = System.Enum.GetValues(typeof(AppModeSignal)).Length;
		buttons = new Button[length];
		for (int i = 0; i < length; i++) {
			AppModeSignal signal = (AppModeSignal)System.Enum.GetValues(typeof(AppModeSignal)).GetValue(i);
			string signalName = signal.ToString();

			Button button = Instantiate<Button>(buttonPrefab, transform);
			button.transform.localScale = Vector3.one;
			button.name = signalName;
			button.GetComponentInChildren<Text>().text = signalName;
			// signal is declared inside the loop body, so each lambda captures its own value and
			// each button sends a different signal.
			button.onClick.AddListener(()=> { HandleButton(signal); });

			buttons[i] = button;
		}
	}

	void HandleButton(AppModeSignal signal) {
		api.SendAppModeSignal(signal);
	}

}
