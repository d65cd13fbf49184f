/// <summary>
/// Sends each per-elevator call to the state machine of that elevator's id: d right, c central,
/// e left.
/// </summary>
public class ElevatorSelector {
	private elevator_stm stmR;
	private elevator_stm stmC;
	private elevator_stm stmL;

	public ElevatorSelector(elevator_stm stmR, elevator_stm stmC, elevator_stm stmL) {
		this.stmR = stmR;
		this.stmC = stmC;
		this.stmL = stmL;
	}

	/// <summary>
	/// Returns null for an unknown id.
	/// </summary>
	public elevator_stm Select(char elevator) {
		switch(elevator) {
		case 'd':
			return stmR;
		case 'c':
			return stmC;
		case 'e':
			return stmL;
		default:
			return null;
		}
	}

	public bool GetAscending(char elevator) { return Select(elevator).GetAscending(); }
	public bool GetDescending(char elevator) { return Select(elevator).GetDescending(); }
	public bool GetOpening(char elevator) { return Select(elevator).GetOpening(); }
	public bool GetClosing(char elevator) { return Select(elevator).GetClosing(); }
	public bool GetOpen(char elevator) { return Select(elevator).GetOpen(); }
	public bool GetClosed(char elevator) { return Select(elevator).GetClosed(); }

	public void SetDoorsPosition(char elevator, float right, float left) {
		Select(elevator).SetDoorsPosition(right, left);
	}

	public void SetCabinPosition(char elevator, int position) {
		Select(elevator).SetCabinPosition(position);
	}

	public void Align(int floor, char elevator) {
		Select(elevator).Align(floor);
	}
}
