/*
 * Counts enemy kills made in quick succession and shows the combo with a draining bar. Each kill
 * refills the timer, raises the combo and reports it. From the second kill on it awards score and
 * shows the UI. Update resets the combo when the timer runs out. The highest combo is kept until a
 * replay starts.
 */
using UnityEngine;
using UnityEngine.UI;
using TaldeDex;

public class ComboBag : MonoBehaviour
{
	[SerializeField] private Text comboUI;
	[SerializeField] private Image barUI;

	private CanvasGroup canvasGroup;

	private int currentCombo;
	private float timer;
	private int maxCombo;

    [GameDesignParam("GAME", Help = "Min time needed to make combo killing enemies.")]
    [SerializeField] private float mobComboValue = 0.25f;
    [GameDesignParam("GAME", Help = "Points for a combo.")]
    [SerializeField] private int comboScore = 10;
    [GameDesignParam("GAME", Help = "Time for the combo bar.")]
    [SerializeField] private float comboBarTime = 2.0f;

    public static ComboBag CurrentComboBag { get; private set; }

	void Awake()
	{
		CurrentComboBag = this;
	}

	void Start()
	{
		canvasGroup = GetComponent<CanvasGroup>();
		canvasGroup.alpha = 0f;
		
		EventDispatcher.onEnemyKilled += onEnemyKilled;
		EventDispatcher.onStartReplay += ResetMaxCombo;
	}

	void OnDestroy()
	{
		EventDispatcher.onEnemyKilled -= onEnemyKilled;
		EventDispatcher.onStartReplay -= ResetMaxCombo;
	}

	void Update()
	{
		if(timer > 0)
		{
			timer -= Time.deltaTime;
			barUI.fillAmount = timer/comboBarTime;

			if(timer <= 0)
			{
				canvasGroup.alpha = 0;
				currentCombo = 0;
			}
		}
	}
	
	//new combination machanics.
	private void onEnemyKilled(GameObject enemy)
	{
		// A running combo gains mobComboValue seconds and a new one starts at 1 second, both
		// capped at comboBarTime. E.g. a kill with 0.9 remaining gives 1.15.
		if(timer > 0)
		{
			timer+= mobComboValue;
		}
		else
		{
			timer = 1f;
		}
		
		if(timer >= (comboBarTime))
		{
			timer = comboBarTime;
		}

		currentCombo ++;

		EventDispatcher.ComboReached(currentCombo);
		
		if(currentCombo > maxCombo)
		{
			maxCombo = currentCombo;
		}

		if(currentCombo >= 2)
		{
            canvasGroup.alpha = 1f;

			// Score grows with combo and difficulty: combo 3, comboScore 10 and difficulty 1 give
			// 3*10*2 = 60.
			int scoreF = (currentCombo * comboScore) * (Singleton<LevelInfo>.GetInstance().GetDifficulty() + 1);
			
            EventDispatcher.ScoreGained(scoreF);

            comboUI.text = string.Format( currentCombo.ToString() ,"");
		}
		else
		{
			comboUI.text = string.Empty;
		}
	}

	public static int GetCurrentCombo() 
    {
		return CurrentComboBag.currentCombo;
	}

	public int GetMaxCombo()
	{
		return maxCombo;
	}

	public void ResetMaxCombo()
	{
		maxCombo = 0;
	}
}
