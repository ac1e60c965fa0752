/// <summary>
/// Told by Pool.Destroy before the object is pooled or destroyed.
/// </summary>
public interface IPoolDestroyHandler
{
	void HandleDestroy();
}
