/// <summary>
/// Told by a FloorButton when an avatar pushes it down or leaves it.
/// </summary>
public interface IFloorButtonReceiver
{
	void OnPushDown(Avatar avatar);

	void OnPushUp(Avatar avatar);
}
