/*
 * Holds a serialized ID string and entity category, exposed through read-only getters.
 */
using UnityEngine;

public class EntityInfo : MonoBehaviour
{
	public enum EntityType
	{
		Minion,
		Obstacle,
		MediumBoss,
		MinionBoss,
		Boss
	}
	[SerializeField]
	string ID;
	[SerializeField]
	EntityType type;

	public string GetID()
	{
		return ID;
	}

	public EntityType GetEntityType()
	{
		return type;
	}
}
