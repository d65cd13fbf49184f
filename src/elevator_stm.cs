using System.Collections.Generic;

/// <summary>
/// State machine of one elevator: the cabin's motion, its doors, and the floor it last came into
/// line with. It starts stopped, with the doors closed. The signals for the controller are queued
/// in signals.
/// </summary>
public class elevator_stm {
	public int floor;
	/// <summary>
	/// Cabin height in millimetres.
	/// </summary>
	public int pos_cabin;
	public List<string> signals = new List<string>();

	private char id;
	private float doorR_open;
	private float doorR_closed;
	private float doorL_open;
	private float doorL_closed;

	private bool ascending;
	private bool descending;
	private bool opening;
	private bool closing;
	private bool open;
	private bool closed = true;

	public elevator_stm(char id, float doorR_open, float doorR_closed, float doorL_open, float doorL_closed, int pos_cabin) {
		this.id = id;
		this.doorR_open = doorR_open;
		this.doorR_closed = doorR_closed;
		this.doorL_open = doorL_open;
		this.doorL_closed = doorL_closed;
		this.pos_cabin = pos_cabin;
	}

	public bool GetAscending() { return ascending; }
	public bool GetDescending() { return descending; }
	public bool GetOpening() { return opening; }
	public bool GetClosing() { return closing; }
	public bool GetOpen() { return open; }
	public bool GetClosed() { return closed; }

	public void GoUp() {
		ascending = true;
		descending = false;
	}

	public void GoDown() {
		ascending = false;
		descending = true;
	}

	public void Stop() {
		ascending = false;
		descending = false;
	}

	public void Open() {
		opening = !open;
		closing = false;
	}

	public void Close() {
		closing = !closed;
		opening = false;
	}

	/// <summary>
	/// The right door opens toward -x and the left toward +x. A door has reached a place when it
	/// is within half a door step of it, as its steps add up with rounding.
	/// </summary>
	public void SetDoorsPosition(float right, float left) {
		float margin = MovementAnimator.doorSpeed / 2;
		open = right <= doorR_open + margin && left >= doorL_open - margin;
		closed = right >= doorR_closed - margin && left <= doorL_closed + margin;
		if (open && opening) {
			opening = false;
			signals.Add(id + "A");
		}
		if (closed && closing) {
			closing = false;
			signals.Add(id + "F");
		}
	}

	public void SetCabinPosition(int position) {
		pos_cabin = position;
	}

	/// <summary>
	/// Tells the controller of each floor the cabin comes into line with, once.
	/// </summary>
	public void Align(int floor) {
		if (floor != this.floor) {
			this.floor = floor;
			signals.Add(id + floor.ToString());
		}
	}
}
