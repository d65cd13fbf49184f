using System.Collections.Generic;

/// <summary>
/// Turns the controller's commands into calls on the animator and on its elevators' state
/// machines, and gathers the signals that the state machines queue for the controller.
/// </summary>
public class CommunicationsTranslator {
	/// <summary>
	/// The letter of a hall call in the code that ExternalButton sends.
	/// </summary>
	public static string press_external = "E";
	private MovementAnimator animator;

	public CommunicationsTranslator(MovementAnimator animator) {
		this.animator = animator;
	}

	/// <summary>
	/// A command is the elevator id and a letter; the button lights add the button's letter, 'a'
	/// being floor 0. A command with another id or letter is ignored.
	/// </summary>
	public void Translate(string command) {
		command = command.Trim();
		if (command.Length < 2) return;
		char id = command[0];
		elevator_stm stm = animator.selector.Select(id);
		if (stm == null) return;
		switch (command[1]) {
		case 'r':
			animator.ResetCabinPosition(id);
			break;
		case 'a':
			stm.Open();
			break;
		case 'f':
			stm.Close();
			break;
		case 's':
			stm.GoUp();
			break;
		case 'd':
			stm.GoDown();
			break;
		case 'p':
			stm.Stop();
			break;
		case 'L':
			animator.TurnButtonOn(id, command[2] - 'a');
			break;
		case 'D':
			animator.TurnButtonOff(id, command[2] - 'a');
			break;
		}
	}

	/// <summary>
	/// Hands back, and clears, the signals queued by the three state machines.
	/// </summary>
	public List<string> TakeSignals() {
		List<string> signals = new List<string>();
		foreach (char id in "dce") {
			elevator_stm stm = animator.selector.Select(id);
			signals.AddRange(stm.signals);
			stm.signals.Clear();
		}
		return signals;
	}
}
