/*
 * Restyles the scene for each generated level. It picks a color configuration (the boss one, the
 * tutorial one, or a list entry chosen by level type), writes its hue and saturation to the
 * colorTransform material and swaps the skybox texture. Start copies the camera's skybox material,
 * sets hue 0 and subscribes to level generation. One random index picks both the floor tile color
 * and the skybox texture name. That texture loads from an asset bundle in a coroutine and reaches
 * the skybox through a callback.
 */
using System;
using UnityEngine;
using System.Collections;
using AssetBundles;

public class ColorManager : MonoBehaviour {
    [Serializable]
    public struct ColorConfiguration {
        public string[] skyboxTextureName;
        public Color[] floorTileColor;
        public float hueShift;
        [Range(0, 1)]
        public float saturation;
    }

    private const string BG_BUNDLE_NAME = "texturesavatarandextra";
    [SerializeField]
    private Material colorTransform;

    private int lastLevelType;

    [SerializeField]
    private System.Collections.Generic.List<ColorConfiguration> colorConfigsList;
    private ColorConfiguration lastColorConfig;
    private int lastColorIndex;
    
    private Skybox customSkybox;
    
    [SerializeField]
    private ColorManager.ColorConfiguration tutorialLevelConfig;

    [SerializeField]
    private ColorManager.ColorConfiguration bossLevelConfig;

    private System.Collections.Generic.List<ColorConfiguration> colorsPool;

    private Coroutine loadHDStickerCoroutine;
    private int textureId;

	void Start() {
        textureId = Shader.PropertyToID("_FrontTex");
        customSkybox = Singleton<CameraManager>.GetInstance().GetMainCamera().GetComponent<Skybox>();
        // Working on a copy keeps texture swaps off the skybox material asset itself.
        customSkybox.material = new Material(customSkybox.material);
		ShiftHue(0);
		EventDispatcher.onLevelGenerated += ChangeColorConfig;
	}

    void OnDestroy() {
        EventDispatcher.onLevelGenerated -= ChangeColorConfig;
    }

    public void ChangeColorConfig(int levelType) {
        // Boss levels are checked before the tutorial. Only the regular branch indexes
        // colorConfigsList by levelType and records lastLevelType, so GetLastLevelType ignores
        // boss and tutorial levels.
        if (levelType == (int)LevelInfo.LevelType.BOSS) {
            SetColorConfig(bossLevelConfig);
            ShiftHue(bossLevelConfig.hueShift);
            SetSaturation(bossLevelConfig.saturation);
        }
        else if (Singleton<LevelInfo>.GetInstance().InTutorial()) {
            SetColorConfig(tutorialLevelConfig);
            ShiftHue(tutorialLevelConfig.hueShift);
            SetSaturation(tutorialLevelConfig.saturation);
        }
        else {
            SetColorConfig(colorConfigsList[levelType]);
            ShiftHue(colorConfigsList[levelType].hueShift);
            SetSaturation(colorConfigsList[levelType].saturation);
            lastLevelType = levelType;
        }
        
    }

    void SetColorConfig(ColorConfiguration colorConfig) {
        GetBGTextureFromBundle(colorConfig, SetBGTexture);
    }

	/// <summary>
	/// Reads the configuration and index recorded by the latest GetBGTextureFromBundle call.
	/// </summary>
	public Color GetLastColor() {
		return lastColorConfig.floorTileColor[lastColorIndex];
	}

	public int GetLastLevelType() {
		return lastLevelType;
	}

	private void ShiftHue(float shift) {
		// Wraps any angle into [0, 360). For example, -30 gives -0.0833 - (-1) = 0.9167, and times
		// 360 that is 330; likewise 400 becomes 40.
		shift = shift / 360 - Mathf.Floor(shift / 360);
		shift = shift * 360;
		if (colorTransform != null) {
			colorTransform.SetFloat("_HueShift", shift);
		}
	}

	private void SetSaturation(float level) {
		colorTransform.SetFloat("_SaturationMultiplier", level);
	}

    public void GetBGTextureFromBundle(ColorConfiguration colorConfig, Action<Texture2D> callback) {
        // One random index serves both arrays, so a configuration needs at least as many floor
        // tile colors as skybox texture names.
        int index = UnityEngine.Random.Range(0, colorConfig.skyboxTextureName.Length);

        TileTextureHandler.SetTileColor(colorConfig.floorTileColor[index]);
        Resources.UnloadAsset(customSkybox.material.GetTexture(textureId));
		StartCoroutine(LoadBackground(BG_BUNDLE_NAME, colorConfig.skyboxTextureName[index], callback));
        Resources.UnloadUnusedAssets();
        lastColorConfig = colorConfig;
        lastColorIndex = index;
    }

    void SetBGTexture(Texture2D texture) {
        customSkybox.material.SetTexture(textureId, texture);
    }

	IEnumerator LoadBackground(string assetBundleName, string fileName, Action<Texture2D> callback) {
        AssetBundleLoadAssetOperation request = AssetBundleManager.LoadAssetAsync(assetBundleName, fileName, typeof(Texture2D));
        if(request == null) {
            callback(null);
            yield break;
        }
        loadHDStickerCoroutine = StartCoroutine(request);
        yield return loadHDStickerCoroutine;
        loadHDStickerCoroutine = null;

        Texture2D tex = request.GetAsset<Texture2D>();
        callback(tex);
	}
}
