using System;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

namespace Player
{
	/// <summary>
	/// The user's input, one command a line: click, key, hold, release, touch, wait, screen, show, quit.
	/// </summary>
	public class Commands
	{
		private readonly TextWriter _out;

		public Commands(TextWriter output)
		{
			_out = output;
		}

		/// <summary>
		/// Runs one command line; returns false on quit.
		/// </summary>
		public bool Execute(string line)
		{
			string[] parts = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
			if (parts.Length == 0)
				return true;
			string arg = parts.Length > 1 ? parts[1].Trim() : string.Empty;
			switch (parts[0])
			{
				case "quit":
					return false;
				case "wait":
					Host.RunSeconds(float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture));
					return true;
				case "screen":
					_out.Write(Screen());
					return true;
				case "show":
					_out.WriteLine(Show(arg));
					return true;
				case "click":
					GameObject target = Find(arg);
					if (target == null)
						_out.WriteLine("no such object: " + arg);
					else
						UICamera.Click(target);
					Host.Step();
					return true;
				case "key":
					Input.SetKey(ParseKey(arg), true);
					Host.Step();
					Input.SetKey(ParseKey(arg), false);
					Host.Step();
					return true;
				case "hold":
					Input.SetKey(ParseKey(arg), true);
					Host.Step();
					return true;
				case "release":
					Input.SetKey(ParseKey(arg), false);
					Host.Step();
					return true;
				case "touch":
					Touch(arg);
					Host.Step();
					return true;
				case "load":
					Application.LoadLevel(arg);
					Host.Step();
					Host.Step();
					return true;
				case "gui":
					if (arg.Length == 0)
					{
						_out.WriteLine("[OnGUI]");
						foreach (string drawn in GUI.Drawn)
							_out.WriteLine("  " + drawn);
						return true;
					}
					GUI.Press(arg);
					Host.Step();
					if (!GUI.Drawn.Contains("[" + arg + "]") && !GUI.Drawn.Contains("[ ] " + arg) && !GUI.Drawn.Contains("[x] " + arg))
						_out.WriteLine("no such GUI button: " + arg);
					return true;
				case "type":
					GUI.Type(arg);
					Host.Step();
					return true;
				default:
					_out.WriteLine("unknown command: " + parts[0]);
					return true;
			}
		}

		/// <summary>
		/// touch &lt;a&gt; &lt;b&gt;: a comes to rest against b and the engine's enter messages are sent;
		/// the exit follows at the physics step at which they no longer overlap (TableContacts).
		/// </summary>
		private void Touch(string arg)
		{
			string[] names = arg.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			if (names.Length != 2)
			{
				_out.WriteLine("usage: touch <a> <b>");
				return;
			}
			GameObject a = Find(names[0]), b = Find(names[1]);
			if (a == null || b == null)
			{
				_out.WriteLine("no such object: " + (a == null ? names[0] : names[1]));
				return;
			}
			string refused = TableContacts.Touch(a, b);
			if (refused != null)
				_out.WriteLine(refused);
		}

		private static KeyCode ParseKey(string name)
		{
			return (KeyCode)Enum.Parse(typeof(KeyCode), name, true);
		}

		/// <summary>
		/// The live object of that name, an active one first.
		/// </summary>
		public static GameObject Find(string name)
		{
			var all = EngineLoop.LiveObjects().Where(g => g.name == name).ToList();
			return all.FirstOrDefault(g => g.activeInHierarchy) ?? all.FirstOrDefault();
		}

		/// <summary>
		/// The text renderer: the active labels and sprites under each UIRoot (a tiled sprite with the
		/// number of times it repeats).
		/// </summary>
		public static string Screen()
		{
			var sb = new StringBuilder();
			foreach (UIRoot root in UIRoot.list.ToArray())
			{
				if (root == null || !root.gameObject.activeInHierarchy)
					continue;
				sb.AppendLine("[" + root.name + "]");
				Describe(root.transform, sb, string.Empty);
			}
			// 3D text the main camera shows in the world, such as the points plings.
			bool world = false;
			foreach (GameObject go in EngineLoop.LiveObjects())
			{
				TextMesh text = go.GetComponent<TextMesh>();
				if (text == null || !go.activeInHierarchy || string.IsNullOrEmpty(text.text))
					continue;
				if (!world)
					sb.AppendLine("[World]");
				world = true;
				Transform parent = go.transform.parent;
				sb.AppendLine("  " + (parent != null ? parent.name + "/" : string.Empty) + go.name + ": " + text.text);
			}
			return sb.ToString();
		}

		private static void Describe(Transform t, StringBuilder sb, string path)
		{
			foreach (Transform child in t)
			{
				if (!child.gameObject.activeSelf)
					continue;
				string name = path + child.name;
				UILabel label = child.GetComponent<UILabel>();
				if (label != null && label.enabled && !string.IsNullOrEmpty(label.text))
					sb.AppendLine("  " + name + ": " + label.text);
				UISprite sprite = child.GetComponent<UISprite>();
				if (sprite != null && sprite.enabled && !string.IsNullOrEmpty(sprite.spriteName))
					sb.AppendLine("  " + name + ": (" + sprite.spriteName + ")" + Tiles(sprite));
				Describe(child, sb, name + "/");
			}
		}

		/// <summary>
		/// A tiled sprite repeats its sprite over its width: " x" and the number of times it shows.
		/// </summary>
		private static string Tiles(UISprite sprite)
		{
			if (!(sprite is UITiledSprite))
				return string.Empty;
			return string.Format(System.Globalization.CultureInfo.InvariantCulture, " x{0:0.##}", sprite.transform.localScale.x / sprite.GetAtlasSprite().outer.width);
		}

		/// <summary>
		/// What a viewer would see of one object: active state, position, rotation (when turned),
		/// velocity, animation, sound.
		/// </summary>
		public static string Show(string name)
		{
			GameObject go = Find(name);
			if (go == null)
				return "no such object: " + name;
			var sb = new StringBuilder(go.name);
			sb.Append(go.activeInHierarchy ? " active" : " inactive");
			Vector3 p = go.transform.position;
			sb.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, " position ({0:0.##}, {1:0.##}, {2:0.##})", p.x, p.y, p.z);
			if (go.transform.rotation != Quaternion.identity)
			{
				Vector3 r = go.transform.rotation.eulerAngles;
				sb.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, " rotation ({0:0.#}, {1:0.#}, {2:0.#})", r.x, r.y, r.z);
			}
			if (go.rigidbody != null)
			{
				Vector3 v = go.rigidbody.velocity;
				sb.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, " velocity ({0:0.##}, {1:0.##}, {2:0.##})", v.x, v.y, v.z);
			}
			if (go.animation != null && go.animation.isPlaying)
			{
				foreach (AnimationState state in go.animation)
					if (go.animation.IsPlaying(state.name))
						sb.Append(" animation " + state.name);
			}
			if (go.audio != null && go.audio.isPlaying && go.audio.clip != null)
			{
				sb.Append(" sound " + go.audio.clip.name);
				if (go.audio.volume < 1f)
					sb.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, " volume {0:0.##}", go.audio.volume);
			}
			return sb.ToString();
		}
	}
}
