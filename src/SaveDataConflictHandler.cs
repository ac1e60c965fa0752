/*
 * Shows the cloud save conflict screen with the local and remote data, but holds it back while the
 * Loading scene is active. The handler stores both data sets. If the scene is Loading, it enables
 * Update, which checks each frame and opens the screen once the scene changes, then disables
 * itself again.
 */
using TaldeDex;
using UnityEngine;

public class SaveDataConflictHandler : Singleton<SaveDataConflictHandler> {

    private bool callResolve;
    private SerializableDictionary<string, object> localData;
    private SerializableDictionary<string, object> remoteData;

    private void Start() {
        DontDestroyOnLoad(gameObject);
        Services.GetInstance().SetResolveCloudConflict(ResolveCloudConflictHandler);
        // Update stays off until a conflict arrives during Loading.
        enabled = false;
    }

    private void ResolveCloudConflictHandler(SerializableDictionary<string, object> local, SerializableDictionary<string, object> remote) {
        this.localData = local;
        this.remoteData = remote;
        if (Services.GetActiveSceneName() != "Loading") {
            var uiWidgetMaker = Singleton<UIWidgetMaker>.GetInstance();
            uiWidgetMaker.MakeResolveConflictScreen(local, remote);
        } else {
            this.callResolve = true;
            enabled = true;
        }
    }

    private void Update() {
        if (this.callResolve && Services.GetActiveSceneName() != "Loading") {
            var uiWidgetMaker = Singleton<UIWidgetMaker>.GetInstance();
            uiWidgetMaker.MakeResolveConflictScreen(this.localData, this.remoteData);
            enabled = false;
            this.callResolve = false;
        }
    }
}
