/*
 * On-screen text panel for one elevator. init binds it to an elevator_stm and fixes its layout.
 * Every OnGUI pass then copies the machine's movement, floor, cabin position and door state into
 * public fields and draws them as five stacked labels. init must run before the first OnGUI,
 * because GetData reads stm.
 */
using UnityEngine;

public class elevatorStatusView : MonoBehaviour {
	public string elevator;
	public string movement;
	public string doors;
	public float cabinPosition;
	public int floor;
	
	public Rect position = new Rect(0, 0, 100, 20);
	private Rect elevatorRect;
	private Rect cabinRect;
	private Rect floorRect;
	private Rect doorsRect;
	private Rect positionRect;
	
	private elevator_stm stm;
	
	private int view_num;
	
	public void init(string elevator, elevator_stm stm, int view_num, float x, float y) {
		this.elevator = elevator;
		this.stm = stm;
		// Panels start at height/12.5 and are spaced one third of the screen apart. For view_num
		// 1..3 at 750 px: y = 60, 310, 560.
		float y_start = Screen.height/12.5f;
		float y_offset = Screen.height/3;
		// The panel is right-aligned: x is the screen width minus the 100-pixel label width.
		position = new Rect(Screen.width-position.width, y_start + y_offset*(view_num-1), position.width, position.height);
		elevatorRect = new Rect(position.x, position.y, position.width, position.height);
		// The cabin, floor, doors and position rows sit 1 to 4 label heights below the name row.
		cabinRect = new Rect( position.x, position.y + position.height*1, position.width, position.height );
		floorRect = new Rect( position.x, position.y + position.height*2, position.width, position.height );
		doorsRect = new Rect( position.x, position.y + position.height*3, position.width, position.height );
		positionRect = new Rect( position.x, position.y + position.height*4, position.width, position.height );
	}
	
	private void GetData() {
		// Movement is reset on every pass. If both getters were true, descending would be shown.
		movement = "stopped";
		if(stm.GetAscending()) {
			movement = "ascending";
		}
		if(stm.GetDescending()) {
			movement = "descending";
		}
		floor = stm.floor;
		cabinPosition = stm.pos_cabin;
		// Later checks overwrite earlier ones, so closed beats closing, which beats opening, which
		// beats open. If none is true, doors keeps its previous text, and on the first pass it is
		// still null.
		if(stm.GetOpen()) {
			doors = "open";
		}
		if(stm.GetOpening()) {
			doors = "opening";
		}
		if(stm.GetClosing()) {
			doors = "closing";
		}
		if(stm.GetClosed()) {
			doors = "closed";
		}
	}
	
	void DrawLabel(int line, string text) {
		GUI.Label(new Rect(position.x, position.y + position.height*line, position.width, position.height), text);
	}
	
	void DrawLabels() {
		string curr_movement = "cabin: " + movement;
		GUI.Label(elevatorRect, elevator);
		GUI.Label(cabinRect, curr_movement); // [DEBUG]
		GUI.Label(floorRect, "floor: " + floor.ToString()); // [DEBUG]
		GUI.Label(doorsRect, "doors: " + doors); // [DEBUG]
		GUI.Label(positionRect, "position: " + cabinPosition.ToString()); // [DEBUG]
	}
	
	void OnGUI() {
	   GetData();
	   DrawLabels();
	}
	
	// Update is called once per frame
	void Update () {
	}
}
