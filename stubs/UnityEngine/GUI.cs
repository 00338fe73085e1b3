// Engine stand-in: immediate-mode GUI controls that answer the host's mouse and typing; nothing is drawn.
namespace UnityEngine
{
	public class GUIStyle { }

	public class GUISkin : Object
	{
		public GUIStyle button = new GUIStyle();
	}

	public static class GUI
	{
		static Rect? focused;
		public static Matrix4x4 matrix = Matrix4x4.identity;

		internal static void Reset()
		{
			focused = null;
			matrix = Matrix4x4.identity;
		}

		/// <summary>The mouse in GUI space: y from the top, through the inverse of the GUI matrix.</summary>
		static Vector2 Mouse()
		{
			Vector3 p = Input.mousePosition;
			return matrix.inverse.MultiplyPoint3x4(new Vector3(p.x, Screen.height - p.y, 0));
		}

		/// <summary>True in the frame a click is released over the button.</summary>
		public static bool Button(Rect position, string text) { return Input.GetMouseButtonUp(0) && position.Contains(Mouse()); }
		public static bool Button(Rect position, string text, GUIStyle style) { return Button(position, text); }

		/// <summary>A click gives the field focus; while it has it, the typed characters go into it.</summary>
		public static string TextField(Rect position, string text)
		{
			if (Input.GetMouseButtonDown(0)) focused = position.Contains(Mouse()) ? position : (Rect?)null;
			if (focused != position) return text;
			foreach (char c in Input.inputString)
				text = c == '\b' ? (text.Length > 0 ? text.Substring(0, text.Length - 1) : text) : text + c;
			return text;
		}
	}
}
