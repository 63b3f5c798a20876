// Stand-in for UnityEngine.Animator and its companions (Unity engine, not available here): keeps parameter
// state only; no state machine runs, so every state query reports the asked state as reached and finished.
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
		public bool IsName(string name) { return true; }
		public bool IsTag(string tag) { return true; }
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

		public void SetTrigger(string name) { m_Triggers.Add(name); }
		public void ResetTrigger(string name) { m_Triggers.Remove(name); }
		public void SetBool(string name, bool value) { m_Bools[name] = value; }
		public bool GetBool(string name) { bool v; return m_Bools.TryGetValue(name, out v) && v; }
		public void SetInteger(string name, int value) { m_Ints[name] = value; }
		public int GetInteger(string name) { int v; return m_Ints.TryGetValue(name, out v) ? v : 0; }
		public void SetFloat(string name, float value) { m_Floats[name] = value; }
		public float GetFloat(string name) { float v; return m_Floats.TryGetValue(name, out v) ? v : 0f; }

		public void Play(string stateName) { Play(stateName, -1, 0f); }
		public void Play(string stateName, int layer) { Play(stateName, layer, 0f); }
		public void Play(string stateName, int layer, float normalizedTime) { }

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(); }

		public void Rebind()
		{
			m_Floats.Clear();
			m_Ints.Clear();
			m_Bools.Clear();
			m_Triggers.Clear();
		}
	}
}
