/// <summary>
/// A component of a pooled object. PoolHandler calls PoolAwake when the object is taken from the
/// pool, PoolStart on the next frame, and PoolOnDestroy when it goes back (or is really destroyed).
/// firstTime is true until the object has been returned to the pool once.
/// </summary>
public interface IPoolable
{
	void PoolAwake(bool firstTime);

	void PoolStart(bool firstTime);

	void PoolOnDestroy(bool realDestroy);
}
