// Stand-in for Unity's engine (UnityEngine): Application, Screen, QualitySettings, PlayerPrefs, Debug, Assert, attributes, JsonUtility, GUILayout.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
	// The project's settings: AppContext.BaseDirectory/ProjectSettings.json
	// {"companyName", "productName", "bundleVersion", "layers": [name of layer 0, 1, ...]}.
	internal static class ProjectSettings
	{
		static JObject data;
		static string[] layers;

		static JObject Data {
			get {
				if (data == null) {
					var f = Path.Combine (AppContext.BaseDirectory, "ProjectSettings.json");
					data = File.Exists (f) ? JObject.Parse (File.ReadAllText (f)) : new JObject ();
				}
				return data;
			}
		}

		internal static string BundleVersion => (string)Data ["bundleVersion"] ?? "1.0.0";
		internal static string CompanyName => (string)Data ["companyName"] ?? "DefaultCompany";
		internal static string ProductName => (string)Data ["productName"] ?? "Battle_Royale";
		internal static string[] Layers => layers ?? (layers = Data ["layers"]?.ToObject<string[]> () ?? new[] { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" });
	}

	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
		Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean,
		Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
		Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
	}

	public static class Application
	{
		// ISO codes in SystemLanguage order (Afrikaans .. Vietnamese).
		static readonly string[] codes = "af ar eu be bg ca zh cs da nl en et fo fi fr de el he hu is id it ja ko lv lt nb pl pt ro ru hr sk sl es sv th tr uk vi".Split (' ');

		public static string version => ProjectSettings.BundleVersion;

		public static int targetFrameRate { get; set; } = -1;

		// PERSISTENT_DATA_PATH where set, else Unity's Linux default; created if missing.
		public static string persistentDataPath {
			get {
				var p = Environment.GetEnvironmentVariable ("PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty (p))
					p = Path.Combine (Environment.GetFolderPath (Environment.SpecialFolder.UserProfile), ".config", "unity3d", ProjectSettings.CompanyName, ProjectSettings.ProductName);
				Directory.CreateDirectory (p);
				return p;
			}
		}

		// From LC_ALL / LC_MESSAGES / LANG (e.g. ru_RU.UTF-8), else the current culture; English by default.
		public static SystemLanguage systemLanguage {
			get {
				string lang = null;
				foreach (var v in new[] { "LC_ALL", "LC_MESSAGES", "LANG" })
					if (string.IsNullOrEmpty (lang)) lang = Environment.GetEnvironmentVariable (v);
				if (string.IsNullOrEmpty (lang) || lang == "C" || lang == "POSIX") lang = System.Globalization.CultureInfo.CurrentUICulture.Name;
				var code = lang.Length >= 2 ? lang.Substring (0, 2).ToLowerInvariant () : "";
				if (code == "no" || code == "nn") code = "nb";
				if (code == "sr" || code == "sh") code = "hr";
				int i = Array.IndexOf (codes, code);
				return i < 0 ? SystemLanguage.English : (SystemLanguage)i;
			}
		}

		/// <summary>
		/// Prints the address instead of opening it in the default browser as Unity does.
		/// </summary>
		public static void OpenURL (string url) => Console.WriteLine ("OpenURL: " + url);
	}

	public struct Resolution
	{
		public int width, height;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1, SystemSetting = -2;
	}

	public static class Screen
	{
		public static int width { get; private set; } = 1280;
		public static int height { get; private set; } = 720;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
		/// <summary>
		/// Always 1280x720, even after SetResolution; in Unity this is the display's current mode.
		/// </summary>
		public static Resolution currentResolution => new Resolution { width = 1280, height = 720 };

		/// <summary>
		/// fullscreen is ignored here, unlike Unity, which switches the window mode.
		/// </summary>
		public static void SetResolution (int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
			Debug.Log ("Screen.SetResolution " + width + "x" + height);	// no window here: printed
		}
	}

	public static class QualitySettings
	{
		public static int vSyncCount { get; set; } = 1;
	}

	// Kept in persistentDataPath/PlayerPrefs.json, written at each change.
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;

		static string FilePath => Path.Combine (Application.persistentDataPath, "PlayerPrefs.json");

		static Dictionary<string, string> Values {
			get {
				if (values == null)
					values = File.Exists (FilePath) ? JsonConvert.DeserializeObject<Dictionary<string, string>> (File.ReadAllText (FilePath)) : new Dictionary<string, string> ();
				return values;
			}
		}

		internal static void Clear () => values = null;

		static void Save () => File.WriteAllText (FilePath, JsonConvert.SerializeObject (Values, Formatting.Indented));

		public static string GetString (string key, string defaultValue = "") => Values.TryGetValue (key, out var v) ? v : defaultValue;

		public static void SetString (string key, string value)
		{
			Values [key] = value;
			Save ();
		}

		public static void DeleteAll ()
		{
			Values.Clear ();
			Save ();
		}
	}

	public static class Debug
	{
		public static void Log (object message) => Console.WriteLine (message);

		public static void LogWarning (object message) => Console.WriteLine ("Warning: " + message);

		public static void LogError (object message) => Console.WriteLine ("Error: " + message);

		public static void LogException (Exception exception) => Console.WriteLine ("Error: " + exception);

		/// <summary>
		/// An empty body: nothing is drawn, whereas Unity draws the line in the editor's Scene
		/// view.
		/// </summary>
		public static void DrawRay (Vector3 start, Vector3 dir, Color color) { }
	}

	public class UnityException : Exception
	{
		public UnityException (string message) : base (message) { }
	}

	[AttributeUsage (AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage (AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
	public abstract class PropertyAttribute : Attribute { }

	public sealed class RangeAttribute : PropertyAttribute
	{
		public readonly float min, max;

		public RangeAttribute (float min, float max) { this.min = min; this.max = max; }
	}

	public class HeaderAttribute : PropertyAttribute
	{
		public readonly string header;

		public HeaderAttribute (string header) { this.header = header; }
	}

	// Serializes public and [SerializeField] fields (not properties), as Unity's JsonUtility.
	public static class JsonUtility
	{
		sealed class Fields : DefaultContractResolver
		{
			protected override List<MemberInfo> GetSerializableMembers (Type objectType) => Cloner.Fields (objectType).ConvertAll (f => (MemberInfo)f);

			protected override JsonProperty CreateProperty (MemberInfo member, MemberSerialization memberSerialization)
			{
				var p = base.CreateProperty (member, memberSerialization);
				p.Readable = p.Writable = true;
				return p;
			}
		}

		static readonly JsonSerializerSettings settings = new JsonSerializerSettings { ContractResolver = new Fields () };

		public static string ToJson (object obj, bool prettyPrint = false)
			=> JsonConvert.SerializeObject (obj, prettyPrint ? Formatting.Indented : Formatting.None, settings);

		public static object FromJson (string json, Type type) => JsonConvert.DeserializeObject (json, type, settings);

		public static T FromJson<T> (string json) => (T)FromJson (json, typeof(T));
	}

	// Immediate-mode GUI: a label prints its text (once per distinct text).
	public static class GUILayout
	{
		internal static readonly HashSet<string> printed = new HashSet<string> ();

		public static void Label (string text)
		{
			if (printed.Add (text)) Console.WriteLine (text);
		}
	}
}

namespace UnityEngine.Assertions
{
	public static class Assert
	{
		public static bool raiseExceptions = true;
	}
}
