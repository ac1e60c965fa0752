// Stands in for the Unity engine (plain stand-in: no rendering, audio or physics simulation):
// Object.Instantiate. A GameObject (or a component's GameObject) is copied with its whole
// hierarchy, its components and their serialized fields; references into the copied hierarchy
// point to the copies. Awake/OnEnable run on the copy once it is placed.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace UnityStandIn
{
	internal static class Cloner
	{
		internal static Object Instantiate(Object original, Transform parent, Vector3? position, Quaternion? rotation)
		{
			if (original == null)
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject sourceGo = original as GameObject;
			Component sourceComponent = original as Component;
			if ((object)sourceComponent != null)
				sourceGo = sourceComponent.m_GameObject;
			if ((object)sourceGo == null)
				return CloneAsset(original);

			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			List<GameObject> built = new List<GameObject>();
			GameObject root = CloneTree(sourceGo, null, map, built);
			root.SetName(sourceGo.GetName() + "(Clone)");
			foreach (KeyValuePair<Object, Object> pair in map)
			{
				Component source = pair.Key as Component;
				if ((object)source == null || source is Transform)
					continue;
				Behaviour sourceBehaviour = source as Behaviour;
				if ((object)sourceBehaviour != null)
					((Behaviour)pair.Value).m_Enabled = sourceBehaviour.m_Enabled;
				Serialization.CopyFields(source, pair.Value, map);
				Serialization.FillNulls(pair.Value, 0);
			}

			Transform t = root.m_Transform;
			if ((object)parent != null && !parent.m_Destroyed)
				Engine.Reparent(t, parent);
			if (position.HasValue)
				t.WorldPosition = position.Value;
			if (rotation.HasValue)
				t.WorldRotation = rotation.Value;

			foreach (GameObject go in built)
				go.m_UnderConstruction = false;
			Engine.RefreshHierarchy(root);
			return map[original];
		}

		private static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map, List<GameObject> built)
		{
			GameObject copy = new GameObject(source.GetName(), source.m_Transform is RectTransform, true);
			built.Add(copy);
			copy.m_ActiveSelf = source.m_ActiveSelf;
			copy.m_Layer = source.m_Layer;
			copy.m_Tag = source.m_Tag;
			map[source] = copy;
			if ((object)parent != null)
				Engine.Reparent(copy.m_Transform, parent);
			copy.m_Transform.CopyLocalFrom(source.m_Transform);
			map[source.m_Transform] = copy.m_Transform;
			foreach (Component c in source.m_Components)
			{
				if (c is Transform || c.m_Destroyed)
					continue;
				map[c] = Engine.AddComponentUnderConstruction(copy, c.GetType());
			}
			foreach (Transform child in source.m_Transform.m_Children)
				CloneTree(child.m_GameObject, copy.m_Transform, map, built);
			return copy;
		}

		// Anything else (a ScriptableObject, an asset): a new object with the same serialized data.
		private static Object CloneAsset(Object original)
		{
			Object copy = (Object)Serialization.NewInstance(original.GetType());
			Serialization.CopyFields(original, copy, new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance));
			Serialization.FillNulls(copy, 0);
			copy.SetName(original.GetName() + "(Clone)");
			ScriptableObject so = copy as ScriptableObject;
			if ((object)so != null)
				Engine.StartScriptableObject(so);
			return copy;
		}
	}
}
