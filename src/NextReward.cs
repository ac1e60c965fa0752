/*
 * Drives the HUD panel that shows either the distance to the next boss or the boss cooldown timer.
 * Each frame Update asks the boss timer whether rounds remain. If they do, UpdateNextReward shows
 * one of the beat-the-boss, boss-found or distance panels, depending on the level state. Otherwise
 * UpdateBossTimer hides those panels and, about every 0.9 s of unscaled time, shows the countdown
 * while the timer is waiting. A completed mission plays an exit-then-enter animation, but only
 * once a replay has started and before a rewind.
 */
using System;
using System.Text;
using TaldeDex;
using UnityEngine;
using UnityEngine.UI;

public class NextReward : MonoBehaviour
{
    [SerializeField]
    private GameObject nextReward;

    [SerializeField]
    private Text distanceLabel;

    [SerializeField]
    private GameObject bossFound;

    [SerializeField]
    private GameObject beatTheBoss;

    [SerializeField]
    private GameObject nextBoss;

    [SerializeField]
    private Text timerLabel;

    [SerializeField]
    private float activationDelay;

    private IGameTimer timer;

    private StringBuilder sBuilder;

    private Animator animator;

    private bool rewardAnimation;

    private bool ableToAnimate;

    private int enterHash = Animator.StringToHash("Enter");

    private int exitHash = Animator.StringToHash("Exit");

    /// <summary>
    /// Last distance turned into text. It starts at -1, which is also what distance returns while a
    /// level is generating, so in that case the cached empty string is returned.
    /// </summary>
    private int catchedDistance = -1;

    private string _distanceString = string.Empty;

    /// <summary>
    /// Starts at 1 so the first countdown refresh comes after about a second; after that it resets
    /// to updateFrequency.
    /// </summary>
    private float updateTimer = 1f;

    private float updateFrequency = 0.9f;

    /// <summary>
    /// Scaled distance to the boss, or -1 while the level is still being generated.
    /// </summary>
    private int distance
    {
        get
        {
            int result = -1;
            if (!Singleton<LevelInfo>.GetInstance().IsGeneratingLevel())
            {
                result = Singleton<LevelInfo>.GetInstance().ScaledDistanceToBoss();
            }
            return result;
        }
    }

    private string distanceString
    {
        get
        {
            // Rebuilds the string only when the distance changes, so a steady distance allocates
            // no new string each frame.
            if (catchedDistance != distance)
            {
                catchedDistance = distance;
                _distanceString = catchedDistance.ToString();
            }
            return _distanceString;
        }
    }

    private void Start()
    {
        animator = GetComponent<Animator>();
        sBuilder = new StringBuilder();
        timer = Singleton<LevelInfo>.GetInstance().GetBossTimer();
        EventDispatcher.onMissionCompleted += OnMissionCompleted;
        EventDispatcher.onStartReplay += ActivateAbleToAnimate;
        EventDispatcher.onStartRewind += DeactivateAbleAnimate;
    }

    private void OnDestroy()
    {
        EventDispatcher.onMissionCompleted -= OnMissionCompleted;
        EventDispatcher.onStartReplay -= ActivateAbleToAnimate;
        EventDispatcher.onStartRewind -= DeactivateAbleAnimate;
    }

    private void Update()
    {
        if (timer.HaveRounds())
        {
            UpdateNextReward();
        }
        else
        {
            UpdateBossTimer();
        }
    }

    private void UpdateNextReward()
    {
        // Order of precedence: a generated boss level comes first, then a distance of zero or
        // less, else the distance count. While a level is generating, distance is -1, so the
        // boss-found panel shows.
        if (!Singleton<LevelInfo>.GetInstance().IsGeneratingLevel() && Singleton<LevelInfo>.GetInstance().IsBossLevel())
        {
            // Each panel is toggled only when its active state differs from the wanted one.
            if (!beatTheBoss.activeSelf)
            {
                beatTheBoss.SetActive(true);
            }
            if (bossFound.activeSelf)
            {
                bossFound.gameObject.SetActive(false);
            }
            if (nextReward.activeSelf)
            {
                nextReward.gameObject.SetActive(false);
            }
            if (nextBoss.activeSelf)
            {
                nextBoss.gameObject.SetActive(false);
            }
        }
        else if (distance <= 0)
        {
            if (beatTheBoss.activeSelf)
            {
                beatTheBoss.SetActive(false);
            }
            if (!bossFound.activeSelf)
            {
                bossFound.gameObject.SetActive(true);
            }
            if (nextReward.activeSelf)
            {
                nextReward.gameObject.SetActive(false);
            }
            if (nextBoss.activeSelf)
            {
                nextBoss.gameObject.SetActive(false);
            }
        }
        else
        {
            if (beatTheBoss.activeSelf)
            {
                beatTheBoss.SetActive(false);
            }
            if (bossFound.activeSelf)
            {
                bossFound.gameObject.SetActive(false);
            }
            if (!nextReward.activeSelf)
            {
                nextReward.gameObject.SetActive(true);
            }
            if (nextBoss.activeSelf)
            {
                nextBoss.gameObject.SetActive(false);
            }
            distanceLabel.text = distanceString;
        }
    }

    private void UpdateBossTimer()
    {
        // Unscaled time keeps the countdown refreshing when the time scale is zero.
        updateTimer -= Time.unscaledDeltaTime;
        // These three are hidden every frame whatever the interval; nextBoss and the label change
        // only on a refresh.
        beatTheBoss.SetActive(false);
        bossFound.gameObject.SetActive(false);
        nextReward.gameObject.SetActive(false);
        if (updateTimer <= 0f)
        {
            updateTimer = updateFrequency;
            TimeSpan timeSpan = timer.RemainingTime();
            if (timer.IsWaitting())
            {
                nextBoss.gameObject.SetActive(true);
                timerLabel.gameObject.SetActive(true);
                // One StringBuilder is cleared and reused for every refresh.
                sBuilder.Remove(0, sBuilder.Length);
                Functions.AddTimeToStringBuilder(ref sBuilder, timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);
                timerLabel.text = sBuilder.ToString();
            }
            else
            {
                nextBoss.gameObject.SetActive(false);
                timerLabel.gameObject.SetActive(false);
            }
        }
    }

    private void OnMissionCompleted(Mission mission)
    {
        // rewardAnimation blocks further completions from restarting the sequence until
        // DelayActivation finishes.
        if (!rewardAnimation && ableToAnimate)
        {
            rewardAnimation = true;
            animator.SetTrigger(exitHash);
            StartCoroutine(DelayActivation(activationDelay));
        }
    }

    /// <summary>
    /// With activationDelay 0.5, Enter fires 0.5 s after Exit and the lock lifts 1 s after the
    /// mission. WaitForSeconds uses scaled time, so a time scale of zero stalls it.
    /// </summary>
    private System.Collections.IEnumerator DelayActivation(float delay)
    {
        yield return new WaitForSeconds(delay);
        animator.SetTrigger(enterHash);
        yield return new WaitForSeconds(delay);
        rewardAnimation = false;
    }

    private void ActivateAbleToAnimate()
    {
        ableToAnimate = true;
    }

    private void DeactivateAbleAnimate()
    {
        ableToAnimate = false;
    }
}
