// Stand-in for Unity's engine (UnityEngine): Animator parameters, the prefab's animation events and state machine behaviours.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	// An animation event from the prefab: `after` seconds after `trigger` is set, `call` is sent to the object.
	[Serializable]
	public class AnimatorEvent
	{
		public string trigger;
		public float after;
		public string call;
	}

	// A sub-state machine from the prefab, entered when `trigger` is set: its behaviours get OnStateMachineEnter.
	[Serializable]
	public class AnimatorStateMachine
	{
		public string trigger;
		public List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour> ();
	}

	public class Animator : Behaviour, IFrameTick
	{
		public List<AnimatorEvent> events = new List<AnimatorEvent> ();
		public List<AnimatorStateMachine> stateMachines = new List<AnimatorStateMachine> ();
		public bool applyRootMotion;
		readonly Dictionary<int, object> parameters = new Dictionary<int, object> ();
		readonly List<(float left, string call)> pending = new List<(float, string)> ();

		static readonly uint[] crcTable = MakeTable ();
		static uint[] MakeTable ()
		{
			var t = new uint[256];
			for (uint n = 0; n < 256; n++) {
				uint c = n;
				for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
				t[n] = c;
			}
			return t;
		}

		// CRC32 of the UTF-8 name.
		public static int StringToHash (string name)
		{
			uint c = 0xFFFFFFFFu;
			foreach (byte b in Encoding.UTF8.GetBytes (name)) c = crcTable[(c ^ b) & 0xFF] ^ (c >> 8);
			return (int)~c;
		}

		/// <summary>
		/// Any id is stored, since no controller lists the parameters; Unity ignores, with a
		/// warning, a parameter its controller does not define.
		/// </summary>
		public void SetBool (int id, bool value) => parameters[id] = value;
		public void SetBool (string name, bool value) => SetBool (StringToHash (name), value);
		public bool GetBool (string name) => parameters.TryGetValue (StringToHash (name), out object v) && v is bool b && b;
		public void SetFloat (int id, float value) => parameters[id] = value;
		public void SetFloat (string name, float value) => SetFloat (StringToHash (name), value);
		public void SetInteger (int id, int value) => parameters[id] = value;
		public void SetInteger (string name, int value) => SetInteger (StringToHash (name), value);
		public int GetInteger (string name) => parameters.TryGetValue (StringToHash (name), out object v) && v is int i ? i : 0;
		public void SetTrigger (string name) => SetTrigger (StringToHash (name));
		public void SetTrigger (int id)
		{
			// The trigger stays set, so GetBool keeps returning true for it; Unity resets a
			// trigger once a transition consumes it.
			parameters[id] = true;
			foreach (var e in events)
				if (StringToHash (e.trigger) == id) pending.Add ((e.after, e.call));
			foreach (var m in stateMachines)
				if (StringToHash (m.trigger) == id)
					foreach (var b in m.behaviours) b.OnStateMachineEnter (this, id, default);
		}

		void IFrameTick.FrameTick ()
		{
			for (int i = 0; i < pending.Count; i++) {
				var p = pending[i];
				p.left -= Time.deltaTime;
				pending[i] = p;
				if (p.left > 1e-4f) continue;
				pending.RemoveAt (i--);
				gameObject.SendMessage (p.call, null, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	public abstract class StateMachineBehaviour : Object
	{
		public virtual void OnStateMachineEnter (Animator animator, int stateMachinePathHash, Animations.AnimatorControllerPlayable controller) { }
	}
}

namespace UnityEngine.Animations
{
	public struct AnimatorControllerPlayable { }
}
