// Stand-in for the rest of the Unity engine the game touches: input, camera, renderers, materials, textures,
// particles, layers, movies, gizmos and device info. Nothing is rendered; these hold the values the game uses.
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	public static class Input
	{
		// Set by the host (tests); no button is held, as the host presses items directly.
		public static Vector3 mousePosition { get; set; }
		public static bool GetMouseButton(int button) => false;
	}

	public static class SystemInfo
	{
		static string id;

		// A stable id for this machine (and user), as a hex digest.
		public static string deviceUniqueIdentifier => id ??= Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(
			(File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName) + "/" + Environment.UserName))).ToLowerInvariant();
	}

	public class Camera : Behaviour
	{
		// The first active camera tagged MainCamera; the scenes are not here, so when there is none a blank one is
		// made in the current scene, as each scene has its main camera.
		public static Camera main
		{
			get
			{
				foreach (var c in Object.FindObjectsOfType<Camera>())
					if (c.enabled && c.gameObject.tag == "MainCamera") return c;
				var go = new GameObject("Main Camera");
				go.tag = "MainCamera";
				return go.AddComponent<Camera>();
			}
		}

		// No projection: screen and world coordinates are the same.
		public Vector3 ScreenToWorldPoint(Vector3 position) => position;
	}

	public class Renderer : Component
	{
		Material mat;
		public bool enabled { get; set; } = true;
		// Nothing is culled: an enabled renderer on an active object counts as seen.
		public bool isVisible => enabled && gameObject.activeInHierarchy;
		// As in Unity, the renderer gets its own material on first use.
		public Material material { get => mat ??= new Material(); set => mat = value; }
	}

	public class MeshRenderer : Renderer { }
	public class TrailRenderer : Renderer
	{
		public float time { get; set; } = 5f;
	}
	public class MeshFilter : Component { }

	public class Material : Object
	{
		// Immutable maps, so that a copy (Instantiate) never shares later changes with its original.
		ImmutableDictionary<string, float> floats = ImmutableDictionary<string, float>.Empty;
		ImmutableDictionary<string, Color> colors = ImmutableDictionary<string, Color>.Empty;

		public void SetFloat(string name, float value) => floats = floats.SetItem(name, value);
		public float GetFloat(string name) => floats.TryGetValue(name, out float v) ? v : 0f;
		public void SetColor(string name, Color value) => colors = colors.SetItem(name, value);
	}

	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public class Texture2D : Texture
	{
		// Row 0 is the bottom row, as in Unity; a texture with no pixels (a blank placeholder) reads clear.
		Color[] pixels;

		public Texture2D(int width, int height) { this.width = width; this.height = height; }

		static int BigEndian(byte[] b, int i) => System.Buffers.Binary.BinaryPrimitives.ReadInt32BigEndian(b.AsSpan(i));

		static int Paeth(int a, int b, int c)
		{
			int p = a + b - c, pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c);
			return pa <= pb && pa <= pc ? a : pb <= pc ? b : c;
		}

		// Decodes a PNG of 8-bit RGB or RGBA, not interlaced; any other image is refused.
		public bool LoadImage(byte[] bytes)
		{
			if (bytes.Length < 33 || bytes[0] != 0x89 || bytes[1] != 'P' || bytes[2] != 'N' || bytes[3] != 'G') return false;
			int w = BigEndian(bytes, 16), h = BigEndian(bytes, 20), channels = bytes[25] == 2 ? 3 : bytes[25] == 6 ? 4 : 0;
			if (w <= 0 || h <= 0 || bytes[24] != 8 || channels == 0 || bytes[28] != 0) return false;
			var data = new MemoryStream();
			for (int i = 8; i + 8 <= bytes.Length; i += 12 + BigEndian(bytes, i))
				if (Encoding.ASCII.GetString(bytes, i + 4, 4) == "IDAT") data.Write(bytes, i + 8, BigEndian(bytes, i));
			data.Position = 0;
			using var z = new System.IO.Compression.ZLibStream(data, System.IO.Compression.CompressionMode.Decompress);
			int stride = w * channels;
			byte[] row = new byte[stride], prev = new byte[stride];
			var decoded = new Color[w * h];
			for (int y = 0; y < h; y++)
			{
				int filter = z.ReadByte();
				z.ReadExactly(row);
				for (int i = 0; i < stride; i++)
				{
					int a = i >= channels ? row[i - channels] : 0, b = prev[i], c = i >= channels ? prev[i - channels] : 0;
					row[i] += (byte)(filter switch { 1 => a, 2 => b, 3 => (a + b) / 2, 4 => Paeth(a, b, c), _ => 0 });
				}
				for (int x = 0; x < w; x++)
				{
					int p = x * channels;
					decoded[(h - 1 - y) * w + x] = new Color(row[p] / 255f, row[p + 1] / 255f, row[p + 2] / 255f, channels == 4 ? row[p + 3] / 255f : 1f);
				}
				(prev, row) = (row, prev);
			}
			pixels = decoded; width = w; height = h;
			return true;
		}

		// Coordinates outside the texture repeat, Unity's default wrap mode.
		public Color GetPixel(int x, int y) => pixels == null ? Color.clear : pixels[(y % height + height) % height * width + (x % width + width) % width];
	}

	public class Sprite : Object { }

	public class ParticleSystem : Component
	{
		// Unity's defaults: 5 s of emission, particles living 5 s; it plays on awake.
		const float Life = 10f;
		float start = Time.time;

		public void Play() => start = Time.time;
		public bool IsAlive() => Time.time - start < Life;
	}

	public enum FullScreenMovieControlMode { Hidden }
	public enum FullScreenMovieScalingMode { AspectFill }

	public static class Handheld
	{
		// No video output: the movie is logged.
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode)
		{
			Debug.Log("PlayFullScreenMovie: " + path);
			return true;
		}
	}

	public struct LayerMask
	{
		static readonly Dictionary<string, int> layers = new Dictionary<string, int>
			{ ["Default"] = 0, ["TransparentFX"] = 1, ["Ignore Raycast"] = 2, ["Water"] = 4, ["UI"] = 5 };

		// The project's layers are not here: each new name gets the next free user layer (8 on).
		public static int NameToLayer(string layerName)
		{
			if (!layers.TryGetValue(layerName, out int layer))
				layers[layerName] = layer = Math.Max(8, layers.Count + 3);
			return layer;
		}
	}

	public static class Gizmos
	{
		// Gizmos are drawn only in the editor.
		public static Color color { get; set; }
		public static void DrawWireSphere(Vector3 center, float radius) { }
	}
}
