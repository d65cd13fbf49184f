using UnityEngine;

/// <summary>
/// The port and baud rate picked on the configuration screen, read by the simulation scene.
/// </summary>
public class SerialPortConfigurations : MonoBehaviour {
	public string port_name;
	public int baud_rate;

	void Start () {
		// Kept across the scene load, so that the simulation scene still finds it.
		DontDestroyOnLoad(gameObject);
	}
}
