using UnityEngine;

public class BackgroundRotating : MonoBehaviour {

	float rotateSpeed;

	// Use this for initialization
	void Start () 
	{
		// A random start angle and direction keep copies of this background from turning in step.
		transform.localRotation = Quaternion.Euler (0, 0, Random.Range (0, 360));

		// Turns 5 to 7.5 degrees per second, in either direction.
		rotateSpeed = Random.Range (5f, 7.5f) * (Random.value > 0.5f ? 1 : -1);
	}
	
	// Update is called once per frame
	void Update () 
	{
		transform.Rotate (0, 0, rotateSpeed * Time.deltaTime);
	}
}
