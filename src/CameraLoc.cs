using UnityEngine;

public class CameraLoc : MonoBehaviour
{
	public int loc = 0;
	public Vector3 dir = Vector3.zero;
	public bool moveCam = false;

	// Set in the scene: the camera's preset positions (the first item's first), the distance
	// between two items and the sliding speed.
	public Vector3[] positions = null;
	public float spacing = 0;
	public float speed = 0;

	private void Update ()
	{
		if (moveCam == true) {
			Vector3 place = positions [0] + Vector3.right * (spacing * loc);
			transform.position = transform.position + dir * (speed * Time.deltaTime);
			if ((place.x - transform.position.x) * dir.x <= 0) {
				transform.position = place;
				moveCam = false;
			}
		}
	}
	public void MoveToPos (int i)
	{
		moveCam = false;
		transform.position = positions [i];
	}
}
