/*
 * Runs the example's scenes and frames in-process while acting as the controller on the other end
 * of the serial link. Each test builds its scene with Configure or Simulate, which clicks through
 * the configuration screen and loads the simulation. Send writes a command, waits, then runs one
 * frame so the simulation reads it. Read blocks for the next '\r'-terminated signal. The GUI
 * checks read GUI.drawn, which holds only the last frame's OnGUI output.
 */
using System;
using System.IO.Ports;
using System.Threading;
using UnityEngine;
using Xunit;

// The engine's state is global and there is one serial port.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Drives the example's scenes and frames, and talks to the simulator from the controller's end of
/// the virtual serial port.
/// </summary>
public class SimulatorTests {
	static SerialPort controller = OpenController();

	static SerialPort OpenController() {
		SerialPort port = new SerialPort("/dev/controller", 115200);
		// With this timeout, a missing signal makes Read throw after two seconds instead of
		// hanging.
		port.ReadTimeout = 2000;
		port.Open();
		return port;
	}

	static bool Drawn(string text) {
		return GUI.drawn.Exists(d => d.text == text);
	}

	/// <summary>
	/// Whether the status panel of that number (1 direita, 2 centro, 3 esquerda) shows the text.
	/// </summary>
	static bool Shows(int panel, string text) {
		// Panels are told apart by horizontal thirds of the screen height. With a height of 768,
		// panel 2 accepts 256 < y < 512.
		return GUI.drawn.Exists(d => d.text == text && d.rect.y > Screen.height / 3 * (panel - 1) && d.rect.y < Screen.height / 3 * panel);
	}

	static void Click(string text) {
		// If nothing with that text was drawn, Find returns a default entry whose rect is all
		// zeros, so the click lands at (0, 0).
		Rect r = GUI.drawn.Find(d => d.text == text).rect;
		GUI.click = new Vector3(r.x + r.width / 2, r.y + r.height / 2, 0);
		// The first frame spends the click during OnGUI. The second redraws, so GUI.drawn shows
		// the screen after the click took effect.
		Program.Frame();
		Program.Frame();
	}

	static void Configure() {
		Application.sceneBuilder = Program.BuildScene;
		Application.LoadLevel("configuration");
		// Click needs one drawn frame, because it looks up button rectangles in GUI.drawn.
		Program.Frame();
	}

	static MovementAnimator Simulate() {
		Configure();
		Click("/dev/ttyS90");
		Click("115200");
		Click("Confirm");
		Thread.Sleep(100);
		// This drops bytes left unread by earlier tests, so each Read sees this test's signals.
		controller.DiscardInBuffer();
		return GameObject.Find("Main Object").GetComponent<MovementAnimator>();
	}

	static void Send(string command) {
		controller.Write(command + "\r");
		// Update takes only bytes that have already arrived, so the sleep lets the command reach
		// the port before the frame.
		Thread.Sleep(100);
		Program.Frame();
	}

	static string Read() {
		// ReadTo strips the '\r', so signals compare as plain codes such as "d1".
		return controller.ReadTo("\r");
	}

	static void Until(Func<bool> condition) {
		// The condition is checked before each frame, and the test fails after 1000 frames.
		for (int frame = 0; !condition(); frame++) {
			Assert.True(frame < 1000, "condition not met");
			Program.Frame();
		}
	}

	static Transform Find(string path) {
		return GameObject.Find(path).transform;
	}

	[Fact]
	public void ConfigurationScreenPicksPortAndRateThenLoadsTheSimulation() {
		Configure();
		Click("/dev/ttyS90");
		Click("115200");
		Assert.True(Drawn("Confirm"));
		Click("Selected\n/dev/ttyS90\nClick to change");
		Assert.False(Drawn("Confirm"));
		Click("/dev/ttyS90");
		Click("About...");
		Assert.True(GUI.drawn.Exists(d => d.text.StartsWith("Projeto SimSE")));
		Click("Return");
		Assert.True(Drawn("About..."));
		Click("Confirm");
		Assert.Equal("simulation", Application.loadedLevelName);
		SerialPortConfigurations conf = GameObject.Find("SerialPortConfigurations").GetComponent<SerialPortConfigurations>();
		Assert.Equal("/dev/ttyS90", conf.port_name);
		Assert.Equal(115200, conf.baud_rate);
	}

	[Fact]
	public void HallCallSendsItsCodeAndShowsThePressedButton() {
		Simulate();
		GameObject call = GameObject.Find("chamadas_R/andar_03/Subir");
		GameObject pressed = GameObject.Find("chamadas_R/andar_03/Subir/pressionado");
		GameObject released = GameObject.Find("chamadas_R/andar_03/Subir/solto");
		call.SendMessage("OnMouseDown");
		// The code is the id d, the hall-call letter E, the two-digit floor 03 and s for up.
		Assert.Equal("dE03s", Read());
		Assert.True(pressed.activeSelf);
		Assert.False(released.activeSelf);
		call.SendMessage("OnMouseUp");
		Assert.False(pressed.activeSelf);
		Assert.True(released.activeSelf);
	}

	[Theory]
	[InlineData("chamadas_R/andar_03/Subir", "dE03s")]
	[InlineData("chamadas_L/andar_15/Descer", "eE15d")]
	[InlineData("chamadas_C/andar_00/Subir", "cE00s")]
	public void HallCallCodeTakesItsSideFromTheCallsName(string path, string code) {
		Simulate();
		Assert.Equal(code, GameObject.Find(path).GetComponent<ExternalButton>().code);
	}

