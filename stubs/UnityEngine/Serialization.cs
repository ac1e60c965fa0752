// Stands in for the Unity engine (plain stand-in: no rendering, audio or physics simulation):
// the part of Unity's serializer that scripts can see. Which fields are serialized (public or
// [SerializeField], not static/readonly/[NonSerialized], of a serializable type), the defaults it
// guarantees (never a null string, array, List or [Serializable] object), and the copy that
// Instantiate makes of them. Engine types (this assembly) keep their state in plain fields, so all
// of their fields are copied except delegate fields and those marked [NonSerialized] (run-time
// state that Unity does not serialize); event calls aimed into the copied hierarchy are re-aimed
// at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Object = UnityEngine.Object;

namespace UnityStandIn
{
	internal static class Serialization
	{
		private const int MaxDepth = 10;
		private static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();
		private static readonly Assembly EngineAssembly = typeof(Object).Assembly;

		internal static object NewInstance(Type type)
		{
			try
			{
				return Activator.CreateInstance(type, true);
			}
			catch (MissingMethodException)
			{
				return RuntimeHelpers.GetUninitializedObject(type);
			}
			catch (TargetInvocationException e)
			{
				throw e.InnerException;
			}
		}

		private static bool IsEngineType(Type t)
		{
			return t.Assembly == EngineAssembly;
		}

		// The object model's own bookkeeping is not serialized data (Instantiate copies it itself).
		private static bool IsObjectModelBase(Type t)
		{
			return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)
				|| t == typeof(ScriptableObject) || t == typeof(GameObject) || t == typeof(Transform) || t == typeof(RectTransform);
		}

