using UnityEngine;
using System.IO.Ports;

/// <summary>
/// Serial link to the controller board. Commands it receives go to the translator, and the
/// signals the translator hands back are sent. Every code on the wire ends with '\r'.
/// </summary>
public class SerialPortCommunications : MonoBehaviour {
	public CommunicationsTranslator translator;
	private SerialPort port;
	/// <summary>
	/// What has arrived after the last complete command.
	/// </summary>
	private string received = string.Empty;

	void Start () {
		SerialPortConfigurations conf = GameObject.Find("SerialPortConfigurations").GetComponent<SerialPortConfigurations>();
		port = new SerialPort(conf.port_name, conf.baud_rate);
		port.Open();
		translator = new CommunicationsTranslator(GetComponent<MovementAnimator>());
	}

	public void Write(string code) {
		port.Write(code + "\r");
	}

	// Update is called once per frame
	void Update () {
		// Takes only what has already arrived, so the frame never waits for the port.
		received += port.ReadExisting();
		int end;
		while ((end = received.IndexOf('\r')) >= 0) {
			string command = received.Substring(0, end);
			received = received.Substring(end + 1);
			translator.Translate(command);
		}
		foreach (string signal in translator.TakeSignals()) {
			Write(signal);
		}
	}

	void OnDestroy() {
		port.Close();
	}
}
