// Stand-in for Unity's engine (UnityEngine): keyboard input, driven by the host (the Player's commands, tests).
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// The values match Unity's KeyCode, but only these keys are defined.
	/// </summary>
	public enum KeyCode
	{
		None = 0, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		LeftShift = 304, LeftControl = 306
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode> (), down = new HashSet<KeyCode> ();

		static Input () => EngineLoop.ResetHooks.Add (() => { held.Clear (); down.Clear (); });

		public static bool GetKey (KeyCode key) => held.Contains (key);
		public static bool GetKeyDown (KeyCode key) => down.Contains (key);

		public static void SetKey (KeyCode key, bool isDown)
		{
			if (!isDown) held.Remove (key);
			else if (held.Add (key)) down.Add (key);
		}

		internal static void EndFrame () => down.Clear ();
	}
}
