/*
 * Lets the user drag this object with the mouse, keeping its screen depth from the main camera
 * fixed.
 */
using UnityEngine;

public class DragObject : MonoBehaviour {

	Vector3 object_position;
	Vector3 offset;
	void OnMouseDown() {
		object_position = Camera.main.WorldToScreenPoint(transform.position);
    	// Keeping the offset leaves the grabbed point under the cursor, so the object does not
    	// snap its centre to the pointer.
    	offset = transform.position - Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, object_position.z));
    }
    void OnMouseDrag() {
    Vector3 cursorPoint = new Vector3(Input.mousePosition.x, Input.mousePosition.y, object_position.z);
    Vector3 position = Camera.main.ScreenToWorldPoint(cursorPoint) + offset;
    transform.position = position;
    }
	// Use this for initialization
	void Start () {}
	// Update is called once per frame
	void Update () {
	}
}
