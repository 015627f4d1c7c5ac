/*
 * Toggles between two control schemes, saving the choice in PlayerPrefs and reloading the scene so
 * Awake activates the matching controller object.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChangeControl : MonoBehaviour {
	
	public string selectedCtrl;
	public GameObject[] Ctrls;
	static Dictionary<string, int> dx;
	static Dictionary<string, int> dy;
	
	void Awake() {

		// With no saved value, tilt is used.
		selectedCtrl = (PlayerPrefs.GetString("Controller", "isTilt"));

		SetSelectedControl();
	}
	
	void Start () {
		
	}
	
	void Update () {
		if(CrossPlatformInput.GetButtonDown("ChangeCtrls")) {
			// A saved value matching neither case is written back unchanged.
			switch(selectedCtrl) {
			case "isTilt":
				selectedCtrl = "isAnalog";
				break;
				
			case "isAnalog":
				selectedCtrl = "isTilt";
				break;
			}
			
			PlayerPrefs.SetString("Controller", selectedCtrl);
			Application.LoadLevelAsync(Application.loadedLevelName);
		}
	}
	
	private void SetSelectedControl () {
		switch(selectedCtrl) {
		case "isTilt":
			// Ctrls needs at least two entries: index 0 for tilt, index 1 for analog.
			Ctrls[0].SetActive(true);
			Ctrls[1].SetActive(false);
			break;

		case "isAnalog":
			Ctrls[0].SetActive(false);
			Ctrls[1].SetActive(true);
			break;
		}
	}
}
