/*
 * Value type pairing a type string with a Vector3 offset and a size that defaults to 1.
 */
using UnityEngine;

public struct HouseGameData
{
	public HouseGameData(string _type, Vector3 _offset, int _size)
	{
		type = _type;
		offset = _offset;
		size = _size;
	}
	public HouseGameData(string _type, Vector3 _offset) : this(_type, _offset, 1) { }
	public string type;
	public Vector3 offset;
	public int size;
}
