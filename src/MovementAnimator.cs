/*
 * Animates three elevators, keyed 'd', 'c' and 'e', from state kept in an ElevatorSelector. Each
 * frame Update asks the selector whether each elevator is ascending, descending, opening or
 * closing. It then moves the cabin, counterweight or doors by a fixed step and reports the new
 * positions back to the selector. Finally it checks every cabin for floor alignment. Start must
 * run first: it derives the step vectors and open door positions, builds one elevator_stm per
 * elevator, and wires them to the selector and to three status panels. It also looks up every
 * scene object by hierarchy path.
 */
using UnityEngine;

public class MovementAnimator : MonoBehaviour {
    
	/// <summary>
	/// A scene Y is multiplied by SCALE and then ELEVATION_OFFSET is subtracted, giving the integer
	/// positions the selector and alignment checks use.
	/// </summary>
	public static int SCALE = 1000;
	public static int ELEVATION_OFFSET = 29;
    /// <summary>
    /// Each floor spans 5000 position units. A cabin counts as aligned only when it is strictly
    /// within 150 units of a floor's multiple.
    /// </summary>
    public static int FLOOR_DIV = 5*SCALE;
    public static int FLOOR_MARGIN = 150;
    /// <summary>
    /// These chars key every switch here and the calls into the selector and elevator_stm. Any
    /// other char matches no case.
    /// </summary>
    private const char right = 'd';
    private const char central = 'c';
    private const char left = 'e';
    /// <summary>
    /// The cabin step per frame is 2*PI*engineRadius*engine_angle_frame. With .1 and .035 that is
    /// about 0.022 scene units per frame.
    /// </summary>
    private float engineRadius = .1f;
	private float engine_angle_frame = .035f;
	private Vector3 UP;
	private Vector3 DOWN;
	private Vector3 RIGHT;
	private Vector3 LEFT;
	private Vector3 AXIS_Z;

	/// <summary>
	/// Closed door X positions. Start derives the open ones from these by moving 0.7 outward.
	/// </summary>
	public float doorRR_closed = -16.408f;
	public float doorRL_closed = -15.156f;
	public float doorCR_closed =  -9.908f;
	public float doorCL_closed =  -8.656f;
	public float doorLR_closed =  -3.408f;
	public float doorLL_closed =  -2.156f;

	public ElevatorSelector selector;

	private SerialPortCommunications serial;
	
	public float RightDoorPosition;
	public float LeftDoorPosition;

	public char SelectedElevator;
	public bool doors_open;
	public bool doors_closed;
	public float selected_position;
	/// <summary>
	/// Door X step per frame. At .1, a 0.7 gap takes seven steps.
	/// </summary>
	public static float doorSpeed = .1f;

	// Right Elevator
	GameObject elevatorR;
	GameObject cabinR;
	GameObject doorRR;
	GameObject doorRL;
	GameObject RTop;
	GameObject RBottom;
	GameObject counterWeightR;
	
	/// <summary>
	/// Public, but Start overwrites these, so inspector values are replaced.
	/// </summary>
	public float doorRL_open;
	public float doorRR_open;
	
	float right_position;
	elevatorStatusView status_elevR;
	
	// Central Elevator
	GameObject elevatorC;
	GameObject cabinC;
	GameObject doorCR;
	GameObject doorCL;
	GameObject CTop;
	GameObject CBottom;
	GameObject counterWeightC;
	
	public float doorCR_open;
	public float doorCL_open;
	
	float central_position;
	elevatorStatusView status_elevC;
	
	// Left Elevator
	GameObject elevatorL;
	GameObject cabinL;
	GameObject doorLR;
	GameObject doorLL;
	GameObject LTop;
	GameObject LBottom;
	GameObject counterWeightL;
	
	public float doorLR_open;
	public float doorLL_open;
	
	float left_position;
	elevatorStatusView status_elevL;

