using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;

namespace TaldeDex
{
	/// <summary>
	/// Sets the fields marked [GameDesignParam] from the remote game design values, held by key:
	/// "class_Type_field" for static fields and "go_Owner_field" for instance fields, where Owner is
	/// the GameDesignParamOverride name above a component or else the object's name. A field with no
	/// value keeps its code or inspector default.
	/// </summary>
	public static class RemoteGameDesign
	{
		static Dictionary<string, object> values = new Dictionary<string, object>();

		/// <summary>
		/// Replaces the values with those of the last remote update.
		/// </summary>
		public static void SetParams(Dictionary<string, object> remoteValues)
		{
			values = new Dictionary<string, object>(remoteValues);
		}

		/// <summary>
		/// Drops a value, so its field keeps its default from now on.
		/// </summary>
		public static void ResetParam(string key)
		{
			values.Remove(key);
		}

		public static void ProcessStaticParams(Type t)
		{
			foreach (FieldInfo field in t.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static))
			{
				if (field.IsDefined(typeof(GameDesignParamAttribute), false))
					SetField(field, null, "class_" + t.Name + "_" + field.Name);
			}
		}

		public static void ProcessInstanceParams(object o)
		{
			string owner = OwnerName(o);
			for (Type t = o.GetType(); t != null; t = t.BaseType)
			{
				foreach (FieldInfo field in t.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly))
				{
					if (field.IsDefined(typeof(GameDesignParamAttribute), false))
						SetField(field, o, "go_" + owner + "_" + field.Name);
				}
			}
		}

		static string OwnerName(object o)
		{
			Component component = o as Component;
			if (component != null)
			{
				GameDesignParamOverride nameOverride = component.GetComponentInParent<GameDesignParamOverride>();
				if (nameOverride != null && !string.IsNullOrEmpty(nameOverride.nameOverride))
					return nameOverride.nameOverride;
			}
			return ((UnityEngine.Object)o).name;
		}

		static void SetField(FieldInfo field, object o, string key)
		{
			object value;
			if (!values.TryGetValue(key, out value))
				return;
			field.SetValue(o, ConvertValue(value, field.FieldType));
		}

		/// <summary>
		/// Remote values are long, double, bool, string or lists (for Vector2).
		/// </summary>
		static object ConvertValue(object value, Type type)
		{
			if (type.IsEnum)
				return value is string ? Enum.Parse(type, (string)value) : Enum.ToObject(type, value);
			if (type == typeof(Vector2))
			{
				List<object> v = (List<object>)value;
				return new Vector2(Convert.ToSingle(v[0]), Convert.ToSingle(v[1]));
			}
			return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
		}
	}
}
