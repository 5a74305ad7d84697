// Stand-in for UnityEngine.Resources and TextAsset: text assets are read from the Resources folder beside the game
// assembly; art is absent, so art loads give blank placeholders and prefabs give placeholder prefabs (DESIGN rule (c)).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public TextAsset(byte[] bytes) { this.bytes = bytes; }
		public byte[] bytes { get; }
		public string text => Encoding.UTF8.GetString(bytes);
	}

	public static class Resources
	{
		static readonly string[] textExtensions = { ".txt", ".json", ".bytes" };
		internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

		public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
		public static Object Load(string path) => Load(path, typeof(TextAsset)); // the game loads only text this way

		public static Object Load(string path, Type type)
		{
			string key = type.FullName + ":" + path;
			if (cache.TryGetValue(key, out var cached) && cached) return cached;
			var asset = Create(path, type);
			if (asset != null)
			{
				asset.name = path.Substring(path.LastIndexOf('/') + 1);
				cache[key] = asset;
			}
			return asset;
		}

		static Object Create(string path, Type type)
		{
			if (type == typeof(TextAsset))
			{
				string dir = Path.Combine(Path.GetDirectoryName(Engine.GameAssembly.Location), "Resources");
				foreach (var ext in textExtensions)
				{
					string file = Path.Combine(dir, path + ext);
					if (File.Exists(file)) return new TextAsset(File.ReadAllBytes(file));
				}
				return null;
			}
			if (type == typeof(GameObject)) return new GameObject("", true) { placeholder = true, keep = true };
			if (type.IsAbstract || typeof(Component).IsAssignableFrom(type)) return null;
			return (Object)Cloner.New(type);
		}

		public static void UnloadAsset(Object assetToUnload)
		{
			foreach (var pair in new List<KeyValuePair<string, Object>>(cache))
				if (ReferenceEquals(pair.Value, assetToUnload)) cache.Remove(pair.Key);
		}

		public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { isDone = true };
	}
}
