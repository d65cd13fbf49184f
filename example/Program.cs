// Example host: does the engine's part that the stand-in leaves out. It builds the scenes in
// code, with only the objects that the scripts look up or need, runs the frames and passes typed
// input to the scripts.
using System;
using System.Threading;
using UnityEngine;

public static class Program {
	static void Main () {
		// LoadLevel calls this hook for every scene it loads, including scenes loaded later by a
		// script, so it must be set before the first load.
		Application.sceneBuilder = BuildScene;
		Application.LoadLevel("configuration");
		string line;
		// Each line is one command: a word, then its argument. The loop ends when standard input
		// closes and ReadLine returns null.
		while ((line = Console.ReadLine()) != null) {
			// Splitting into at most two parts keeps the whole rest of the line as one argument,
			// so names with spaces survive. For example, "show Main Object" gives the words "show"
			// and "Main Object".
			string[] words = line.Trim().Split(' ', 2);
			string rest = words.Length > 1 ? words[1] : string.Empty;
			// Only click and mouse use these. For example, "click 512 384" gives "512" and "384".
			string[] numbers = rest.Split(' ');
			// A missing or unparsable number, or a name that Find does not match (a null object),
			// throws here. The message is printed and the loop goes on.
			try {
				switch (words[0]) {
				case "click":
					// The click waits in GUI.click until the next OnGUI pass. Frame drops it after
					// that pass, even if no button took it.
					GUI.click = new Vector3(float.Parse(numbers[0]), float.Parse(numbers[1]), 0);
					break;
				case "mouse":
					Input.mousePosition = new Vector3(float.Parse(numbers[0]), float.Parse(numbers[1]), 0);
					break;
				case "frames":
					// Each frame is followed by a 16 ms sleep (1000 / 60 in integer division), so
					// frames run at about 60 a second.
					for (int i = int.Parse(rest); i > 0; i--) {
						Frame();
						Thread.Sleep(1000 / 60);
					}
					break;
				case "gui":
					// These are the items drawn by the last OnGUI pass. Newlines are escaped so
					// that each item prints on one line.
					foreach (var item in GUI.drawn) {
						Console.WriteLine("[" + item.rect.x + ", " + item.rect.y + ", " + item.rect.width + ", " + item.rect.height + "] " + item.text.Replace("\n", "\\n"));
					}
					break;
				case "show":
					GameObject o = GameObject.Find(rest);
					Renderer r = o.GetComponent<Renderer>();
					Console.WriteLine(rest + ": " + o.transform.position + (o.activeSelf ? " active" : " inactive") + (r == null ? "" : " " + r.material.color));
					break;
				default:
					// Any other word is a method name sent to every component of the named object.
					// For example, "OnMouseDown chamadas_R/andar_03/Subir" presses that hall call.
					GameObject.Find(rest).SendMessage(words[0]);
					break;
				}
			} catch (Exception e) {
				Console.WriteLine(e.Message);
			}
		}
	}

	/// <summary>
	/// One frame: Update on every object, then OnGUI on every object. The click pending for this
	/// pass is dropped after it.
	/// </summary>
	public static void Frame () {
		// ToArray takes a snapshot of the list. A scene load during Update cannot change the loop,
		// and objects removed by that load still get this pass's messages.
		foreach (GameObject o in GameObject.all.ToArray()) {
			o.SendMessage("Update");
		}
		// The list is cleared between the passes, so afterwards it holds only this frame's OnGUI
		// output.
		GUI.drawn.Clear();
		foreach (GameObject o in GameObject.all.ToArray()) {
			o.SendMessage("OnGUI");
		}
		GUI.click = null;
	}

	/// <summary>
	/// Builds the named scene, then sends Start to each of its new objects.
	/// </summary>
	public static void BuildScene (string scene) {
		// New objects are appended after any kept across the load, so this count picks out the
		// scene's own objects for Start.
		int first = GameObject.all.Count;
		if (scene == "configuration") {
			new GameObject("SerialPortConfigurations").AddComponent<SerialPortConfigurations>();
			new GameObject("configuration").AddComponent<ConfigGUI>();
		}
		if (scene == "simulation") {
			BuildSimulation();
		}
		// Start runs only after the whole scene exists, so any Start can find any object of the
		// scene.
		foreach (GameObject o in GameObject.all.GetRange(first, GameObject.all.Count - first)) {
			o.SendMessage("Start");
		}
	}

	static void BuildSimulation () {
		GameObject main = new GameObject("Main Object");
		main.AddComponent<SerialPortCommunications>();
		MovementAnimator animator = main.AddComponent<MovementAnimator>();
		GameObject view = Child(main, "status view", 0, 0);
		// This order (right, centre, left) matches the sides "RCL" and the ids "dce" below.
		foreach (string name in new string[] { "direita", "centro", "esquerda" }) {
			Child(view, name, 0, 0).AddComponent<elevatorStatusView>();
		}
		GameObject building = new GameObject("Predio");
		building.AddComponent<DragObject>();
		GameObject elevators = Child(building, "elevadores", 0, 0);
		string sides = "RCL";
		string ids = "dce";
		// Index e pairs each elevator's closed door x values with sides[e] and ids[e].
		float[] doorR_closed = { animator.doorRR_closed, animator.doorCR_closed, animator.doorLR_closed };
		float[] doorL_closed = { animator.doorRL_closed, animator.doorCL_closed, animator.doorLL_closed };
		for (int e = 0; e < 3; e++) {
			GameObject elevator = Child(elevators, "elevator_" + sides[e], 0, 0);
			Child(elevator, "CONTRAPESO", 0, 0);
			// 0.029 is 0 mm, MovementAnimator's ELEVATION_OFFSET.
			GameObject cabin = Child(elevator, "cabin", 0, 0.029f);
			Child(cabin, "PORTA DO ANDAR_R", doorR_closed[e], 0.029f);
			Child(cabin, "PORTA DO ANDAR_L", doorL_closed[e], 0.029f);
			GameObject buttons = Child(cabin, "3D_Buttons", 0, 0.029f);
			GameObject calls = Child(building, "chamadas_" + sides[e], 0, 0);
			for (int floor = 0; floor < 16; floor++) {
				GameObject button = Child(buttons, floor.ToString(), 0, 0.029f);
				button.AddComponent<Renderer>();
				// The code is the id, 'I' and the floor's letter. For example, floor 2 of the left
				// elevator gives "eIc".
				button.AddComponent<TextButton>().code = ids[e] + "I" + (char)('a' + floor);
				// The floor is padded to two digits, so floor 3 becomes andar_03.
				GameObject hall = Child(calls, "andar_" + floor.ToString("00"), 0, 0);
				foreach (string direction in new string[] { "Subir", "Descer" }) {
					GameObject call = Child(hall, direction, 0, 0);
					call.AddComponent<ExternalButton>();
					Child(call, "solto", 0, 0);
					Child(call, "pressionado", 0, 0);
				}
			}
		}
	}

	/// <summary>
	/// The parent is set before the position, and the position setter subtracts the parent's world
	/// position, so x and y are world coordinates.
	/// </summary>
	static GameObject Child (GameObject parent, string name, float x, float y) {
		GameObject child = new GameObject(name);
		child.transform.parent = parent.transform;
		child.transform.position = new Vector3(x, y, 0);
		return child;
	}
}
