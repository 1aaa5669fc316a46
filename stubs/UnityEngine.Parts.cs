// Stand-in for the engine (UnityEngine): screen and camera, 2D box colliders and OverlapPoint, PlayerPrefs
// kept in a text file, Resources read from text files, and the plain render/asset types the scripts set.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Screen
	{
		public static int width = 720;
		public static int height = 1280;
	}

	// Orthographic: the screen's height spans 2 * orthographicSize world units around the camera position.
	public class Camera : Behaviour
	{
		public float orthographicSize = 5;
		public bool orthographic = true;

		public static Camera main
		{
			get {
				foreach (Component c in Engine.comps)
					if (c is Camera cam && !cam.destroyed && cam._enabled && cam.go.CompareTag("MainCamera") && cam.go.activeInHierarchy) return cam;
				return null;
			}
		}
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			float k = 2 * orthographicSize / Screen.height;
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x - Screen.width / 2f) * k, c.y + (p.y - Screen.height / 2f) * k, c.z + p.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			float k = 2 * orthographicSize / Screen.height;
			Vector3 c = transform.position;
			return new Vector3((p.x - c.x) / k + Screen.width / 2f, (p.y - c.y) / k + Screen.height / 2f, p.z - c.z);
		}
	}

	public class Collider2D : Behaviour
	{
		public Vector2 offset;
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1, 1);
	}

	public static class Physics2D
	{
		// The box is centred at transform.position + offset (scale ignored). When several boxes hold the
		// point, the one nearest the camera (smallest z) wins; on equal z the first created.
		public static Collider2D OverlapPoint(Vector2 point)
		{
			BoxCollider2D best = null;
			float bz = 0;
			foreach (Component c in Engine.comps) {
				if (!(c is BoxCollider2D b) || b.destroyed || !b._enabled || !b.go.activeInHierarchy) continue;
				Vector3 w = b.transform.position;
				if (Math.Abs(point.x - w.x - b.offset.x) <= b.size.x / 2 && Math.Abs(point.y - w.y - b.offset.y) <= b.size.y / 2
					&& ((object)best == null || w.z < bz)) { best = b; bz = w.z; }
			}
			return best;
		}
	}

	// Kept as key=value lines in FilePath, written on every Set, read on first use.
	public static class PlayerPrefs
	{
		static string path = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");
		static Dictionary<string, string> data;
		public static string FilePath { get { return path; } set { path = value; data = null; } }

		static Dictionary<string, string> Data
		{
			get {
				if (data != null) return data;
				data = new Dictionary<string, string>();
				if (File.Exists(path))
					foreach (string line in File.ReadAllLines(path)) {
						int i = line.LastIndexOf('=');
						if (i > 0) data[line.Substring(0, i)] = line.Substring(i + 1);
					}
				return data;
			}
		}
		public static int GetInt(string key) => GetInt(key, 0);
		public static int GetInt(string key, int defaultValue) =>
			Data.TryGetValue(key, out string s) && int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out int v) ? v : defaultValue;
		public static float GetFloat(string key) => GetFloat(key, 0f);
		public static float GetFloat(string key, float defaultValue) =>
			Data.TryGetValue(key, out string s) && float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out float v) ? v : defaultValue;
		public static void SetInt(string key, int value) => Set(key, value.ToString(CultureInfo.InvariantCulture));
		public static void SetFloat(string key, float value) => Set(key, value.ToString("R", CultureInfo.InvariantCulture));
		static void Set(string key, string value)
		{
			Data[key] = value;
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
			File.WriteAllLines(path, data.Select(kv => kv.Key + "=" + kv.Value));
		}
		internal static void Forget() { data = null; }
	}

	public static class Resources
	{
		public static string Root = Path.Combine(AppContext.BaseDirectory, "Resources");
		// Reads Root/path.txt; null when missing or T is not a TextAsset.
		public static T Load<T>(string path) where T : Object
		{
			string f = Path.Combine(Root, path + ".txt");
			if (!typeof(T).IsAssignableFrom(typeof(TextAsset)) || !File.Exists(f)) return null;
			return (T)(Object)new TextAsset(File.ReadAllText(f)) { name = Path.GetFileName(path) };
		}
	}

	public class TextAsset : Object
	{
		public TextAsset(string text) { this.text = text; }
		public string text { get; }
		public override string ToString() => text;
	}

	public class Sprite : Object { }

	public class Material : Object
	{
		readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
		public void SetTextureOffset(string name, Vector2 value) { offsets[name] = value; }
		public Vector2 GetTextureOffset(string name) => offsets.TryGetValue(name, out Vector2 v) ? v : Vector2.zero;
	}

	public class SpriteRenderer : Component
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class TextMesh : Component
	{
		public string text = "";
	}

	public class ParticleSystem : Component
	{
		public int emitCount;   // particles emitted so far
		public void Emit(int count) { emitCount += count; }
	}
}

namespace UnityEngine.UI
{
	public class Image : MonoBehaviour
	{
		[SerializeField] float fill = 1;
		public float fillAmount { get { return fill; } set { fill = Mathf.Clamp(value, 0f, 1f); } }
	}
}
