/*
 * Lays out an arc of run indicators plus a trailing group of free-run indicators by cloning two
 * inactive templates at fixed angle steps, then shows counts on them. RefreshRuns enables the
 * first totalRuns runs, fills those below runsLeft, enables the first freeRunsCount free runs and
 * rotates all free runs to follow the enabled runs, returning early when the counts are unchanged.
 * PlayWakeUp replays the cached counts as an animation, filling runs one at a time with a sound.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TaldeDex;

public class RunsGenerator : MonoBehaviour
{
    const string UI_RUN_UP_SFX_EVENT = "ui_run_up";
    [SerializeField]
    private int runsCount = 10;
    [SerializeField]
    private GameObject templateRun;
    [SerializeField]
    private float runsDeltaAngle = 12;
    [SerializeField]
    private float runsAngleOffset = 0;
    [SerializeField]
    private int freeRunsCount = 3;
    [SerializeField]
    private GameObject templateFreeRun;
    [SerializeField]
    private float freeRunsDeltaAngle = 12;
    [SerializeField]
    private float freeRunsAngleOffset = 12;
    [SerializeField]
    private float freeRunsSpriteAngle = 70;
    [SerializeField]
    private float animationOffset = 0.2f;

    [HideInInspector]
    public Run[] runs;
    [HideInInspector]
    public Run[] freeRuns;

    /// <summary>
    /// Start and RefreshRuns both generate on demand, so RefreshRuns may be called before Start
    /// without losing the layout.
    /// </summary>
    private bool generated = false;

    /// <summary>
    /// Start at -1 so the first RefreshRuns never matches the cache and always applies.
    /// </summary>
    private int lastTotalRuns = -1;
    private int lastRunsLeft = -1;
    private int lastFreeRunsCount = -1;

    void Start()
    {
        templateRun.SetActive(false);
        templateFreeRun.SetActive(false);

        if (!generated)
        {
            Generate();
        }
    }

    void Generate()
    {
        generated = true;
        // The template is active only while cloning, so the clones start active while the template
        // itself stays hidden.
        templateRun.SetActive(true);
        runs = new Run[runsCount];

        float angle = 0;
        for (int i = 0; i < runsCount; ++i)
        {
            GameObject runObj = Instantiate(templateRun, Vector3.zero, Quaternion.identity);
            runObj.transform.SetParent(templateRun.transform.parent, false);
            // Run i sits at runsAngleOffset + i × runsDeltaAngle; with defaults run 9 is at 108
            // degrees, and that last angle seeds the free runs.
            angle = runsAngleOffset + runsDeltaAngle * i;
            runObj.transform.eulerAngles = new Vector3(0, 0, angle);
            runObj.transform.localScale = Vector3.one;

            runs[i] = runObj.GetComponent<Run>();
            runs[i].Disable();
        }
        templateRun.SetActive(false);

        templateFreeRun.SetActive(true);
        freeRuns = new Run[freeRunsCount];
        for (int i = 0; i < freeRunsCount; ++i)
        {
            GameObject runObj = Instantiate(templateFreeRun, Vector3.zero, Quaternion.identity);
            runObj.transform.SetParent(templateFreeRun.transform.parent, false);
            // Free runs continue past the last run: with defaults free run 0 sits at 108 + 12 =
            // 120 degrees, and its sprite animation is offset by 0.2 s per index.
            runObj.transform.eulerAngles = new Vector3(0, 0, angle + freeRunsAngleOffset + freeRunsDeltaAngle * i);
            var spriteAnim = runObj.GetComponentInChildren<SpriteSimpleAnimator>();
            spriteAnim.transform.eulerAngles = new Vector3(0, 0, freeRunsSpriteAngle);
            spriteAnim.AddCurrentAnimationTime(animationOffset * i);
            runObj.transform.localScale = Vector3.one;

            freeRuns[i] = runObj.GetComponent<Run>();
            freeRuns[i].Disable();
        }
        templateFreeRun.SetActive(false);
    }

    public void RefreshRuns(int totalRuns, int runsLeft, int freeRunsCount)
    {
        if (!generated)
        {
            Generate();
        }

        // Identical counts skip all work, including the free-run rotation.
        if (lastRunsLeft == runsLeft && lastTotalRuns == totalRuns && lastFreeRunsCount == freeRunsCount)
        {
            return;
        }
        lastFreeRunsCount = freeRunsCount;
        lastTotalRuns = totalRuns;
        lastRunsLeft = runsLeft;

        for (int i = 0; i < runs.Length; ++i)
        {
            if (i < totalRuns)
            {
                runs[i].Enable();
                runs[i].SetFill(i < runsLeft);
            }
            else
            {
                runs[i].Disable();
            }
        }

        // Free runs are placed after the enabled runs rather than after all generated ones: with 4
        // total runs and defaults they start at 48 + 12 = 60 degrees.
        float angle = runsAngleOffset + totalRuns * runsDeltaAngle;
        for (int i = 0; i < freeRuns.Length; ++i)
        {
            if (i < freeRunsCount)
            {
                freeRuns[i].Enable();
            }
            else
            {
                freeRuns[i].Disable();
            }
            freeRuns[i].transform.localEulerAngles = new Vector3(0, 0, angle + freeRunsAngleOffset + freeRunsDeltaAngle * i);
        }
    }

    /// <summary>
    /// Uses the counts cached by the last RefreshRuns; while lastTotalRuns is still -1 every run
    /// and free run ends up disabled.
    /// </summary>
    public IEnumerator PlayWakeUp()
    {
        for (int i = 0; i < runs.Length; ++i)
        {
            if (i < lastTotalRuns)
            {
                runs[i].Enable();
                runs[i].SetFill(false);
            }
            else
            {
                runs[i].Disable();
            }
        }

        // One run fills every 0.2 s with a sound and a splash; the extra bound keeps a totalRuns
        // above the generated count inside the array.
        for (int i = 0; i < lastTotalRuns && i < runs.Length; ++i)
        {
            yield return new WaitForSeconds(0.2f);
            WwiseEventManager.SendSFXEvent(UI_RUN_UP_SFX_EVENT, gameObject);
            runs[i].SetFill(true, true);
        }

        // After a last pause the enabled free runs fill together and the rest are disabled.
        yield return new WaitForSeconds(0.2f);
        for (int i = 0; i < freeRuns.Length; ++i)
        {
            if (i < lastFreeRunsCount)
            {
                freeRuns[i].SetFill(true);
            }
            else
            {
                freeRuns[i].Disable();
            }
        }
    }
}
