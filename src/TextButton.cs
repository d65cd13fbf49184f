/*
 * Clickable cabin button that sends its code through the scene's SerialPortCommunications. Colour
 * shows its state: green while activated, gray on hover otherwise, white at rest.
 */
using UnityEngine;

public class TextButton : MonoBehaviour {
	public string code;
	private bool listed;
	private bool activated;
	public void activate() {
		renderer.material.color = Color.green;
		activated = true;
	}
	public void deactivate() {
		renderer.material.color = Color.white;
		activated = false;
	}

	void OnMouseDown() {
		Debug.Log(code);
		// Requires a scene object named Main Object carrying SerialPortCommunications.
		GameObject.Find("Main Object").GetComponent<SerialPortCommunications>().Write(code);
	}

	void OnMouseEnter() {
		// Hover colours are skipped while activated, so the green lit state is kept.
		if(!activated) {
			renderer.material.color = Color.gray;	
		}
	}

	void OnMouseExit() {
		if(!activated) {
			renderer.material.color = Color.white;
		}
	}
}
