/// <summary>
/// A shot (or its effect) that is handed the backpack of the avatar that fired it.
/// </summary>
public interface IBackpackUser
{
	void SetBackpack(AvatarBackpack backpack);
}
