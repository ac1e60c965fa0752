using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// What the avatar's weapons remember between shots (the last portal, the big ameba, the time of
/// the last bubble). Every shot of the avatar is handed this backpack.
/// </summary>
public class AvatarBackpack : MonoBehaviour
{
	public enum Key { LastPortal, BigAmeba, LastBubbleTime }

	/// <summary>
	/// The avatar that carries the backpack.
	/// </summary>
	public Avatar avatar { get; private set; }

	private Dictionary<Key, object> contents = new Dictionary<Key, object>();

	void Awake()
	{
		avatar = GetComponent<Avatar>();
	}

	public void Set(Key key, object value)
	{
		contents[key] = value;
	}

	/// <summary>
	/// The object kept under key, or null if there is none.
	/// </summary>
	public T GetReference<T>(Key key) where T : class
	{
		object value;
		contents.TryGetValue(key, out value);
		return value as T;
	}

	/// <summary>
	/// The value kept under key, or null if there is none.
	/// </summary>
	public T? GetValue<T>(Key key) where T : struct
	{
		object value;
		if (contents.TryGetValue(key, out value) && value is T)
		{
			return (T)value;
		}
		return null;
	}

	public void Erase(Key key)
	{
		contents.Remove(key);
	}
}
