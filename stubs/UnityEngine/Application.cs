// Stand-in for UnityEngine.Application: data path, platform, frame rate and (legacy) level loading.
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor, IPhonePlayer, Android, LinuxPlayer }

	public static class Application
	{
		static string dataPath;

		public static string persistentDataPath
		{
			get => dataPath ??= Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH") is string env && env.Length > 0
				? env : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".config", "unity3d", "Game");
			internal set => dataPath = value;
		}

		public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
		public static int targetFrameRate { get; set; } = -1;
		public static string loadedLevelName { get; internal set; } = "";

		// As in Unity, the load happens at the start of the next frame.
		public static void LoadLevel(string name) => Engine.QueueLoad(name, null);

		public static AsyncOperation LoadLevelAsync(string name)
		{
			var op = new AsyncOperation();
			Engine.QueueLoad(name, op);
			return op;
		}
	}
}

// BLELogCanvas and its wrapper import this namespace and use none of it; a namespace needs a
// public type to be seen from the game's assembly.
namespace UnityEngine.SceneManagement {
	public static class SceneManager { }
}
