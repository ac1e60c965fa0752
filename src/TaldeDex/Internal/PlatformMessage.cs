/*
 * Base for messages parsed from JSON: the constructor keeps the raw text and fills public fields
 * by reflection, matching each field name to a JSON key. Subclasses only declare public fields and
 * pass the string to this constructor. Supported field types are int, long, float, double, string
 * and bool; other types are logged. ToString joins the type name and raw JSON.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Reflection;
using MiniJSON;

namespace TaldeDex.Internal
{
	public class PlatformMessage
	{
		string originalJson;

		/// <summary>
		/// In C#, derived field initializers run before this base constructor, so the values parsed
		/// here are not overwritten by them.
		/// </summary>
		public PlatformMessage (string jsonString)
		{
			originalJson = jsonString;
			parseData (jsonString);
		}

		public void parseData (string jsonString)
		{
			var dicc = Json.Deserialize (jsonString) as Dictionary<string, object>;

			// Reads the public fields of the runtime subclass, so the private originalJson is
			// never matched against JSON keys.
			FieldInfo[] fields = GetType ().GetFields ();
			foreach (FieldInfo field in fields) {
				object obj;
				// Keys missing from the JSON leave the field at its default, for example 0, null
				// or false.
				if (dicc.TryGetValue (field.Name, out obj)) {
					if (field.FieldType == typeof(int)) {
						// Convert.ChangeType narrows the parsed value, e.g. a long 42 becomes int
						// 42.
						field.SetValue (this, (int)Convert.ChangeType (obj, typeof(int)));
					} else if (field.FieldType == typeof(long)) {
						field.SetValue (this, (long)Convert.ChangeType (obj, typeof(long)));
					} else if (field.FieldType == typeof(float)) {
						field.SetValue (this, (float)Convert.ChangeType (obj, typeof(float)));
					} else if (field.FieldType == typeof(double)) {
						field.SetValue (this, (double)Convert.ChangeType (obj, typeof(double)));
					} else if (field.FieldType == typeof(string)) {
						field.SetValue (this, (string)Convert.ChangeType (obj, typeof(string)));
					} else if (field.FieldType == typeof(bool)) {
						field.SetValue (this, (bool)Convert.ChangeType (obj, typeof(bool)));
					} else {
						// Unsupported field types are logged and left at their defaults.
						Log.e ("Unsupported type for PlatformMessage! {0}", field.Name);
					}
				}
			}
		}

		public override string ToString ()
		{
			return GetType ().FullName + " " + originalJson;
		}
	}
}
