/*
 * Shows a sliding label with a localized message when a mission is completed or a new world is
 * discovered. Each message goes through Play, which drops it while another is on screen or while
 * animation is disabled; the start of a rewind disables animation, and a replay or a return to the
 * main menu enables it again. Play fires the animator's Enter trigger and starts two coroutines:
 * one reads the text width at the end of the frame, the other widens the label to that width,
 * holds it, shrinks it back and fires Exit.
 */
using System.Collections;
using System.Collections.Generic;
using ValdaZo;
using TaldeDex;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class InGameMissionNotification : MonoBehaviour
{
    /// <summary>
    /// Localization keys indexed directly by the discovered world type.
    /// </summary>
    private static readonly string[] WORLDS_TEXTS = 
	{
		"WORLD_0_DISCOVERED_NOTIF",
		"WORLD_1_DISCOVERED_NOTIF",
        "WORLD_2_DISCOVERED_NOTIF",
		"WORLD_3_DISCOVERED_NOTIF",
		"WORLD_4_DISCOVERED_NOTIF",
		"WORLD_HELL_DISCOVERED_NOTIF"
	};

    [SerializeField]
    UnityEngine.UI.Text missionDescription;
    [SerializeField]
    RectTransform labelRect;
    [SerializeField]
    float xOffset;
    [SerializeField]
    float initialDelay;
    [SerializeField]
    float labelAnimationDuration;
    [SerializeField]
    float activeDuration;

    private Animator animator;
    /// <summary>
    /// Target label width: the text's width plus xOffset, written by SetLengthOfLabel.
    /// </summary>
    float labelFinalWidth;
    /// <summary>
    /// Set for the whole run of AppearAnimation; while it is set, new messages are dropped and not
    /// queued.
    /// </summary>
    bool animationActive;

    /// <summary>
    /// Trigger names are hashed once per instance so that SetTrigger does not rehash them on every
    /// call.
    /// </summary>
    int enterHash = Animator.StringToHash("Enter");
    int exitHash = Animator.StringToHash("Exit");

    private bool ableToAnimate = true;
    
    void Start()
    {
        if (SceneManager.GetActiveScene().name == "album")
        {
            ableToAnimate = true; 
        }

        animator = GetComponent<Animator>();
        // Every subscription here is removed in OnDestroy, so a destroyed notification is not
        // invoked by the static dispatcher.
        EventDispatcher.onMissionCompleted += OnMissionCompleted;
        EventDispatcher.onStartReplay += ActivateAbleToAnimate;
        EventDispatcher.onGameOverToMainMenu += ActivateAbleToAnimate;
        EventDispatcher.onStartRewind += DeactivateAbleAnimate;
        EventDispatcher.onNewWorldDiscovered += OnNewWorldDiscovered;
    }

    private void OnDestroy()
    {
        EventDispatcher.onMissionCompleted -= OnMissionCompleted;
        EventDispatcher.onStartReplay -= ActivateAbleToAnimate;
        EventDispatcher.onGameOverToMainMenu -= ActivateAbleToAnimate;
        EventDispatcher.onStartRewind -= DeactivateAbleAnimate;
        EventDispatcher.onNewWorldDiscovered -= OnNewWorldDiscovered;
    }

    private void OnMissionCompleted(Mission mission)
    {
        string description = Services.GetInstance().GetI18NSupport().LocalizeString(mission.DescriptionId);
        // Variables are filled in after localization, so they are inserted into the translated
        // text.
        description = mission.AddVariables(description);
        
        Play(description);
    }

    private void OnNewWorldDiscovered(int worldType)
    {
        II18NSupport localizer = Services.GetInstance().GetI18NSupport();

        // worldType must be 0 to 5 to index WORLDS_TEXTS.
        string text = WORLDS_TEXTS[worldType];

        string newWorldDiscoveredText = localizer.LocalizeString(text);

        Play(newWorldDiscoveredText);
    }

    private void Play(string notification)
    {
        if (animationActive || !ableToAnimate)
        {
            return;
        }

        animationActive = true;
        animator.SetTrigger(enterHash);
        missionDescription.text = notification;
        // The text is set before the coroutines start, so the layout can size it by the end of the
        // frame.
        labelRect.gameObject.SetActive(true);
        StartCoroutine(SetLengthOfLabel());
        StartCoroutine(AppearAnimation());
    }

    IEnumerator SetLengthOfLabel()
    {
        yield return new WaitForEndOfFrame();
        // Read at the end of the frame so that the text's RectTransform already reflects the new
        // string.
        labelFinalWidth = missionDescription.GetComponent<RectTransform>().sizeDelta.x + xOffset;
    }

    IEnumerator AppearAnimation()
    {
        yield return new WaitForSecondsRealtime(initialDelay);

        float timer = 0;
        Vector2 originalSize = labelRect.sizeDelta;
        // finalSize is taken only after the initial delay, so it uses the width SetLengthOfLabel
        // stored at the end of the frame in which Play ran.
        Vector2 finalSize = new Vector2(labelFinalWidth, labelRect.sizeDelta.y);

        while (timer < labelAnimationDuration)
        {
            timer += Time.deltaTime;
            // Lerp clamps its factor to 1, so the last step lands exactly on finalSize even when
            // timer overshoots the duration.
            labelRect.sizeDelta = Vector2.Lerp(originalSize, finalSize, timer / labelAnimationDuration);
            yield return new WaitForEndOfFrame();
        }

        // The initial delay uses real time, but the grow, hold and shrink steps use scaled time,
        // so they stall while Time.timeScale is 0.
        yield return new WaitForSeconds(activeDuration);

        timer = 0;
        while (timer < labelAnimationDuration)
        {
            timer += Time.deltaTime;
            labelRect.sizeDelta = Vector2.Lerp(finalSize, originalSize, timer / labelAnimationDuration);
            yield return new WaitForEndOfFrame();
        }

        animator.SetTrigger(exitHash);
        // Cleared only after the label has shrunk back, which reopens Play to the next message.
        animationActive = false;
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
