/// <summary>
/// A drop prefab that decides whether it can be dropped now.
/// </summary>
public interface ICanDrop
{
	bool CanDrop();
}
