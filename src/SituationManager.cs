/*
 * Owns the situation detectors and, for each situation, a list of listeners waiting for it. Init
 * creates three detectors and one listener list per situation, either on Awake or on the first
 * register or unregister call, so listeners may sign up before the manager wakes. Awake, Update
 * and OnDestroy forward to every detector. When a detector reports, ReachedSituation runs the
 * highest-priority listener. Through the OnListenerReady callback, that listener is then removed
 * and the next one runs, until the list is empty.
 */
using System.Collections.Generic;

public class SituationManager : Singleton<SituationManager>
{
    private bool initialized;
    private SituationDetector[] situationDetectors;
    private List<ISituationListener>[] listeners;

    // Awake, OnDestroy, Update
    protected override void Awake()
    {
        base.Awake();

        if (!initialized)
        {
            Init();
        }
        for (int i = 0; i < situationDetectors.Length; ++i)
        {
            situationDetectors[i].Awake();
        }
    }
    protected override void OnDestroy()
    {
        for (int i = 0; i < situationDetectors.Length; ++i)
        {
            situationDetectors[i].Destroy();
        }
        base.OnDestroy();
    }
    private void Update()
    {
        for (int i = 0; i < situationDetectors.Length; ++i)
        {
            situationDetectors[i].Update();
        }
    }

    // Init
    public enum Situations
    {
        MainMenu,
        Album,
        /// <summary>
        /// Number of real situations, used to size the listener array.
        /// </summary>
        Length,
        /// <summary>
        /// The main menu, under the name PromotionsManager uses for it.
        /// </summary>
        None = MainMenu
    }
    private void Init()
    {
        if (initialized)
            return;

        initialized = true;

        // Situation creation
        situationDetectors = new SituationDetector[3];
        situationDetectors[0] = new MainMenuSituation(this);
        situationDetectors[1] = new AlbumStartSituation(this);
        situationDetectors[2] = new AlbumPostStickersSituation(this);

        // Listeners creation
        listeners = new List<ISituationListener>[(int)Situations.Length];
        for (int i = 0; i < (int)Situations.Length; ++i)
        {
            listeners[i] = new List<ISituationListener>();
        }
    }

    // Methods
    public void ReachedSituation(Situations situationType)
    {
        ISituationListener highestPriorityListener = null;
        int maxPriority = -1;
        foreach (var listener in listeners[(int)situationType])
        {
            var priority = listener.GetPriority();
            // The null test lets the first listener win even with a negative priority, and ties
            // keep the earlier one: priorities 2, 5, 5 run the first 5, then the second 5, then 2.
            if (highestPriorityListener == null || priority > maxPriority)
            {
                maxPriority = priority;
                highestPriorityListener = listener;
            }
        }

        if (highestPriorityListener != null)
        {
            // Only one listener runs at a time; the next is chosen when this one calls back.
            highestPriorityListener.Run(situationType, OnListenerReady);
        }
    }

    private void OnListenerReady(Situations situationType, ISituationListener listener)
    {
        // Removing the listener before re-running keeps the finished one from being picked again.
        UnregisterListener(situationType, listener);
        ReachedSituation(situationType);
    }

    // Adding listeners
    public void RegisterListener(Situations situation, ISituationListener listener)
    {
        if (!initialized)
            Init();

        listeners[(int)situation].Add(listener);
    }

    // Removing listeners
    public void UnregisterListener(Situations situation, ISituationListener listener)
    {
        if (!initialized)
            Init();

        // Unregistering a listener that is not in the list does nothing.
        if (listeners[(int)situation].Contains(listener))
        {
            listeners[(int)situation].Remove(listener);
        }
    }
}
