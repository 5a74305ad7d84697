using System.Text;
using UnityEngine;

// Writes the text the toy sends (DebugString, LogString, ErrorString: the op code, then the text) to the console.
public class MakerToyLog {
	public void ProcessDebug (byte[] data) {
		Debug.Log ("[Toy] " + TextOf (data));
	}

	public void ProcessLog (byte[] data) {
		Debug.LogWarning ("[Toy] " + TextOf (data));
	}

	public void ProcessError (byte[] data) {
		Debug.LogError ("[Toy] " + TextOf (data));
	}

	string TextOf (byte[] data) {
		return Encoding.ASCII.GetString (data, 1, data.Length - 1).TrimEnd ('\0');
	}
}
