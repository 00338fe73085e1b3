// Engine stand-in: mouse, keys, touches and the named buttons of the game's input settings, as the host gives them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public enum KeyCode { None, Backspace, Return, Escape, Space, A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, Mouse0, Mouse1, Mouse2 }

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		static HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		static Dictionary<int, Vector2> lastTouches = new Dictionary<int, Vector2>();
		static Touch[] current = new Touch[0];
		static Dictionary<string, KeyCode> buttons;

		internal static void Reset()
		{
			held.Clear();
			down.Clear();
			up.Clear();
			lastTouches.Clear();
			current = new Touch[0];
		}

		/// <summary>Reads the host's input into this frame: presses and releases since the last frame, touch phases.</summary>
		internal static void BeginFrame()
		{
			var now = new HashSet<KeyCode>(Host.keys);
			for (int i = 0; i < 3; i++) if (Host.mouseButtons[i]) now.Add(KeyCode.Mouse0 + i);
			// As the engine does, the first touch also acts as the mouse: button 0 held, mousePosition at that touch.
			if (Host.touches.Count > 0) now.Add(KeyCode.Mouse0);
			down = new HashSet<KeyCode>(now.Except(held));
			up = new HashSet<KeyCode>(held.Except(now));
			held = now;
			inputString = Host.typed;
			Host.typed = "";
			var touches = new List<Touch>();
			foreach (Touch t in Host.touches)
			{
				Vector2 last;
				bool known = lastTouches.TryGetValue(t.fingerId, out last);
				var touch = t;
				touch.deltaPosition = known ? t.position - last : Vector2.zero;
				touch.phase = !known ? TouchPhase.Began : touch.deltaPosition != Vector2.zero ? TouchPhase.Moved : TouchPhase.Stationary;
				touches.Add(touch);
			}
			foreach (var pair in lastTouches)
				if (!Host.touches.Any(t => t.fingerId == pair.Key))
					touches.Add(new Touch { fingerId = pair.Key, position = pair.Value, phase = TouchPhase.Ended });
			lastTouches = Host.touches.ToDictionary(t => t.fingerId, t => t.position);
			current = touches.ToArray();
		}

		public static Vector3 mousePosition { get { return current.Length > 0 ? (Vector3)current[0].position : Host.mousePosition; } }
		public static string inputString { get; private set; }
		public static bool anyKey { get { return held.Count > 0; } }
		public static Touch[] touches { get { return (Touch[])current.Clone(); } }
		public static int touchCount { get { return current.Length; } }

		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
		public static bool GetKey(string name) { return GetKey(Key(name)); }
		public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }
		public static bool GetButton(string name) { return GetKey(Button(name)); }
		public static bool GetButtonDown(string name) { return GetKeyDown(Button(name)); }
		public static bool GetButtonUp(string name) { return GetKeyUp(Button(name)); }

		static KeyCode Key(string name)
		{
			if (name.StartsWith("mouse ")) return KeyCode.Mouse0 + int.Parse(name.Substring(6));
			return (KeyCode)Enum.Parse(typeof(KeyCode), name, true);
		}

		/// <summary>The named buttons come from the game's input settings, one "name=key" a line.</summary>
		static KeyCode Button(string name)
		{
			if (buttons == null)
			{
				buttons = new Dictionary<string, KeyCode>();
				foreach (string line in File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "ProjectSettings", "InputManager.txt")))
				{
					string[] parts = line.Split('=');
					if (parts.Length == 2 && !line.StartsWith("#")) buttons[parts[0].Trim()] = Key(parts[1].Trim());
				}
			}
			KeyCode key;
			if (!buttons.TryGetValue(name, out key)) throw new ArgumentException("Input Button " + name + " is not setup.");
			return key;
		}
	}
}
