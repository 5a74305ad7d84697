using UnityEngine;

// Small helpers the screens share, called both as extension methods and statically.
public static class CuriousUtilities
{
	// r, g, b on a 0-255 scale, a on 0-1.
	public static Color GetRGBColor(float r, float g, float b, float a = 1f)
	{
		return new Color(r / 255f, g / 255f, b / 255f, a);
	}

	public static Color SetAlpha(this Color color, float alpha)
	{
		color.a = alpha;
		return color;
	}

	public static void SetLocalPosX(this Transform t, float x, bool snapping = false)
	{
		Vector3 p = t.localPosition;
		p.x = snapping ? Mathf.Round(x) : x;
		t.localPosition = p;
	}

	public static void SetLocalPosY(this Transform t, float y)
	{
		Vector3 p = t.localPosition;
		p.y = y;
		t.localPosition = p;
	}

	public static void SetLocalPosZ(this Transform t, float z)
	{
		Vector3 p = t.localPosition;
		p.z = z;
		t.localPosition = p;
	}

	public static void SetPosX(this Transform t, float x)
	{
		Vector3 p = t.position;
		p.x = x;
		t.position = p;
	}

	public static void SetPosY(this Transform t, float y)
	{
		Vector3 p = t.position;
		p.y = y;
		t.position = p;
	}

	public static void SetPosZ(this Transform t, float z)
	{
		Vector3 p = t.position;
		p.z = z;
		t.position = p;
	}

	// Sets the layer on the object and every child below it.
	public static void SetLayerRecursive(this GameObject obj, int layer)
	{
		obj.layer = layer;
		foreach (Transform child in obj.transform)
		{
			child.gameObject.SetLayerRecursive(layer);
		}
	}

	public static void SetLayerRecursive(this Transform t, int layer)
	{
		t.gameObject.SetLayerRecursive(layer);
	}
}
