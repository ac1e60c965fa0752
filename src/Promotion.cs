using UnityEngine;
using TaldeDex;

public abstract class Promotion : ScriptableObject
{
	public enum PromotionType
	{
		BundleBlob = 0,
		BundleA,
		BundleB,
		None
	}
	[SerializeField] string promotionId = string.Empty;
	// Para cuando la hecho en la pausa, situacion del menu..
	[SerializeField] SituationManager.Situations situation;

	[SerializeField] PromotionType promotionType;

	// Determina que tan tiempo el usuario tiene disponible para comprar.
	[SerializeField] string promotionDurationTimer;

	// Lo que muestra al apretar en comprar
	[SerializeField] string promoSkuId;

	// Si es true, then el juego no volvera a activar dicho bundle.
	[SerializeField] bool isOneTime;

	[SerializeField] PromoBundleContent bundleContent;

	private IGameTimer _timer;
	/// <summary>
	/// The timer is fetched from the store by promotionDurationTimer on first use and then cached.
	/// A null result is fetched again on the next read.
	/// </summary>
	protected IGameTimer timer
	{
		get {
			if (_timer == null)
			{
				_timer = store.GetTimer(promotionDurationTimer);
			}
			return _timer;
		}
	}

	private IStore _store;
	private IStore store
	{
		get {
			if(_store == null)
			{
				_store = Services.GetInstance().GetStore();
			}
			return _store;
		}
	}

	public abstract int GetPriority();

	public SituationManager.Situations GetPromoSituation()
	{
		return situation;
	}

	public string GetPromoSkuId()
	{
		return promoSkuId;
	}

	/// <summary>
	/// CanBeActivated gates a new showing and defaults to true. CanStillBeActive decides whether an
	/// already active promotion is kept.
	/// </summary>
	public virtual bool CanStillBeActive()
	{
		return true;
	}
	public virtual bool CanBeActivated()
	{
		return true;
	}
	public abstract void ActivatePromotion();

	public PromotionType GetPromotionType()
	{
		return promotionType;
	}

	public IGameTimer GetTimer()
	{
		return timer;
	}

	public bool IsOneTimePromotion()
	{
		return isOneTime;
	}

	public PromoBundleContent GetBundleContent()
	{
		return bundleContent;
	}

	public string GetPromotionId()
	{
		return promotionId;
	}

	public void GameReset()
	{
		// The reset is skipped when there is no timer or no store service.
		if (timer != null && Services.GetInstance()?.GetStore() != null)
        {
			Services.GetInstance().GetStore().ResetGameTimer(timer);
		}
    }
};
