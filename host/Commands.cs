// The host's typed commands: the player's input (touches, keys, device turns, UI clicks), waiting, and what
// the screen shows.
using System;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;

namespace Host
{
	public static class Commands
	{
		/// <summary>Registers the scenes and loads scene 0.</summary>
		public static void Start()
		{
			Scenes.Register();
			Engine.Start(0);
		}

		/// <summary>Runs one command; false once the start should end.</summary>
		public static bool Run(string line)
		{
			// A blank line gives no words and returns true without running a frame, and repeated
			// spaces are dropped, so "touch  10 20" still has three words.
			var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) return true;
			// Arguments parse with the invariant culture, so "wait 0.5" means half a second in any
			// locale.
			float Number(int i) => float.Parse(words[i], CultureInfo.InvariantCulture);
			switch (words[0])
			{
				// Engine.Run rounds to whole 1/60 s frames, so "wait 0.5" runs 30 frames.
				case "wait": Engine.Run(Number(1)); break;
				case "touch": TouchScript.TouchManager.Instance.Touch(new Vector2(Number(1), Number(2))); break;
				case "drag": TouchScript.TouchManager.Instance.Drag(new Vector2(Number(1), Number(2))); break;
				case "release": TouchScript.TouchManager.Instance.Release(); break;
				// One frame runs at once because Engine.Frame clears keysDown at its end, so
				// GetKeyDown sees the key in exactly that frame.
				case "key": Input.keysDown.Add(Enum.Parse<KeyCode>(words[1])); Engine.Frame(); break;
				case "tilt": Input.deviceOrientation = Enum.Parse<DeviceOrientation>(words[1]); break;
				case "pause": Engine.SendToAll("OnApplicationPause", true); break;
				case "click": Click(words); break;
				case "show": Show(); break;
				case "quit": return false;
				default: Engine.Print("unknown command: " + words[0]); break;
			}
			// Also false once a command has made the game quit, since Application.Quit sets
			// Engine.quit.
			return !Engine.quit;
		}

		static void Click(string[] words)
		{
			// Needs both an object name and a message name, as in "click PlayButton OnClick".
			var target = words.Length > 2 ? GameObject.Find(words[1]) : null;
			if (target == null) { Engine.Print("click: no active object " + (words.Length > 1 ? words[1] : "")); return; }
			object arg = null;
			// A fourth word that parses as an integer is passed as that int; any other word is
			// passed as the object of that name.
			if (words.Length > 3)
				arg = int.TryParse(words[3], out int n) ? n : GameObject.Find(words[3]);
			Engine.Send(target, words[2], arg);
		}

		static void Show()
		{
			// Texts print before sprites, and a text's colour is added only when it is not white.
			foreach (var c in Engine.Live().SelectMany(o => o.components))
				if (c is TextMeshProUGUI t) Engine.Print(c.name + ": " + t.text.Replace("\n", " | ") + (t.color.Equals(Color.white) ? "" : " " + t.color));
				else if (c is GUIText g) Engine.Print(c.name + ": " + g.text);
			foreach (var s in Engine.Live().SelectMany(o => o.components).OfType<SpriteRenderer>())
			{
				var p = s.transform.position;
				Engine.Print(FormattableString.Invariant($"{s.gameObject.name} ({p.x:0.00}, {p.y:0.00}) {s.transform.rotation.angle:0} {s.color}"));
			}
		}
	}
}
