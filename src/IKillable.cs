/// <summary>
/// Something that can be killed. killedByDamage is true for a kill by damage, false for a timeout or any other end.
/// </summary>
public interface IKillable
{
	void Kill(bool killedByDamage = false);
}
