/*
 * Drives Wwise music states and events for gameplay, home-screen sub-screens and world selection.
 * Start waits until the services report ready. It then hooks the nested gameplay logic to the
 * falling, replay and level-generated events and starts the home-screen music shortly after.
 * Gameplay music is set as a state from the current level and world, and the gameplay event is
 * sent a moment later. Menu music follows the most recently opened sub-screen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BackgroundMusic : Singleton<BackgroundMusic>
{

    static BackgroundMusic(){
        TaldeDex.RemoteGameDesign.ProcessStaticParams(typeof(BackgroundMusic));
    }

    private const string MUSIC_BREAK_EVENT="music_break";

    private const string INGAME_MUSIC_EVENT="music_gameplay";
    private const string INGAME_MUSIC_STATEGROUP="music_select";
    private const string TUTORIAL_MUSIC="tutorial";
    private const string BOSS_MUSIC="boss";


    private const string INMENU_MUSIC_STATEGROUP="music_homescreen";
    private const string INMENU_MUSIC_HOME="main";

    private const string INWORLDSELECT_MUSIC_STATEGROUP="music_world_select";
    private const string INWORLDSELECT_WORLDLOCKED_STATEGROUP="music_world_locked";

    private const string MUSIC_HOMESCREEN_EVENT = "music_homescreen";
    private const int SATAN = 666;


    /// <summary>
    /// True while an input-controlled avatar exists; sub-screen changes are ignored during that
    /// time.
    /// </summary>
    private static bool isPlaying{
        get{

            return Avatar.GetInputControlledAvatar() != null;

        }
    }

    /// <summary>
    /// Polls once per frame and calls Start again once services are ready, so Start's ready branch
    /// runs only once.
    /// </summary>
    private IEnumerator DelayedStart(){
        while (!TaldeDex.Services.GetInstance().AllInitReady){
            yield return null;
        }
        Start();
    }

    void Start(){
        if (TaldeDex.Services.GetInstance().AllInitReady){


            musicLogic = newLogic;

            EventDispatcher.onPlayerStartsFalling += musicLogic.Stop;
            EventDispatcher.onStartReplay         += musicLogic.PlayMusic;
            EventDispatcher.onLevelGenerated      += musicLogic.OnNewLevel;

            StartCoroutine(DelayedHomeMusic());
        }
        else{
            StartCoroutine(DelayedStart());
        }

    }

    protected override void OnDestroy(){
        base.OnDestroy();
        // musicLogic is set only when Start reached its ready branch, so an instance destroyed
        // before then has nothing to unsubscribe.
        if (musicLogic != null){
            EventDispatcher.onPlayerStartsFalling -= musicLogic.Stop;
            EventDispatcher.onStartReplay -= musicLogic.PlayMusic;
            EventDispatcher.onLevelGenerated -= musicLogic.OnNewLevel;
        }
    }

    [System.Serializable]
    public abstract class BackgroundMusicLogic{

        public abstract void PlayMusic();
        public abstract void Stop();
        public abstract void OnNewLevel(int levelType);
    }


    BackgroundMusicLogic musicLogic;
    [SerializeField]
    NewBackgroundMusicLogic newLogic = new NewBackgroundMusicLogic();

    [System.Serializable]
    public class NewBackgroundMusicLogic : BackgroundMusicLogic{

        [System.Serializable]
        public struct World{
            public string [] musics;
        }

        int selectedWorld = 1;
        int selectedZone  = 1;

        [SerializeField]
        World [] worlds;

        Coroutine playMusicCoroutine;

        public override void PlayMusic(){
            // Hell levels of sub-type 665 append the number 666 to the zone's state name, so a
            // zone named x becomes x666. Boss and tutorial levels use fixed states.
            if (Singleton<LevelInfo>.GetInstance().IsInHell() && Singleton<LevelInfo>.GetInstance().GetLevelSubType() == 665){
                AkSoundEngine.SetState(INGAME_MUSIC_STATEGROUP,worlds[selectedWorld].musics[selectedZone]+SATAN);
            }
            else if (Singleton<LevelInfo>.GetInstance().IsBossLevel()){
                AkSoundEngine.SetState(INGAME_MUSIC_STATEGROUP,BOSS_MUSIC);
            }
            else if (Singleton<LevelInfo>.GetInstance().InTutorial()){
                AkSoundEngine.SetState(INGAME_MUSIC_STATEGROUP,TUTORIAL_MUSIC);
            }
            else{
                AkSoundEngine.SetState(INGAME_MUSIC_STATEGROUP,worlds[selectedWorld].musics[selectedZone]);
            }

            if (playMusicCoroutine != null){
                // A pending delayed send is cancelled first, so rapid calls send the gameplay
                // event only once. The nested class is not a MonoBehaviour, so the singleton hosts
                // the coroutine.
                Singleton<BackgroundMusic>.GetInstance().StopCoroutine(playMusicCoroutine);
            }
            playMusicCoroutine = Singleton<BackgroundMusic>.GetInstance().StartCoroutine(DelayedPlayMusic(0.01f));
        }

        IEnumerator DelayedPlayMusic(float delay){
            var timer = 0f;
            // Counts scaled frame time, so at least one frame passes, and the event keeps waiting
            // while the time scale is zero.
            while (timer < delay){
                yield return null;
                timer += Time.deltaTime;
            }

            WwiseEventManager.SendMusicEvent(INGAME_MUSIC_EVENT);
            playMusicCoroutine = null;
        }

        public override void OnNewLevel(int levelType){
            selectedWorld = levelType;
            // selectedWorld indexes worlds directly, and the level sub-type wraps over that
            // world's music list: sub-type 7 with 3 musics picks zone 1.
            selectedZone = Singleton<LevelInfo>.GetInstance().GetLevelSubType()%worlds[selectedWorld].musics.Length;
        }

        public override void Stop(){
            WwiseEventManager.SendMusicEvent(MUSIC_BREAK_EVENT);

        }
    }

    #region InMenuMusic

    IEnumerator DelayedHomeMusic(){
        yield return new WaitForSeconds(0.1f);
        UpdateHomeMusic();
        WwiseEventManager.SendMusicEvent(MUSIC_HOMESCREEN_EVENT);
    }

    /// <summary>
    /// Opened sub-screens in order. The last one decides the home-screen state, and an empty list
    /// falls back to the main state.
    /// </summary>
    List<ScreenMusicConfiguration> configurations = new List<ScreenMusicConfiguration>();
    public void SubScreenOpened(ScreenMusicConfiguration config){

        if (isPlaying) return;

        configurations.Add(config);

        UpdateHomeMusic();
    }

    public void SubScreenClosed(ScreenMusicConfiguration config){

        if (isPlaying) return;
        // Removes the first matching entry, so closing a screen that is not on top still leaves
        // the top screen in control.
        configurations.Remove(config);

        UpdateHomeMusic();
    }

    private void UpdateHomeMusic(){

        // The sub-screen type's enum name becomes the state value, set on the group named by the
        // home-screen constant.
        var state = configurations.Count == 0 ? INMENU_MUSIC_HOME : configurations[configurations.Count-1].GetSubScreenType().ToString();

        AkSoundEngine.SetState(MUSIC_HOMESCREEN_EVENT, state);
    }
    #endregion

    #region inWorldSelect
    public void SetWorldSelectScreenMusic(string world,bool locked){
        AkSoundEngine.SetState(INWORLDSELECT_WORLDLOCKED_STATEGROUP,locked ? "true" : "false");
        AkSoundEngine.SetState(INWORLDSELECT_MUSIC_STATEGROUP,world);
    }
    #endregion

    #region AreaMusic
    public void Play(AudioClip clip)
    {
    }
    #endregion
}
