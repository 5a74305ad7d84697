/*
 * Plain data holder for an integer x, y position and filled and connected flags.
 */
using UnityEngine;

public class CodingNode : MonoBehaviour {

	public int x;
	public int y;
	
	public bool filled;
	public bool connected;
}
