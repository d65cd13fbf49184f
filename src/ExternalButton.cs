/*
 * Turns a clickable button model into a serial command. Start composes a scene path and a command
 * code from the names of the object, its parent and its grandparent. Mouse down swaps the "solto"
 * child for "pressionado" and sends the code; mouse up swaps them back.
 */
using UnityEngine;

public class ExternalButton : MonoBehaviour {
	private GameObject released;
	private GameObject pressed;

	public string path;
	public string code;
	private SerialPortCommunications serial;
	private CommunicationsTranslator translator;
	
	void Start () {
		serial = GameObject.Find("Main Object").GetComponent<SerialPortCommunications>();
		translator = serial.translator;
		path = gameObject.name;
		// Tracing names "Up" under "F03" under "PanelR": code goes "u", then "03u", then
		// press_external+"03u". Side "r" becomes "d", giving "d"+press_external+"03u".
		code = path.Substring(0,1).ToLower();
		GameObject parent = gameObject.transform.parent.gameObject;
		path = parent.name + "/" + path;
		code = parent.name.Substring(parent.name.Length -2) + code;
		code = CommunicationsTranslator.press_external + code;

		GameObject grandparent = parent.transform.parent.gameObject;
		path = grandparent.name + "/" + path;
		// Only "r" and "l" are remapped; any other last letter is used as it is.
		string side = grandparent.name.Substring(grandparent.name.Length-1).ToLower();
		switch (side) {
			case "r":
				side = "d";
				break;
			case "l":
				side = "e";
				break;
		}
		code = side + code;
		released = GameObject.Find(path + "/solto");
		pressed = GameObject.Find(path + "/pressionado");
	}

	string RecursivePathCompose(GameObject start, string root_object_name) {
		string path = start.name;
		GameObject parent = gameObject.transform.parent.gameObject;
		do {
			path = parent.name + "/" + path;
			parent = parent.transform.parent.gameObject;
		} while(parent.name != root_object_name);
		return path;
	}

	void OnMouseDown() {
		pressed.SetActive(true);
		released.SetActive(false);
		// Only the press sends a code; the release just restores the visuals.
		serial.Write(code);
	}
	
	void OnMouseUp() {
		pressed.SetActive(false);
		released.SetActive(true);
	}
}
