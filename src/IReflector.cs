/// <summary>
/// Something that may bounce bullets back, straight away or in a random direction.
/// </summary>
public interface IReflector
{
	bool ReflectBullets();

	bool RandomReflection();
}
