using UnityEngine;

/// <summary>
/// Custom logic run when its object is finished (killed, grabbed, timed out). finisher is the
/// object that finished it, when known.
/// </summary>
public interface IFinisher
{
	void Finish(GameObject finisher = null);
}
