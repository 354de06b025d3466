// Each test starts the host afresh (scene 0, saved settings in a file of its own) and drives it with the
// player's typed commands; the engine is one static state, so tests run one at a time.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Host;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
	readonly StringWriter output = new StringWriter();
	protected readonly string prefs = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".txt");

	protected GameTest()
	{
		Engine.prefsPath = prefs;
		Engine.output = output;
	}

	protected void Start(params string[] saved)
	{
		File.WriteAllLines(prefs, saved);
		Commands.Start();
	}

	/// <summary>Runs the commands and returns what they printed.</summary>
	protected string Run(params string[] commands)
	{
		int from = output.GetStringBuilder().Length;
		foreach (var c in commands) Commands.Run(c);
		return output.ToString().Substring(from);
	}

	/// <summary>From the start to the game scene.</summary>
	protected void StartGame(params string[] saved)
	{
		Start(saved);
		Run("wait 2.1", "click Menu LoadLevel 2", "wait 0.05");
	}

	protected static T Get<T>(string name) => GameObject.Find(name).GetComponent<T>();
	protected static GameObject Manager => GameObject.FindWithTag("GameManager");
	protected static Enemy[] Zombies => GameObject.FindGameObjectsWithTag("enemy").Select(z => z.GetComponent<Enemy>()).ToArray();
	protected static string Text(string name) => Get<TMPro.TextMeshProUGUI>(name).text;

	/// <summary>The screen point, in pixels, over a world position.</summary>
	protected static string Screen(Vector3 p) => FormattableString.Invariant($"{p.x * Engine.pixelsPerUnit + Engine.screenWidth / 2} {p.y * Engine.pixelsPerUnit + Engine.screenHeight / 2}");

	protected static object Field(object target, string name) => target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(target);
	protected static void SetField(object target, string name, object value) => target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);

	/// <summary>Waits until a zombie has come on screen and returns it.</summary>
	protected Enemy VisibleZombie()
	{
		for (int i = 0; i < 40 * 60; i++)
		{
			var z = Zombies.FirstOrDefault(e => e.GetComponent<Fade>().GetIsVisible() && (bool)Field(e, "alive"));
			if (z != null) return z;
			Engine.Frame();
		}
		throw new Exception("no zombie came on screen");
	}

	public void Dispose()
	{
		Engine.output = Console.Out;
		File.Delete(prefs);
	}
}