	/// <summary>
	/// The scaled value is truncated toward zero. For y = 2.5 this gives 2500 - 29 = 2471. An
	/// unknown char returns -1.
	/// </summary>
	public int GetMilimeterPosition(char elevator) {
			switch(elevator) {
			case right:
				return ((int)((cabinR.transform.position.y * SCALE) - ELEVATION_OFFSET));
			case central:
				return ((int)((cabinC.transform.position.y * SCALE) - ELEVATION_OFFSET));
			case left:
				return ((int)((cabinL.transform.position.y * SCALE) - ELEVATION_OFFSET));
			default:
				return(-1);
		}
	}
	
	
	/// <summary>
	/// Raises the angle by 0.05 with no upper limit and rebuilds UP/DOWN; door steps are untouched.
	/// It returns the angle, not the linear speed.
	/// </summary>
	public float IncreaseSpeed() {
		engine_angle_frame += 0.05f;
		float speed = 2 * engineRadius * engine_angle_frame * Mathf.PI;
		UP = new Vector3(0, speed, 0);
		DOWN = new Vector3(0, -speed, 0);
		return engine_angle_frame;
	}
	
	/// <summary>
	/// Lowers the angle only while it is above 0.05, so it stays positive. From the initial .035
	/// nothing changes, and after one increase (.085) it returns to about .035.
	/// </summary>
	public float DecreaseSpeed() {
		if(engine_angle_frame > 0.05f) {
			engine_angle_frame -= 0.05f;
			float speed = 2 * engineRadius * engine_angle_frame * Mathf.PI;
			UP = new Vector3(0, speed, 0);
			DOWN = new Vector3(0, -speed, 0);
		}
		return engine_angle_frame;
	}
	
	public void CheckAlignment(char elevator) {
		int position = GetMilimeterPosition(elevator);
		// Integer division rounds to the nearest floor. Position 9900 gives 10050/5000 = 2, with
		// bounds 9850..10150, so it is aligned. Position 9800 gives floor 1, with bounds
		// 4850..5150, so it is not. This runs and logs for all three elevators every frame, and
		// calls selector.Align on each frame the cabin is inside the band.
		int floor = (position+MovementAnimator.FLOOR_MARGIN)/MovementAnimator.FLOOR_DIV;
		bool aligned = false;
		if((position < ((floor*MovementAnimator.FLOOR_DIV)+MovementAnimator.FLOOR_MARGIN)) && (position > ((floor*MovementAnimator.FLOOR_DIV)-MovementAnimator.FLOOR_MARGIN))) {
			aligned = true;
			selector.Align(floor, elevator);
		}
		Debug.Log(elevator + "x" + GetMilimeterPosition(elevator) + " " + floor + " alignment: " + aligned);
	}
	
	/// <summary>
	/// Same band test as CheckAlignment, without notifying the selector or logging.
	/// </summary>
	public bool CheckFloorAligned(char elevator) {
		int position = GetMilimeterPosition(elevator);
		int floor = (position+MovementAnimator.FLOOR_MARGIN)/MovementAnimator.FLOOR_DIV;
		if((position < ((floor*MovementAnimator.FLOOR_DIV)+MovementAnimator.FLOOR_MARGIN)) && (position > ((floor*MovementAnimator.FLOOR_DIV)-MovementAnimator.FLOOR_MARGIN))) {
			return true;
		}else{
			return false;
		}
	}
	
	/// <summary>
	/// Maps 'e', 'c' and 'd' to 'L', 'C' and 'R' for the path
	/// elevator_X/cabin/3D_Buttons/&lt;button&gt;. Once mapped, a char cannot match a later test,
	/// so only one mapping applies. Find must locate a TextButton there.
	/// </summary>
	public void TurnButtonOn(char elevator, int button) {
		if(elevator == left) {
			elevator = 'L';
		}
		if(elevator == central) {
			elevator = 'C';
		}
		if(elevator == right) {
			elevator = 'R';
		}
		string path = "elevator_" + elevator;
		path = path + "/cabin/3D_Buttons/" + button;
		TextButton b = GameObject.Find(path).GetComponent<TextButton>();
		b.activate();
	}

