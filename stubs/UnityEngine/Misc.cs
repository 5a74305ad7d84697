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
		public Texture2D(int width, int height) { this.width = width; this.height = height; }

		// The image is not decoded: only its size is read from a PNG or JPEG header.
		public bool LoadImage(byte[] bytes)
		{
			int w = 0, h = 0;
			if (bytes.Length >= 24 && bytes[0] == 0x89 && bytes[1] == 'P' && bytes[2] == 'N' && bytes[3] == 'G')
			{
				w = bytes[16] << 24 | bytes[17] << 16 | bytes[18] << 8 | bytes[19];
				h = bytes[20] << 24 | bytes[21] << 16 | bytes[22] << 8 | bytes[23];
			}
			else if (bytes.Length > 4 && bytes[0] == 0xFF && bytes[1] == 0xD8)
			{
				// walk the segments to a start-of-frame marker (C0..CF but C4, C8, CC)
				for (int i = 2; i + 9 < bytes.Length && bytes[i] == 0xFF; i += 2 + (bytes[i + 2] << 8 | bytes[i + 3]))
				{
					byte m = bytes[i + 1];
					if (m >= 0xC0 && m <= 0xCF && m != 0xC4 && m != 0xC8 && m != 0xCC)
					{
						h = bytes[i + 5] << 8 | bytes[i + 6];
						w = bytes[i + 7] << 8 | bytes[i + 8];
						break;
					}
				}
			}
			if (w <= 0 || h <= 0) return false;
			width = w; height = h;
			return true;
		}

		// No pixels are decoded: every pixel reads as clear.
		public Color GetPixel(int x, int y) => Color.clear;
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
