/*
 * An Animator state behaviour that loads a scene when its state is entered or exited, as chosen by
 * moment; GetScene turns the scene enum into a scene name.
 */
using UnityEngine;

public class ChangeSceneTutoState : StateMachineBehaviour {

    public enum Scenes { None, Main, Album}
    
    public enum Moment { OnEnter, OnExit}

    [SerializeField]
    Scenes scene;
    [SerializeField]
    Moment moment = Moment.OnExit;    

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        // None maps to an empty name, so no scene loads.
        if (!string.IsNullOrEmpty(GetScene()) && moment == Moment.OnEnter) {
            Loading.LoadScene(GetScene());
        }
        base.OnStateExit(animator, stateInfo, layerIndex);
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        if (!string.IsNullOrEmpty(GetScene()) && moment == Moment.OnExit) {
            Loading.LoadScene(GetScene());
        }
        base.OnStateExit(animator, stateInfo, layerIndex);
    }

    string GetScene() {
        string scene = null;
        // Main maps to "Main" and Album to "album", as written; any other value gives an empty
        // string.
        switch (this.scene) {
            case Scenes.Main:
                scene = "Main";
                break;
            case Scenes.Album:
                scene = "album";
                break;
            default:
                scene = string.Empty;
                break;
        }
        return scene;
    }

}