	public void TurnButtonOff(char elevator, int button) {
		if(elevator == left) {
			elevator = 'L';
		}
		if(elevator == central) {
			elevator = 'C';
		}
		if(elevator == right) {
			elevator = 'R';
		}
		string path = "elevator_" + elevator;
		path = path + "/cabin/3D_Buttons/" + button;
		Debug.Log("deactivated " + path);
		TextButton b = GameObject.Find(path).GetComponent<TextButton>();
		b.deactivate();
	}
	
	public void ResetCabinPosition(char elevator) {
		// An unknown char matches no cabin or counterweight, so the method returns without moving
		// anything.
		GameObject cabin = elevator==right?cabinR:elevator==central?cabinC:elevator==left?cabinL:null;
		if(cabin == null) return;
		GameObject counterWeight = elevator==right?counterWeightR:elevator==central?counterWeightC:elevator==left?counterWeightL:null;
		if(counterWeight == null) return;
		// Translating by -y returns the cabin to height 0; the counterweight moves the opposite way.
		counterWeight.transform.Translate(new Vector3(0, cabin.transform.position.y, 0));
		cabin.transform.Translate(new Vector3(0, -cabin.transform.position.y, 0));
	}


	/// <summary>
	/// Each call moves each leaf one doorSpeed step apart and reports both X positions back. The
	/// next step is skipped once the selector's GetOpen turns true.
	/// </summary>
	private void OpenDoors(char elevator) {
		switch(elevator) {
		case right:
			if(!selector.GetOpen(elevator)) {
				doorRR.transform.Translate(LEFT);
				doorRL.transform.Translate(RIGHT);
				selector.SetDoorsPosition(elevator, doorRR.transform.position.x, doorRL.transform.position.x);
			}
			break;
		case central:
			if(!selector.GetOpen(elevator)) {
				doorCR.transform.Translate(LEFT);
				doorCL.transform.Translate(RIGHT);
				selector.SetDoorsPosition(elevator, doorCR.transform.position.x, doorCL.transform.position.x);
			}
			break;
		case left:
			if(!selector.GetOpen(elevator)) {
				doorLR.transform.Translate(LEFT);
				doorLL.transform.Translate(RIGHT);
				selector.SetDoorsPosition(elevator, doorLR.transform.position.x, doorLL.transform.position.x);
			}
			break;
		}
	}
	
	private void CloseDoors(char elevator) {
		switch(elevator) {
		case right:
			if(!selector.GetClosed(elevator)) {
				doorRR.transform.Translate(RIGHT);
				doorRL.transform.Translate(LEFT);
				selector.SetDoorsPosition(elevator, doorRR.transform.position.x, doorRL.transform.position.x);
			}
			break;
		case central:
			if(!selector.GetClosed(elevator)) {
				doorCR.transform.Translate(RIGHT);
				doorCL.transform.Translate(LEFT);
				selector.SetDoorsPosition(elevator, doorCR.transform.position.x, doorCL.transform.position.x);
			}
			break;
		case left:
			if(!selector.GetClosed(elevator)) {
				doorLR.transform.Translate(RIGHT);
				doorLL.transform.Translate(LEFT);
				selector.SetDoorsPosition(elevator, doorLR.transform.position.x, doorLL.transform.position.x);
			}
			break;
		}
	}
	
