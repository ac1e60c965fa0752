using UnityEngine;

using TaldeDex;
using TaldeDex.Internal;

/// <summary>
/// One progress step per charged shot fired. Mid and full charges both count, as both are charged
/// shots for the bullets.
/// </summary>
public class MOC_ShootChargedShot : MissionObjectiveChecker {

	public override void Ini(Mission mission) {
		EventDispatcher.onShootPowerShot += onShootPowerShot;
	}

	public override void End() {
		EventDispatcher.onShootPowerShot -= onShootPowerShot;
	}

	public override void Update() { }

	private void onShootPowerShot(bool fullCharge)
	{
		if (onProgressIncrement != null)
		{
			onProgressIncrement();
		}
	}
}