	[Fact]
	public void CabinRisesReportsTheFloorAndStopsThere() {
		MovementAnimator animator = Simulate();
		Send("ds");
		Assert.True(Shows(1, "direita"));
		Assert.True(Shows(1, "cabin: ascending"));
		Until(() => Shows(1, "floor: 1"));
		Assert.True(Shows(1, "position: " + animator.GetMilimeterPosition('d')));
		// The extra frame sends the signal the previous frame queued. SerialPortCommunications was
		// added to Main Object first, so its Update runs before the animator's.
		Program.Frame();
		Assert.Equal("d1", Read());
		Send("dp");
		float y = Find("elevator_R/cabin").position.y;
		Program.Frame();
		Assert.True(Shows(1, "cabin: stopped"));
		Assert.Equal(y, Find("elevator_R/cabin").position.y);
		Assert.True(animator.CheckFloorAligned('d'));
	}

	[Fact]
	public void DoorsOpenAndCloseAndReportIt() {
		MovementAnimator animator = Simulate();
		Send("ca");
		Assert.True(Shows(2, "doors: opening"));
		Until(() => Shows(2, "doors: open"));
		// Doors stop within half a step of their target, so positions compare to three decimals.
		Assert.Equal(animator.doorCR_open, Find("elevator_C/cabin/PORTA DO ANDAR_R").position.x, 3);
		Assert.Equal(animator.doorCL_open, Find("elevator_C/cabin/PORTA DO ANDAR_L").position.x, 3);
		Program.Frame();
		Assert.Equal("cA", Read());
		Send("cf");
		Assert.True(Shows(2, "doors: closing"));
		Until(() => Shows(2, "doors: closed"));
		Program.Frame();
		Assert.Equal("cF", Read());
	}

	[Fact]
	public void CabinButtonsLightSendAndHover() {
		Simulate();
		GameObject button = GameObject.Find("elevator_L/cabin/3D_Buttons/2");
		Material material = button.GetComponent<Renderer>().material;
		Send("eLc");
		Assert.Equal(Color.green, material.color);
		button.SendMessage("OnMouseEnter");
		// A lit button stays green under the pointer. An unlit one turns gray on enter and back to
		// white on exit.
		Assert.Equal(Color.green, material.color);
		Send("eDc");
		Assert.Equal(Color.white, material.color);
		button.SendMessage("OnMouseEnter");
		Assert.Equal(Color.gray, material.color);
		button.SendMessage("OnMouseExit");
		Assert.Equal(Color.white, material.color);
		button.SendMessage("OnMouseDown");
		Assert.Equal("eIc", Read());
	}

	[Fact]
	public void SpeedButtonsChangeTheCabinsStep() {
		Simulate();
		// The speed value is found by its x: 1024 * 0.6 + 285 = 899.4.
		Func<string> shown = () => GUI.drawn.Find(d => d.rect.x == Screen.width * .6f + 285).text;
		string start = shown();
		Click("Speed-");
		Assert.Equal(start, shown());
		Click("Speed+");
		float speed = float.Parse(shown());
		Assert.True(speed > float.Parse(start));
		Send("es");
		float y = Find("elevator_L/cabin").position.y;
		Program.Frame();
		// One frame of ascent moves the cabin up by exactly the shown speed, in world units.
		Assert.Equal(speed, Find("elevator_L/cabin").position.y - y, 3);
	}

	[Fact]
	public void InitializePutsTheCabinBackAtTheBottom() {
		Simulate();
		Send("ds");
		for (int frame = 0; frame < 20; frame++) {
			Program.Frame();
		}
		Send("dp");
		Assert.True(Find("elevator_R/cabin").position.y > 0.3f);
		Send("dr");
		Assert.Equal(0, Find("elevator_R/cabin").position.y);
	}

	[Fact]
	public void DragMovesTheBuildingInTheViewPlane() {
		Simulate();
		Transform building = Find("Predio");
		Vector3 start = building.position;
		Input.mousePosition = new Vector3(500, 300, 0);
		building.gameObject.SendMessage("OnMouseDown");
		Input.mousePosition = new Vector3(650, 250, 0);
		building.gameObject.SendMessage("OnMouseDrag");
		Vector3 moved = building.position - start;
		// The mouse moves by (+150, -50) pixels. At 100 pixels to a unit, this gives (1.5, -0.5)
		// in the world, with z unchanged.
		Assert.Equal(1.5f, moved.x, 3);
		Assert.Equal(-0.5f, moved.y, 3);
		Assert.Equal(0, moved.z, 3);
	}

	[Fact]
	public void CabinIsAlignedOnlyWithinTheMarginOfAFloor() {
		MovementAnimator animator = Simulate();
		Transform cabin = Find("elevator_R/cabin");
		// A cabin at 4.929 counts as aligned, but 0.1 lower does not.
		cabin.position = new Vector3(0, 4.929f, 0);
		Assert.True(animator.CheckFloorAligned('d'));
		cabin.position = new Vector3(0, 4.829f, 0);
		Assert.False(animator.CheckFloorAligned('d'));
	}

	[Fact]
	public void UnknownIdsAndLettersAreIgnored() {
		MovementAnimator animator = Simulate();
		Assert.Equal(-1, animator.GetMilimeterPosition('x'));
		// Translate ignores an unknown id and an unknown letter, so every cabin stays at 0 mm and
		// panel 1 still shows stopped.
		Send("xs");
		Send("dz");
		Program.Frame();
		foreach (char id in "dce") {
			Assert.Equal(0, animator.GetMilimeterPosition(id));
		}
		Assert.True(Shows(1, "cabin: stopped"));
	}
}
