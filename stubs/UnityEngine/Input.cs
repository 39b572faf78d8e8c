// Stand-in for the Unity engine (not Unity's code): Input — touches, mouse and keys as the host feeds them,
// taken as a snapshot at the start of each frame; the Down edges come from the change since the last frame.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase
	{
		Began = 0,
		Moved = 1,
		Stationary = 2,
		Ended = 3,
		Canceled = 4
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
	}

	public enum KeyCode
	{
		None = 0,
		Backspace = 8,
		Tab = 9,
		Return = 13,
		Escape = 27,
		Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow,
		Menu = 319,
		Mouse0 = 323, Mouse1, Mouse2
	}

	public static class Input
	{
		// what the host set (the next frame's state)
		internal static Touch[] s_NextTouches = new Touch[0];
		internal static Vector2 s_NextMouse;
		internal static readonly bool[] s_NextButtons = new bool[3];
		internal static readonly HashSet<KeyCode> s_NextKeys = new HashSet<KeyCode>();

		static Touch[] s_Touches = new Touch[0];
		static Vector2 s_Mouse;
		static readonly bool[] s_Buttons = new bool[3];
		static readonly HashSet<KeyCode> s_Keys = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> s_PrevKeys = new HashSet<KeyCode>();

		public static Touch[] touches => (Touch[])s_Touches.Clone();
		public static int touchCount => s_Touches.Length;

		public static Vector3 mousePosition => new Vector3(s_Mouse.x, s_Mouse.y, 0f);
		public static bool GetMouseButton(int button) => s_Buttons[button];

		public static bool GetKeyDown(KeyCode key) => s_Keys.Contains(key) && !s_PrevKeys.Contains(key);

		// the start of a frame
		internal static void NextFrame()
		{
			s_Touches = (Touch[])s_NextTouches.Clone();
			s_Mouse = s_NextMouse;
			s_NextButtons.CopyTo(s_Buttons, 0);
			s_PrevKeys.Clear();
			s_PrevKeys.UnionWith(s_Keys);
			s_Keys.Clear();
			s_Keys.UnionWith(s_NextKeys);
		}

		internal static void Reset()
		{
			s_NextTouches = s_Touches = new Touch[0];
			s_NextMouse = s_Mouse = Vector2.zero;
			for (int i = 0; i < 3; i++)
				s_NextButtons[i] = s_Buttons[i] = false;
			s_NextKeys.Clear();
			s_Keys.Clear();
			s_PrevKeys.Clear();
		}
	}
}
