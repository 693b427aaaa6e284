// The host: builds the scene (Scene.cs), then reads commands from standard input, one a line,
// and runs frames of 1/60 s. See README for the commands.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Host
{
	/// <summary>
	/// Length of one simulated frame; a wait is run as a whole number of steps of this length.
	/// </summary>
	const float Frame = 1f / 60f;

	public static void Main()
	{
		// The scene is reset and built before any command is read, so commands always act on a
		// fresh scene.
		Scene.Build();
		string line;
		while ((line = Console.ReadLine()) != null) Run(line);
	}

	public static void Run(params string[] lines)
	{
		foreach (string line in lines)
		{
			// Repeated spaces give no empty words. An exception on one line is printed as "error:"
			// and the following lines still run.
			try { Command(line.Split(' ', StringSplitOptions.RemoveEmptyEntries)); }
			catch (Exception e) { Console.WriteLine("error: " + e.Message); }
		}
	}

	static void Command(string[] a)
	{
		if (a.Length == 0) return;
		switch (a[0])
		{
			case "wait":
				// The seconds are turned into a rounded count of frames: "wait 0.5" gives 0.5 /
				// (1/60) = 30 steps. Zero or a negative time gives no step.
				for (int i = (int)Math.Round(Number(a[1]) / Frame); i > 0; i--) EngineHost.Step(Frame);
				return;
			case "press":
			case "drag":
				// Both commands set the pointer and hold button 0. Whether a touch starts or
				// continues is decided by the EasyTouch stub, from whether it already tracks a
				// gesture.
				Input.SetMouse(new Vector3(Number(a[1]), Number(a[2])), true);
				return;
			case "release":
				// The button is released at the last pointer position.
				Input.SetMouse(Input.mousePosition, false);
				return;
			case "key":
				// Input.EndFrame clears key-ups after each step, so a key takes effect only during
				// the next wait. An unknown key name throws and is reported as an error.
				Input.SetKeyUp(Enum.Parse<KeyCode>(a[1]));
				return;
			case "axis":
				Input.SetAxis(a[1], Number(a[2]));
				return;
			case "click":
				// All remaining words form the name, so names with spaces such as "Main Camera"
				// work here and in show.
				Find(string.Join(" ", a.Skip(1))).SendMessage("OnMouseDown");
				return;
			case "trigger":
			case "untrigger":
				GameObject obj = Find(a[1]);
				obj.SendMessage(a[0] == "trigger" ? "OnTriggerEnter2D" : "OnTriggerExit2D", Find(a[2]).GetComponent<Collider2D>());
				return;
			case "collide":
				GameObject other = Find(a[2]);
				Find(a[1]).SendMessage("OnCollisionEnter2D", new Collision2D(other, other.transform.position));
				return;
			case "call":
				// With no fourth word the value is null, so Send looks up only a parameterless
				// method of that name.
				Find(a[1]).SendMessage(a[2], a.Length > 3 ? Find(a[3]).transform.position : null);
				return;
			case "show":
				Show(Find(string.Join(" ", a.Skip(1))));
				return;
		}
		// Reached only when no case matched and returned.
		throw new ArgumentException("unknown command " + a[0]);
	}

	/// <summary>
	/// Parsed with the invariant culture, so "0.5" reads the same under any locale.
	/// </summary>
	static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

	/// <summary>The first object of that name in the scene, active or not.</summary>
	public static GameObject Find(string name) =>
		EngineHost.Find(name) ?? throw new ArgumentException("no object " + name);

	static void Show(GameObject go)
	{
		Console.WriteLine(go.name + " active=" + go.activeSelf + " position=" + go.transform.position);
		foreach (Component c in go.GetComponents<Component>())
		{
			var fields = c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance).Select(f => (f.Name, f.GetValue(c)));
			// What every component has (its object, transform and name) is left out.
			var properties = c.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
				.Where(p => p.GetIndexParameters().Length == 0 && p.DeclaringType != typeof(Component) && p.DeclaringType != typeof(UnityEngine.Object))
				.Select(p => (p.Name, Value(p, c)));
			// Members that Format does not handle print nothing, so each line shows only readable
			// values.
			Console.WriteLine("  " + c.GetType().Name + string.Concat(fields.Concat(properties).Select(Format)));
		}
	}

	static object Value(PropertyInfo property, object owner)
	{
		// A getter that throws gives null, which Format then prints as nothing.
		try { return property.GetValue(owner); }
		catch (TargetInvocationException) { return null; }
	}

	// Numbers, bools, strings, enums and vectors as values, engine objects by name; nothing else.
	static string Format((string name, object value) member) => member.value switch
	{
		UnityEngine.Object o => " " + member.name + "=" + (o ? o.name : "none"),
		Enum or string or bool or Vector2 or Vector3 => " " + member.name + "=" + member.value,
		IFormattable number => " " + member.name + "=" + number.ToString("0.###", CultureInfo.InvariantCulture),
		_ => ""
	};
}
