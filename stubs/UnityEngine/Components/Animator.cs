// Stand-in for UnityEngine.Animator and its companions (Unity engine, not available here): keeps parameter
// state only; no state machine runs, so every state query reports the asked state as reached and finished, except
// a state that a scene ties to a bool parameter (AddState), which is reached while the bool has its value.
// The animation events that a scene registers (AddEvent) are sent after their time when their trigger is set, or
// (under EntryState) when the object becomes active and the default state starts.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum AnimatorCullingMode
	{
		AlwaysAnimate = 0,
		CullUpdateTransforms = 1,
		CullCompletely = 2
	}

	public class RuntimeAnimatorController : Object
	{
	}

	public struct AnimatorStateInfo
	{
		internal Animator animator;
		public bool IsName(string name) { return animator == null || animator.IsIn(name); }
		public bool IsTag(string tag) { return animator == null || animator.IsIn(tag); }
		public float normalizedTime { get { return 1f; } }
	}

	public class Animator : Behaviour
	{
		private readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
		private readonly Dictionary<string, int> m_Ints = new Dictionary<string, int>();
		private readonly Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();
		private readonly HashSet<string> m_Triggers = new HashSet<string>();

		public float speed { get; set; } = 1f;
		public AnimatorCullingMode cullingMode { get; set; }
		public RuntimeAnimatorController runtimeAnimatorController { get; set; }

		public Animator() { }

		public bool isInitialized { get { return gameObject != null && gameObject.activeInHierarchy; } }

		// Animation events of the clips the controller would play, registered by the host's scene: when a trigger is set,
		// a bool turned on or a state played under that name, each function is sent to this object after its time. A list
		// of (name, (time, function)), which Instantiate copies into a prefab's clones.
		private List<KeyValuePair<string, KeyValuePair<float, string>>> m_Events;

		// The name of the default state, which plays each time the animator's object becomes active.
		public const string EntryState = "Entry";

		private void OnEnable() { Fire(EntryState); }

		public void AddEvent(string name, float time, string function)
		{
			if (m_Events == null) m_Events = new List<KeyValuePair<string, KeyValuePair<float, string>>>();
			m_Events.Add(new KeyValuePair<string, KeyValuePair<float, string>>(name, new KeyValuePair<float, string>(time, function)));
		}

		private void Fire(string name)
		{
			if (m_Events == null || !m_Events.Exists(e => e.Key == name)) return;
			AnimationEventPlayer player = gameObject.GetComponent<AnimationEventPlayer>() ?? gameObject.AddComponent<AnimationEventPlayer>();
			foreach (KeyValuePair<string, KeyValuePair<float, string>> e in m_Events)
				if (e.Key == name) player.Pending.Add(new KeyValuePair<float, string>(Time.time + e.Value.Key, e.Value.Value));
		}

		// States (names or tags) that the scene ties to a bool parameter: the animator is in the state while the bool has
		// the value. A state not registered is reached at once. Copied into a prefab's clones like the events.
		private List<(string state, string parameter, bool value)> m_States;

		public void AddState(string state, string parameter, bool value)
		{
			if (m_States == null) m_States = new List<(string state, string parameter, bool value)>();
			m_States.Add((state, parameter, value));
		}

		internal bool IsIn(string state)
		{
			return m_States == null || !m_States.Exists(s => s.state == state) || m_States.Exists(s => s.state == state && GetBool(s.parameter) == s.value);
		}

		public void SetTrigger(string name) { m_Triggers.Add(name); Fire(name); }
		public void ResetTrigger(string name) { m_Triggers.Remove(name); }
		public void SetBool(string name, bool value) { m_Bools[name] = value; if (value) Fire(name); }
		public bool GetBool(string name) { bool v; return m_Bools.TryGetValue(name, out v) && v; }
		public void SetInteger(string name, int value) { m_Ints[name] = value; }
		public int GetInteger(string name) { int v; return m_Ints.TryGetValue(name, out v) ? v : 0; }
		public void SetFloat(string name, float value) { m_Floats[name] = value; }
		public float GetFloat(string name) { float v; return m_Floats.TryGetValue(name, out v) ? v : 0f; }

		public void Play(string stateName) { Play(stateName, -1, 0f); }
		public void Play(string stateName, int layer) { Play(stateName, layer, 0f); }
		public void Play(string stateName, int layer, float normalizedTime) { Fire(stateName); }

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { animator = this }; }

		public void Rebind()
		{
			m_Floats.Clear();
			m_Ints.Clear();
			m_Bools.Clear();
			m_Triggers.Clear();
		}
	}

	// Sends an animator's due animation events while its object is active, as the playing clip would.
	public sealed class AnimationEventPlayer : MonoBehaviour
	{
		internal readonly List<KeyValuePair<float, string>> Pending = new List<KeyValuePair<float, string>>();

		private void Update()
		{
			foreach (KeyValuePair<float, string> e in Pending.ToArray())
			{
				if (e.Key > Time.time) continue;
				Pending.Remove(e);
				SendMessage(e.Value, null, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