		internal static FieldInfo[] SerializedFields(Type type)
		{
			FieldInfo[] fields;
			if (s_Fields.TryGetValue(type, out fields))
				return fields;
			List<FieldInfo> list = new List<FieldInfo>();
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (Type t = type; t != null && t != typeof(object) && !IsObjectModelBase(t); t = t.BaseType)
			{
				bool engine = IsEngineType(t);
				foreach (FieldInfo f in t.GetFields(flags))
				{
					if (f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false))
						continue;
					if (engine)
					{
						if (typeof(Delegate).IsAssignableFrom(f.FieldType))
							continue;
					}
					else
					{
						if (f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)))
							continue;
						if (!IsSerializable(f.FieldType))
							continue;
					}
					list.Add(f);
				}
			}
			fields = list.ToArray();
			s_Fields[type] = fields;
			return fields;
		}

		private static bool IsSerializableClass(Type t)
		{
			return (t.Attributes & TypeAttributes.Serializable) != 0 && !t.IsAbstract && !t.IsInterface && !t.ContainsGenericParameters
				&& !typeof(Delegate).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly;
		}

		private static bool IsList(Type t)
		{
			return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
		}

		private static bool IsSerializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string))
				return t != typeof(IntPtr) && t != typeof(UIntPtr);
			if (typeof(Object).IsAssignableFrom(t))
				return true;
			if (t.IsArray || IsList(t))
			{
				if (t.IsArray && t.GetArrayRank() != 1)
					return false;
				Type element = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
				return !element.IsArray && !IsList(element) && IsSerializable(element);
			}
			if (t.IsValueType && IsEngineType(t))
				return true;
			return IsSerializableClass(t);
		}

		// Gives every null serializable field of a script or [Serializable] object the value Unity's
		// serializer would: "" for strings, empty arrays and Lists, new [Serializable] objects.
		internal static void FillNulls(object obj, int depth)
		{
			if (depth > MaxDepth || IsEngineType(obj.GetType()))
				return;
			foreach (FieldInfo f in SerializedFields(obj.GetType()))
			{
				Type type = f.FieldType;
				if (typeof(Object).IsAssignableFrom(type) || type.IsPrimitive || type.IsEnum)
					continue;
				object value = f.GetValue(obj);
				if (value == null)
				{
					value = NewDefault(type, depth + 1);
					if (value != null)
						f.SetValue(obj, value);
				}
				else if (type.IsValueType)
				{
					if (!IsEngineType(type))
					{
						FillNulls(value, depth + 1);
						f.SetValue(obj, value);
					}
				}
				else if (value is IList && !(value is Array && ((Array)value).Rank != 1))
				{
					Type element = type.IsArray ? type.GetElementType() : (IsList(type) ? type.GetGenericArguments()[0] : null);
					if (element != null && !element.IsValueType && !typeof(Object).IsAssignableFrom(element))
					{
						IList items = (IList)value;
						for (int i = 0; i < items.Count; i++)
						{
							if (items[i] == null)
								items[i] = NewDefault(element, depth + 1);
							else if (IsSerializableClass(element) && !IsEngineType(element))
								FillNulls(items[i], depth + 1);
						}
					}
				}
				else if (IsSerializableClass(type))
				{
					FillNulls(value, depth + 1);
				}
			}
		}

		private static object NewDefault(Type type, int depth)
		{
			if (type == typeof(string))
				return "";
			if (type.IsArray)
				return Array.CreateInstance(type.GetElementType(), 0);
			if (IsList(type))
				return NewInstance(type);
			if (depth > MaxDepth || !IsSerializableClass(type))
				return null;
			object value = NewInstance(type);
			FillNulls(value, depth);
			return value;
		}

		// Copies the serialized fields of one object into another of the same type; references to
		// objects in the map (the copied hierarchy) are replaced by their copies.
		internal static void CopyFields(object source, object target, Dictionary<Object, Object> map)
		{
			foreach (FieldInfo f in SerializedFields(source.GetType()))
				f.SetValue(target, CopyValue(f.GetValue(source), map, 0));
		}

		private static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
		{
			if (value == null)
				return null;
			Object obj = value as Object;
			if ((object)obj != null)
			{
				Object mapped;
				return map.TryGetValue(obj, out mapped) ? mapped : obj;
			}
			Delegate call = value as Delegate;
			if (call != null)
				return RemapDelegate(call, map);
			Type type = value.GetType();
			if (type.IsPrimitive || type.IsEnum || value is string)
				return value;
			if (depth > MaxDepth)
				return null;
			Array array = value as Array;
			if (array != null)
			{
				Array copy = (Array)array.Clone();
				if (array.Rank == 1)
					for (int i = 0; i < array.Length; i++)
						copy.SetValue(CopyValue(array.GetValue(i), map, depth + 1), i);
				return copy;
			}
			if (IsList(type))
			{
				IList list = (IList)NewInstance(type);
				foreach (object item in (IList)value)
					list.Add(CopyValue(item, map, depth + 1));
				return list;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(HashSet<>))
				return Activator.CreateInstance(type, value);
			IDictionary dictionary = value as IDictionary;
			if (dictionary != null)
			{
				IDictionary copy = (IDictionary)NewInstance(type);
				foreach (DictionaryEntry entry in dictionary)
					copy[entry.Key] = CopyValue(entry.Value, map, depth + 1);
				return copy;
			}
			if (type.IsValueType && IsEngineType(type))
				return value;
			if (IsSerializableClass(type) || IsEngineType(type))
			{
				object copy = type.IsValueType ? Activator.CreateInstance(type) : NewInstance(type);
				foreach (FieldInfo f in SerializedFields(type))
					f.SetValue(copy, CopyValue(f.GetValue(value), map, depth + 1));
				return copy;
			}
			return value;
		}

		// A persistent event call aimed at an object of the copied hierarchy is aimed at its copy.
		private static Delegate RemapDelegate(Delegate call, Dictionary<Object, Object> map)
		{
			Delegate result = null;
			foreach (Delegate single in call.GetInvocationList())
			{
				Object target = single.Target as Object;
				Object mapped;
				Delegate copy = single;
				if ((object)target != null && map.TryGetValue(target, out mapped))
					copy = Delegate.CreateDelegate(single.GetType(), mapped, single.Method);
				result = Delegate.Combine(result, copy);
			}
			return result;
		}
	}
}
