/*
 * Rotates this leg each frame so its local up points away from rotator, turned ten degrees further
 * counterclockwise.
 */
using UnityEngine;

public class SimonGameRotateLeg : MonoBehaviour
{
	public Transform rotator;

	void Update()
	{		
		var dir  = transform.position - rotator.position;
		var angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
		transform.rotation = Quaternion.Euler (0, 0, angle - 90 + 10);
	}
}
