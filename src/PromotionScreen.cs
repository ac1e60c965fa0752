/*
 * Base screen that receives a promotion and the source that opened it; BlobBossPromotionScreen
 * sets nothing up.
 */
using UnityEngine;
using UnityEngine.UI;
using TaldeDex;


public abstract class PromotionScreen : ScreenController
{
	public enum Source
	{
		Activation = 0,
		Reminder,
		PromoButton
	}
	public abstract void ConfigureScreen(Promotion promo, Source source);
}

public class BlobBossPromotionScreen : PromotionScreen
{
	public override void ConfigureScreen(Promotion promo, Source source)
	{
	}
}
