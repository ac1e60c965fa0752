/*
 * Lazily created singleton that keeps one Discovery record per sticker group id in persistent
 * storage under SAVE_KEY, each with a flag for whether it has been shown. AddNewDiscovery records
 * a group once, the query methods look for records not yet shown, and ConsumeNewDiscovery marks a
 * record as shown. On a game state reset the memento is dropped and read again from storage.
 */
using TaldeDex;
using System;
using System.Collections.Generic;
using UnityEngine;

public class Discoveries {
    public static string SAVE_KEY = "DISCOVERIES";
    private static Discoveries _instance;
    /// <summary>
    /// Stored data under a different version is never loaded; a fresh empty memento replaces it.
    /// </summary>
    private const int SAVE_VERSION = 1;

    private Discoveries.Memento memento;

    private Discoveries() {
        InitializeMementoFromStorage();
        EventDispatcher.onGameStateReset += OnGameStateReset;
    }

    public static Discoveries Instance {
        get {
            if (_instance == null) {
                _instance = new Discoveries();
            }

            return _instance;
        }
    }

    private void InitializeMementoFromStorage() {
        IPersistentStorage storage = Services.GetInstance().GetPersistentStorage();
        if (storage.HasKey(SAVE_KEY) && storage.GetKeyVersion(SAVE_KEY) == SAVE_VERSION) {
            this.memento = storage.Load<Memento>(SAVE_KEY, false);
        }
        else {
            // A missing key or another version starts from an empty memento, which is registered
            // so storage keeps this object under SAVE_KEY from now on.
            this.memento = new Memento();
            storage.Register(SAVE_KEY, memento, SAVE_VERSION, false);
        }
    }

    private void OnGameStateReset() {
        this.memento = null;
        InitializeMementoFromStorage();
    }

    public bool AddNewDiscovery(StickerGroup stickerGroup) {
        // Null groups and the "NOT_DEFINED" id are refused and return false.
        if(stickerGroup == null || stickerGroup.GetID() == "NOT_DEFINED") {
            return false;
        }
        // A duplicate id returns false and keeps the existing record, including its shown flag.
        if (memento.allDiscoveries.ContainsKey(stickerGroup.GetID())) {
            return false;
        }

        Discovery newDisco = new Discovery();
        newDisco.id = stickerGroup.GetID();
        newDisco.shown = false;
        newDisco.isBoss = stickerGroup.isBoss;
        memento.allDiscoveries.Add(newDisco.id, newDisco);

        return true;
    }

    public List<Discovery> GetNewDiscoveries() {
        List<Discovery> result = new List<Discovery>();
        foreach (var kv in memento.allDiscoveries) {
            if (!kv.Value.shown) {
                result.Add(kv.Value);
            }
        }

        return result;
    }

    public bool ConsumeNewDiscovery(Discovery shownDiscovery) {
        return ConsumeNewDiscovery(shownDiscovery.id);
    }

    public bool ConsumeNewDiscovery(string discoveryId) {
        // Unknown ids and records already shown return false, so true comes back only on the first
        // consume of a new discovery.
        if (!memento.allDiscoveries.ContainsKey(discoveryId) || memento.allDiscoveries[discoveryId].shown) {
            return false;
        }

        memento.allDiscoveries[discoveryId].shown = true;

        return true;
    }

    public bool HasNewDiscovery() {
        foreach (var kv in memento.allDiscoveries) {
            if (!kv.Value.shown) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// When several unshown boss records exist, dictionary order decides which one comes back; null
    /// means none is left.
    /// </summary>
    public Discovery GetNewBossDiscovery() {
        foreach (var kv in memento.allDiscoveries) {
            if (kv.Value.isBoss && !kv.Value.shown)
                return kv.Value;
        }
        return null;
    }

    /// <summary>
    /// Ids never added count as not new.
    /// </summary>
    public bool IsNewDiscovery(string id) {
        if (!memento.allDiscoveries.ContainsKey(id)) {
            return false;
        }
        return !memento.allDiscoveries[id].shown;
    }

    [System.Serializable]
    public class Memento {
        public SerializableDictionary<string, Discovery> allDiscoveries = new SerializableDictionary<string, Discovery>();
    }

    [System.Serializable]
    public class Discovery {
        public string id = string.Empty;
        public bool shown;
        public bool isBoss;
    }
}
