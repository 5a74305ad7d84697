using System.Collections.Generic;

// A coded sequence: its steps in play order, as command words or as the HLS file the toy stores.
public class MakerCodingSequence {
	public List<MakerCodingStep> steps { get; private set; }

	public MakerCodingSequence () {
		steps = new List<MakerCodingStep> ();
	}

	public void AddStep (MakerCodingStep step) {
		steps.Add (step);
	}

	public ushort[] GetCommands () {
		List<ushort> commands = new List<ushort> ();
		foreach (MakerCodingStep step in steps) {
			commands.AddRange (step.GetCommands ());
		}
		return commands.ToArray ();
	}

	// The words, two bytes each, low byte first.
	public byte[] GetByteArray () {
		ushort[] commands = GetCommands ();
		byte[] bytes = new byte[commands.Length * 2];
		for (int i = 0; i < commands.Length; i++) {
			bytes[i * 2] = (byte)(commands[i] & 0xFF);
			bytes[i * 2 + 1] = (byte)(commands[i] >> 8);
		}
		return bytes;
	}
}