	/// <summary>
	/// The counterweight always moves the same distance opposite to the cabin. The position
	/// reported afterwards is the new one in integer units.
	/// </summary>
	private void AscendCabin(char elevator) {
		switch(elevator) {
		case right:
			cabinR.transform.Translate(UP);
			counterWeightR.transform.Translate(DOWN);
			selector.SetCabinPosition(elevator, GetMilimeterPosition(elevator));
			break;
		case central:
			cabinC.transform.Translate(UP);
			counterWeightC.transform.Translate(DOWN);
			selector.SetCabinPosition(elevator, GetMilimeterPosition(elevator));
			break;
		case left:
			cabinL.transform.Translate(UP);
			counterWeightL.transform.Translate(DOWN);
			selector.SetCabinPosition(elevator, GetMilimeterPosition(elevator));
			break;
		}
	}
	
	private void DescendCabin(char elevator) {
		switch(elevator) {
		case right:
			cabinR.transform.Translate(DOWN);
			counterWeightR.transform.Translate(UP);
			selector.SetCabinPosition(elevator, GetMilimeterPosition(elevator));
			break;
		case central:
			cabinC.transform.Translate(DOWN);
			counterWeightC.transform.Translate(UP);
			selector.SetCabinPosition(elevator, GetMilimeterPosition(elevator));
			break;
		case left:
			cabinL.transform.Translate(DOWN);
			counterWeightL.transform.Translate(UP);
			selector.SetCabinPosition(elevator, GetMilimeterPosition(elevator));
			break;
		}
	}
	
	/// <summary>
	/// The label recomputes the linear speed from the current angle with the same formula used for
	/// UP/DOWN.
	/// </summary>
	void OnGUI() {
			if(GUI.Button(new Rect(Screen.width*.6f+135, 0, 75, 20), "Speed+")) {
				IncreaseSpeed();
			}
			
			if(GUI.Button(new Rect(Screen.width*.6f+210, 0, 75, 20), "Speed-")) {
				DecreaseSpeed();
			}
			
      float speed = 2 * engineRadius * engine_angle_frame * Mathf.PI;
			GUI.Label(new Rect(Screen.width*.6f+285, 0, 75, 20), speed.ToString());
	}

