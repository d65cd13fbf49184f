/*
 * Draws a configuration screen where the user picks one of the serial port names the OS reports
 * and one of the BaudValues, then writes both into a SerialPortConfigurations component and loads
 * SimulationScene. The private v field switches OnGUI between this selection screen and an about
 * text that Start builds once. An empty port and a zero baud_rate both mean "not chosen yet". The
 * Confirm button appears only when both have been set.
 */
using UnityEngine;
using System.IO.Ports; // so we can access the available port names from the OS
[ExecuteInEditMode]
public class ConfigGUI : MonoBehaviour {
	private static int FONT_WIDTH = 10; // pixels
	private static string ABOUT_CAPTION = "About...";
	private static string WELCOME_LABEL = "Select Serial Port and Baud Rate";
	// predefined sizes of GUI elements, wrt the screen
	private static Rect BASE_RECT = new Rect(Screen.width/2, Screen.height/2, 80, 20);
	private Rect WELCOME_RECT = new Rect(BASE_RECT.x - (WELCOME_LABEL.Length/2)*FONT_WIDTH/2, BASE_RECT.y - BASE_RECT.height, (WELCOME_LABEL.Length*FONT_WIDTH), BASE_RECT.height);
	private Rect ABOUTTXT_RECT = new Rect(BASE_RECT.x - BASE_RECT.width*1.5f, BASE_RECT.y*0.75f, 500, 500);
	private Rect ABOUTBTN_RECT = new Rect(BASE_RECT.x - BASE_RECT.width/2, BASE_RECT.y + BASE_RECT.height*4, (ABOUT_CAPTION.Length)*FONT_WIDTH, BASE_RECT.height);
	private Rect VERSION_RECT = new Rect(BASE_RECT.x - BASE_RECT.width/2, BASE_RECT.y + BASE_RECT.height*7 + 25, BASE_RECT.width, BASE_RECT.height);
	/// <summary>
	/// Both confirm buttons sit where their choice column starts: ports left of centre, rates at
	/// centre. Each is three rows tall so its three-line caption fits.
	/// </summary>
	private Rect PORT_CONFIRM = new Rect(BASE_RECT.x - BASE_RECT.width - 20, BASE_RECT.y, BASE_RECT.width + 20, BASE_RECT.height*3);
	private Rect BAUD_CONFIRM = new Rect(BASE_RECT.x, BASE_RECT.y, BASE_RECT.width + 20, BASE_RECT.height*3);
	private Rect CONNECT = new Rect(BASE_RECT.x - BASE_RECT.width/2, BASE_RECT.y + BASE_RECT.height*5, BASE_RECT.width, BASE_RECT.height);
	private enum view {
			configure, about, concluded
		};
	/// <summary>
	/// Starts as configure, the enum's first member, so the selection screen shows first. OnGUI
	/// draws concluded exactly like configure.
	/// </summary>
	private view v;
	public int[] BaudValues = {9600, 38400, 115200};
	public string SimulationScene = "simulation";
	public string date = string.Empty;
	public string version = "v";
	private string port = string.Empty;
	public string Port {
		get { return port; }
	}
	private int baud_rate;
	public int BaudRate {
		get { return baud_rate; }
	}
	private string project_name = "Projeto SimSE";
	private string subtitle = "Projeto de Simuladores para a disciplina de Sistemas Embarcados";
	public string[] team = { "Prof. Ana Silva", string.Empty };
	private string text_about;
	// Use this for initialization
	void Start () {
		// Built only once, so later edits to team, version or date do not show. Every team entry
		// gets a newline, including the empty one.
		text_about = project_name + "\n" + subtitle + "\nEquipe: ";
		foreach (string s in team) {
			text_about += s + "\n";
		}
		text_about += "Versao: " + version + " de " + date;
		}
	
	void OnGUI() {
		if (v == view.configure || v == view.concluded) {
			GUI.Label(VERSION_RECT, version);
			// Port names are re-read on every GUI pass and stacked down from the centre, one
			// BASE_RECT.height per row. A click sets port, and from the next pass the list is
			// replaced by the confirm button.
			if (port == string.Empty) { 
				int button_order = 0;
				foreach (string p in SerialPort.GetPortNames()) {
					if (GUI.Button(new Rect(BASE_RECT.x - BASE_RECT.width, 
							BASE_RECT.y + BASE_RECT.height*button_order,  
							BASE_RECT.width, BASE_RECT.height), p))
					{
						port = p;
					}
					button_order++;
				}
			} else {
				// Clearing port brings the port list back.
				if (GUI.Button(PORT_CONFIRM, "Selected\n"+port+"\nClick to change")){
					port = string.Empty;
				}
			}
			// Zero is the "unset" value, so a 0 in BaudValues could never stay selected.
			if (baud_rate == 0) {
				int index = 0;
				foreach (int rate in BaudValues) {
					if (GUI.Button(new Rect(BASE_RECT.x, 
							BASE_RECT.y + BASE_RECT.height*index,  
							BASE_RECT.width, BASE_RECT.height), rate.ToString()))
					{
						baud_rate = rate;
					}
					index++;
				}
				
			} else {
				if (GUI.Button(BAUD_CONFIRM, "Selected\n"+baud_rate+"\n(Click to\nchange)")){
						baud_rate = 0;
					}
			}
			if (GUI.Button(ABOUTBTN_RECT, ABOUT_CAPTION)) {
					v = view.about;
				}
			}
		// This check follows the configure block, so a click on About draws the about text and the
		// Return button in that same pass.
		if (v == view.about) { 
			GUI.Label(ABOUTTXT_RECT, text_about);
			if (GUI.Button(ABOUTBTN_RECT, "Return")) {
					v = view.configure;
				}
		}
		if (port != string.Empty && baud_rate  != 0) {
			if (GUI.Button(CONNECT, "Confirm")) {
				// Needs a scene object named SerialPortConfigurations with that component. Both
				// values are written before LoadLevel switches scenes.
				SerialPortConfigurations conf = GameObject.Find("SerialPortConfigurations").GetComponent<SerialPortConfigurations>();
				conf.baud_rate = baud_rate;
				conf.port_name = port;
				Application.LoadLevel(SimulationScene);
			}
		}
	}
}
