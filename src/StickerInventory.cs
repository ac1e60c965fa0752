/*
 * Keeps a count for each sticker name inside a memento held by the persistent storage service. The
 * constructor loads the saved memento if its key exists with version 1. Otherwise it creates an
 * empty memento and registers it under SAVE_KEY. Every method reads or changes that same object.
 */
using System.Collections.Generic;
using TaldeDex;

public class StickerInventory {

    [System.Serializable]
    public class Memento {        
        public SerializableDictionary<string, ProtectedInt> inventory = new SerializableDictionary<string, ProtectedInt>();
    }

    public static string SAVE_KEY = "STICKERINVENTORY";
    private const int SAVE_VERSION = 1;

    Memento memento;

    public StickerInventory () {
        InitializeMementoFromStorage();
    }

    private void InitializeMementoFromStorage() {
        IPersistentStorage storage = Services.GetInstance().GetPersistentStorage();
        // A stored memento with any other version is not loaded; a new empty memento is registered
        // in its place.
        if (storage.HasKey(SAVE_KEY) && storage.GetKeyVersion(SAVE_KEY) == SAVE_VERSION) {
            memento = storage.Load<Memento>(SAVE_KEY, false);
            return;
        }

        memento = new Memento();
        storage.Register<Memento>(SAVE_KEY, memento, SAVE_VERSION, false);
    }

    /// <summary>
    /// Always returns true; a new item starts at count.
    /// </summary>
    public bool AddInventory (string item, int count = 1) {
        if (!memento.inventory.ContainsKey(item)) {
            memento.inventory[item] = count;
        } else {
            memento.inventory[item] += count;
        }

        return true;
    }

    public void RemoveItemFromInventory(string item) {
        memento.inventory.Remove(item);
    }

    public void RemoveFromInventory(string item, int amount) {
        memento.inventory[item] -= amount;
        // Only an exact zero removes the entry; a count taken below zero stays in the inventory.
        if ((int)memento.inventory[item] == 0) {
            // So that inventories don't count items with 0
            RemoveItemFromInventory(item);
        }
    }

    /// <summary>
    /// An item that is not present counts as 0.
    /// </summary>
    public int CountInventory(string item) {
        ProtectedInt itemCount;
        if (memento.inventory.TryGetValue(item, out itemCount)) {
            return (int)itemCount;
        }
       
        return 0;
    }

    public string[] GetAllItemsInInventory() {
        return new List<string>(memento.inventory.Keys).ToArray();
    }

    public int GetAmountOf(string key) {
        if ( memento.inventory.ContainsKey(key) )
            return memento.inventory[key];
        return 0;
    }
}
