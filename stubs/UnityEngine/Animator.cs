// Stands in for the Unity engine: UnityEngine.Animator as a parameter store. No controller asset is
// loaded here, so no state machine runs: Play records the state asked for, and the current state of a
// layer reports that state with length 0, finished: normalizedTime 1 when first asked, then past 1 as
// unscaled time runs (as a finished clip's time keeps counting in Unity), so code waiting on an
// animation goes on. StateMachineBehaviours are not fired; the host or a test calls them as the
// engine would.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		[SerializeField] private RuntimeAnimatorController m_Controller;
		[SerializeField] private AnimatorUpdateMode m_UpdateMode;

		// Run-time state: a copy starts afresh, as in Unity.
		[NonSerialized] private readonly Dictionary<int, bool> bools = new Dictionary<int, bool>();
		[NonSerialized] private readonly Dictionary<int, float> floats = new Dictionary<int, float>();
		[NonSerialized] private readonly Dictionary<int, int> integers = new Dictionary<int, int>();
		[NonSerialized] private readonly HashSet<int> triggers = new HashSet<int>();
		[NonSerialized] private readonly Dictionary<int, int> layerStates = new Dictionary<int, int>();
		[NonSerialized] private readonly Dictionary<int, float> layerWeights = new Dictionary<int, float>();
		// When each layer's current state was entered (first asked for, or played), in unscaled time.
		[NonSerialized] private readonly Dictionary<int, float> layerSince = new Dictionary<int, float>();
		[NonSerialized] private float m_Speed = 1f;

		public RuntimeAnimatorController runtimeAnimatorController
		{
			get { return m_Controller; }
			set { m_Controller = value; }
		}

		// Initialized once it has a controller and is enabled and active.
		public bool isInitialized
		{
			get { return m_Controller != null && enabled && gameObject.activeInHierarchy; }
		}

		public AnimatorUpdateMode updateMode
		{
			get { return m_UpdateMode; }
			set { m_UpdateMode = value; }
		}

		public float speed
		{
			get { return m_Speed; }
			set { m_Speed = value; }
		}

		// The parameters the controller declares; no controller asset declares any here.
		public AnimatorControllerParameter[] parameters
		{
			get { return new AnimatorControllerParameter[0]; }
		}

		// CRC-32 of the UTF-8 name, as Unity hashes it.
		public static int StringToHash(string name)
		{
			uint crc = 0xFFFFFFFFu;
			foreach (byte b in Encoding.UTF8.GetBytes(name))
			{
				crc ^= b;
				for (int k = 0; k < 8; k++)
				{
					crc = (crc & 1u) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
				}
			}
			return (int)~crc;
		}

		public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }
		public void SetTrigger(int id) { triggers.Add(id); }
		public void ResetTrigger(string name) { ResetTrigger(StringToHash(name)); }
		public void ResetTrigger(int id) { triggers.Remove(id); }

		public void SetBool(int id, bool value) { bools[id] = value; }
		// As in Unity, also true for a trigger that is set.
		public bool GetBool(int id)
		{
			bool value;
			return triggers.Contains(id) || (bools.TryGetValue(id, out value) && value);
		}

		public void SetFloat(int id, float value) { floats[id] = value; }

		public void SetInteger(int id, int value) { integers[id] = value; }

		public void Play(string stateName) { Play(StringToHash(stateName), -1, float.NegativeInfinity); }
		public void Play(int stateNameHash) { Play(stateNameHash, -1, float.NegativeInfinity); }
		public void Play(int stateNameHash, int layer) { Play(stateNameHash, layer, float.NegativeInfinity); }

		// layer -1 means the first layer with that state: the base layer here.
		public void Play(int stateNameHash, int layer, float normalizedTime)
		{
			layerStates[layer < 0 ? 0 : layer] = stateNameHash;
			layerSince[layer < 0 ? 0 : layer] = Time.unscaledTime;
		}

		// No controller asset here has states.
		public bool HasState(int layerIndex, int stateID)
		{
			return false;
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			int hash;
			layerStates.TryGetValue(layerIndex, out hash);
			float since;
			if (!layerSince.TryGetValue(layerIndex, out since))
			{
				since = layerSince[layerIndex] = Time.unscaledTime;
			}
			return new AnimatorStateInfo(hash, 0f, 1f + (Time.unscaledTime - since));
		}

		// No controller asset here has layers by name.
		public int GetLayerIndex(string layerName)
		{
			return -1;
		}

		public void SetLayerWeight(int layerIndex, float weight)
		{
			layerWeights[layerIndex] = weight;
		}

		// With no states there is nothing to advance.
		public void Update(float deltaTime)
		{
		}

		public T[] GetBehaviours<T>() where T : StateMachineBehaviour
		{
			return new T[0];
		}
	}
}