	/// <summary>
	/// UP/DOWN and the door vectors must exist before the first Update moves anything. The open
	/// positions are taken from the public closed values, so inspector edits to the closed values
	/// carry through.
	/// </summary>
	void Start () {
	    float speed = 2 * engineRadius * engine_angle_frame * Mathf.PI;
		UP = new Vector3(0, speed, 0);
		DOWN = new Vector3(0, -speed, 0);
		RIGHT = new Vector3(doorSpeed, 0, 0);
		LEFT = new Vector3(-doorSpeed, 0, 0);
		AXIS_Z = new Vector3(0, 0, 1);
		
		doorRR_open = doorRR_closed - 0.7f;
		doorRL_open = doorRL_closed + 0.7f;
		
		doorCR_open = doorCR_closed - 0.7f;
		doorCL_open = doorCL_closed + 0.7f;
		
		doorLR_open = doorLR_closed - 0.7f;
		doorLL_open = doorLL_closed + 0.7f;

		// Each state machine gets its elevator char and the open/closed X of both doors. The same
		// instances go to the selector and to the status panels, so both read one shared state.
		elevator_stm stmR = new elevator_stm(right, doorRR_open, doorRR_closed, doorRL_open, doorRL_closed, 0);
		elevator_stm stmC = new elevator_stm(central, doorCR_open, doorCR_closed, doorCL_open, doorCL_closed, 0);
		elevator_stm stmL = new elevator_stm(left, doorLR_open, doorLR_closed, doorLL_open, doorLL_closed, 0);

		// A new selector is created here, replacing any selector assigned in the inspector.
		selector = new ElevatorSelector(stmR, stmC, stmL);
		
		// inicializando ElevadorDireita
		float status_x = Screen.width-100;
		// Each panel receives its stm and a slot number from 1 to 3 that sets its vertical
		// position.
		status_elevR = GameObject.Find("Main Object/status view/direita").GetComponent<elevatorStatusView>();
		status_elevR.init("direita", stmR, 1, status_x, Screen.height-50);
		
		status_elevC = GameObject.Find("Main Object/status view/centro").GetComponent<elevatorStatusView>();
		status_elevC.init("centro", stmC, 2, status_x, Screen.height*2/3);
			
		status_elevL = GameObject.Find("Main Object/status view/esquerda").GetComponent<elevatorStatusView>();
		status_elevL.init("esquerda", stmL, 3, status_x, Screen.height/3);
		
		// If any path no longer matches the hierarchy, Find returns null and the first Translate
		// or position read on that object throws.
		elevatorR = GameObject.Find("elevator_R");
		cabinR = GameObject.Find("Predio/elevadores/elevator_R/cabin");
		doorRR = GameObject.Find("Predio/elevadores/elevator_R/cabin/PORTA DO ANDAR_R");
		doorRL = GameObject.Find("Predio/elevadores/elevator_R/cabin/PORTA DO ANDAR_L");
		counterWeightR = GameObject.Find("Predio/elevadores/elevator_R/CONTRAPESO");
		RTop = GameObject.Find("Predio/elevadores/elevator_R/SensorTop");
		RBottom = GameObject.Find("Predio/elevadores/elevator_R/SensorBottom");
		
		// inicializando ElevadorCentro
		elevatorC = GameObject.Find("Predio/elevadores/elevator_C");
		cabinC = GameObject.Find("Predio/elevadores/elevator_C/cabin");
		doorCR = GameObject.Find("Predio/elevadores/elevator_C/cabin/PORTA DO ANDAR_R");
		doorCL = GameObject.Find("Predio/elevadores/elevator_C/cabin/PORTA DO ANDAR_L");
		counterWeightC = GameObject.Find("Predio/elevadores/elevator_C/CONTRAPESO");
		CTop = GameObject.Find("Predio/elevadores/elevator_C/SensorTop");
		CBottom = GameObject.Find("Predio/elevadores/elevator_C/SensorBottom");
		
		// inicializando ElevadorEsquerda
		elevatorL = GameObject.Find("Predio/elevadores/elevator_L");
		cabinL = GameObject.Find("Predio/elevadores/elevator_L/cabin");
		doorLR = GameObject.Find("Predio/elevadores/elevator_L/cabin/PORTA DO ANDAR_R");
		doorLL = GameObject.Find("Predio/elevadores/elevator_L/cabin/PORTA DO ANDAR_L");
		counterWeightL = GameObject.Find("Predio/elevadores/elevator_L/CONTRAPESO");
		LTop = GameObject.Find("Predio/elevadores/elevator_L/SensorTop");
		LBottom = GameObject.Find("Predio/elevadores/elevator_L/SensorBottom");

		//Serial

		serial = GameObject.Find("Main Object").GetComponent<SerialPortCommunications>();
	}
	
	/// <summary>
	/// Elevators are handled right, central, left. Steps are fixed per frame, not scaled by
	/// Time.deltaTime, so motion speed follows the frame rate.
	/// </summary>
	void Update () {
			if(selector.GetAscending(right))
				AscendCabin(right);
			if(selector.GetDescending(right))
				DescendCabin(right);
			if(selector.GetOpening(right))
				OpenDoors(right);
			if(selector.GetClosing(right))
				CloseDoors(right);
				
			if(selector.GetAscending(central))
				AscendCabin(central);
			if(selector.GetDescending(central))
				DescendCabin(central);
			if(selector.GetOpening(central))
				OpenDoors(central);
			if(selector.GetClosing(central))
				CloseDoors(central);

			if(selector.GetAscending(left))
				AscendCabin(left);
			if(selector.GetDescending(left))
				DescendCabin(left);
			if(selector.GetOpening(left))
				OpenDoors(left);
			if(selector.GetClosing(left))
				CloseDoors(left);

		// Runs after this frame's moves, so alignment sees the updated positions.
		CheckAlignment(right);
		CheckAlignment(central);
		CheckAlignment(left);
	}
}
