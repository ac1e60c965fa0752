/*
 * After purchase, has the DeathTimer singleton, if one exists, re-check the double-time feature.
 */
using UnityEngine;

public class BuyDoubleTimeFeatureButton : BuyFeatureButton 
{
	protected override void OnFeatureUnlocked ()
	{
		base.OnFeatureUnlocked ();
		
		if(Singleton<DeathTimer>.GetInstance() != null) {
			Singleton<DeathTimer>.GetInstance().CheckForDoubleTimeFeature();
		}
	}
}
