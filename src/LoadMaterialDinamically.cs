/*
 * Keeps a set of meshes, its Animator and glow objects hidden until a material has been loaded
 * from the "materials" asset bundle, then assigns that material and shows them. Awake hides
 * everything. Start, or an outside call to UpdateMaterials, picks the high or low material name
 * and starts the load coroutine. That coroutine hands the result to SetMaterials and then
 * re-enables everything. ClearMaterials removes the materials and unloads the recorded one on
 * destroy, and also on disable when workOnEnable is set.
 */
using System.Collections;
using UnityEngine;
using System;

public class LoadMaterialDinamically : MonoBehaviour
{
    public string materialName;
    public string materialLowName;

    public GameObject [] backGlows;
    
    private const string MATERIALS_BUNDLE_NAME = "materials";
    private Coroutine loadMaterialsCoroutine;
    private Material loadedMaterial;
    public bool workOnEnable;
    public GameObject[] meshesToChange;

    private bool debug = false;

    /// <summary>
    /// The result is delivered only through the callback. If no request can be created, the
    /// callback gets null and the method returns before SetEverything(true), so the objects stay
    /// hidden. Otherwise the callback receives the asset even when it is null, and the objects are
    /// shown anyway.
    /// </summary>
    private IEnumerator LoadMaterialFromAB(string assetBundleName, string fileName, Action<Material> callback)
    {
        var request = AssetBundles.AssetBundleManager.LoadAssetAsync(assetBundleName, fileName, typeof(Material));

        if (request == null){
            callback(null);
            if (debug)
            {
                Debug.LogError("Error creating request to get the material from AssetBundle: " + assetBundleName + ", file name: " + fileName);
            }
            yield break;
        }

        if (debug)
        {
            Debug.LogError("LoadMaterialsCoroutine set for: " + assetBundleName + ", file name: " + fileName);
        }

        // The request runs as a nested coroutine and is held in this field only while in flight. A
        // second UpdateMaterials call before it finishes overwrites the field.
        loadMaterialsCoroutine = StartCoroutine(request);

        yield return loadMaterialsCoroutine;

        loadMaterialsCoroutine = null;

        Material mat = request.GetAsset<Material>();

        if (mat == null && debug)
        {
            UnityEngine.Debug.LogError("Error loading material, asset bundle: " + assetBundleName + ", file name: " + fileName);
        }

        callback(mat);
        SetEverything(true);

        yield break;
    }

    /// <summary>
    /// Expects an Animator on this GameObject. Each mesh toggles its MeshRenderer if it has one,
    /// otherwise its SkinnedMeshRenderer. Null glow entries are skipped.
    /// </summary>
    void SetEverything(bool activate)
    {
        GetComponent<Animator>().enabled = activate;
        foreach (GameObject meshsToChange in meshesToChange)
        {
            if (meshsToChange.GetComponent<MeshRenderer>() != null)
            {
                meshsToChange.GetComponent<MeshRenderer>().enabled = activate;
            }
            else if (meshsToChange.GetComponent<SkinnedMeshRenderer>() != null)
            {
                meshsToChange.GetComponent<SkinnedMeshRenderer>().enabled = activate;
            }
        }
        foreach(GameObject glowParticle in backGlows)
        {
            if (glowParticle != null)
            {
                glowParticle.SetActive(activate);
            }
        }
    }


    private void Awake()
    {
        SetEverything(false);
    }
    void Start()
    {
        // Loading only starts automatically when both names are non-empty. With an empty name, the
        // objects stay hidden from Awake until UpdateMaterials is called.
        if (materialName.Length > 0 && materialLowName.Length > 0)
        {
            UpdateMaterials();
        }
   
    }


