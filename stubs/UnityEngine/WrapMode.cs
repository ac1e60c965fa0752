// Stands in for the Unity engine: UnityEngine.WrapMode (what a curve does past its last key).
namespace UnityEngine
{
	public enum WrapMode
	{
		Loop = 2,
		ClampForever = 8
	}
}
