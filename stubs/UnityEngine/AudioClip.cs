// Stands in for the Unity engine: UnityEngine.AudioClip (a sound asset; nothing is played).
namespace UnityEngine
{
	public class AudioClip : Object
	{
	}
}