    /// <summary>
    /// Assigns the material like SetMaterials, but it is not stored in loadedMaterial, so
    /// ClearMaterials will not unload it. It also does not re-show hidden objects. Here
    /// SkinnedMeshRenderer is checked before MeshRenderer.
    /// </summary>
    public void SetDefaultMaterial(Material mat)
    {
        foreach (GameObject meshsToChange in meshesToChange)
        {
            if (mat != null)
            {
                SkinnedMeshRenderer MeshRendererToChange = meshsToChange.GetComponent<SkinnedMeshRenderer>();
                if (MeshRendererToChange != null)
                {
                    MeshRendererToChange.material = mat;
                }
                else
                {
                    MeshRenderer MeshRendererToChange2 = meshsToChange.GetComponent<MeshRenderer>();
                    if (MeshRendererToChange2 != null)
                    {
                        MeshRendererToChange2.material = mat;
                    }
                }
                if (debug)
                {
                    Debug.LogError("Default material correctly set");
                }

            }
            else if (debug)
            {
                Debug.LogError("Error default material is null in LoadMaterialDinamically");
            }
        }
    }



    void SetMaterials(Material mat)
    {   
        
        // Stored even when null, in which case ClearMaterials skips unloading.
        loadedMaterial = mat;
        foreach (GameObject meshsToChange in meshesToChange)
        {
            if (mat != null)
            {
                SkinnedMeshRenderer MeshRendererToChange = meshsToChange.GetComponent<SkinnedMeshRenderer>();
                if (MeshRendererToChange != null)
                {
                    MeshRendererToChange.material = mat;
                }
                else
                {
                    MeshRenderer MeshRendererToChange2 = meshsToChange.GetComponent<MeshRenderer>();
                    if (MeshRendererToChange2 != null)
                    {
                        MeshRendererToChange2.material = mat;
                    }
                }
                if (debug)
                {
                    Debug.LogError("Material correctly set");
                }

            }
            else if (debug)
            {
                Debug.LogError("Error material is null in LoadMaterialDinamically");
            }
        }
        // Runs after the new material is on the renderers, so CheckProperties sees the assigned
        // material.
        if (GetComponent<StickerPackShaderShifter>() != null)
        {
            GetComponent<StickerPackShaderShifter>().CheckProperties();
        }
    }

    /// <summary>
    /// Both renderer types are nulled on every mesh. Only a material recorded by SetMaterials is
    /// unloaded, followed by a sweep of unused assets.
    /// </summary>
    void ClearMaterials()
    {
        foreach (GameObject meshsToChange in meshesToChange)
        {
            SkinnedMeshRenderer MeshRendererToChange = meshsToChange.GetComponent<SkinnedMeshRenderer>();
            if (MeshRendererToChange != null)
            {
                MeshRendererToChange.material = null;
            }
            MeshRenderer MeshRendererToChange2 = meshsToChange.GetComponent<MeshRenderer>();
            if (MeshRendererToChange2 != null)
            {
                MeshRendererToChange2.material = null;
            }
        }

        if (loadedMaterial != null)
        {
            Resources.UnloadAsset(loadedMaterial);
            Resources.UnloadUnusedAssets();
            loadedMaterial = null;
            if (debug)
            {
                Debug.LogError("Materiall correctly cleared");
            }
        }

    }


    public void UpdateMaterials()
    {
        if (debug)
        {
          
            Debug.LogError("Trying to replace materials");
        }
        // With IsHD true, materialName is loaded; otherwise materialLowName is loaded. Both go
        // through SetMaterials.
        if (QualitySelector.IsHD())
        {
            StartCoroutine(LoadMaterialFromAB(MATERIALS_BUNDLE_NAME, materialName, SetMaterials));
        }
        else
        {
            StartCoroutine(LoadMaterialFromAB(MATERIALS_BUNDLE_NAME, materialLowName, SetMaterials));
        }
    }
    void OnDestroy()
    {
        ClearMaterials();
    }

    private void OnDisable()
    {
        // OnDestroy always clears, but disabling clears only when workOnEnable is set.
        if (workOnEnable)
        {
            ClearMaterials();
        }
    }
}
