/*
 * Keeps a persisted record of which level types the player has reached, loaded from persistent
 * storage the first time any member reads it. Each replay start announced by EventDispatcher
 * updates that record from the current level's type: the furthest type, the set visited, a counter
 * of newly found non-zero types and the last type played. The getters read the record, and
 * ResetNewWorldsCounter clears the counter. The subscription made in Start is removed in
 * OnDestroy.
 */
using System.Collections.Generic;
using System;
using TaldeDex;
using UnityEngine;

public class RecorderOfWorlds : Singleton<RecorderOfWorlds> {

    [Serializable]
    public class Memento {
        public int lastLevelTypePlayed;
        public bool world2Reached;
        public List<int> visitedWorlds = new List<int>();
        public int fartherWorld;
        public int newWorldsCounter;
    }

    private const int SAVE_VERSION = 1;
    public const string SAVE_KEY = "RECORDEROFWORLDS";

    Memento _memento = null;

    Memento memento {
        get
        {
            if (_memento == null)
                LoadMementoFromStorage();
            return _memento;
        }
    }                     
    
    void LoadMementoFromStorage()
    {
        IPersistentStorage persistentStorage = Services.GetInstance().GetPersistentStorage();
        // A key saved under a different version is not loaded; a fresh Memento is registered in
        // its place.
        if (persistentStorage.HasKey (SAVE_KEY) && persistentStorage.GetKeyVersion (SAVE_KEY) == SAVE_VERSION) {
            _memento = persistentStorage.Load<Memento> (SAVE_KEY, false);    
        } else {
            _memento = new Memento ();
            persistentStorage.Register<Memento> (SAVE_KEY, memento, SAVE_VERSION, false);
        }
    }

    void Start() {
        EventDispatcher.onStartReplay += onStartReplay;
    }

    protected override void OnDestroy() {
        base.OnDestroy();
        EventDispatcher.onStartReplay -= onStartReplay;
    }

    void onStartReplay() {
        // Boss levels leave every field unchanged, including lastLevelTypePlayed.
        if (LevelInfo.GetInstance().IsBossLevel())
            return;
        int currentType = LevelInfo.GetInstance ().GetLevelType ();
        // Once set true, world2Reached is never cleared, so the tutorial trigger fires at most
        // once per saved record.
        if (!memento.world2Reached) {
            memento.world2Reached = currentType >= 1;
            if (memento.world2Reached) {
                TutorialManager.GetInstance().SetTrigger(world2ReachedHash);
            }
        }
        if (currentType > memento.fartherWorld) {
            memento.fartherWorld = currentType;   
        }
        if (!memento.visitedWorlds.Contains(currentType)) {
            memento.visitedWorlds.Add(currentType);
            // Type 0 is recorded as visited but neither counted nor announced; for example,
            // replays of types 0 then 2 give visitedWorlds {0,2} and a counter of 1.
            if (currentType != 0) {
                memento.newWorldsCounter++;
                EventDispatcher.NewWorldDiscovered(currentType);
            }
        }
        memento.lastLevelTypePlayed = currentType;
    }              

    public int GetLastWorldPlayed() {
        return memento.lastLevelTypePlayed;
    }

    public bool GetWorld2Reached() {
        return memento.world2Reached;
    }

    public bool WorldWasVisited(int world) {
        return memento.visitedWorlds.Contains(world);
    }

    public int GetFartherWorld() {
        return memento.fartherWorld;
    }

    public int GetNewWorldsCounter() {
        return memento.newWorldsCounter;
    }

    public void ResetNewWorldsCounter() {
        memento.newWorldsCounter = 0;
    }

    static int world2ReachedHash = Animator.StringToHash("Worl2Reached");
}
