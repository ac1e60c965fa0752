/*
 * Shows an upgrade screen for the currently selected Floyd. On start it shows the PlayerExp
 * display, writes the uppercased description as the name, and places a copy of the selected object
 * at the floydPosition marker. Current and max rank texts come from AvatarStats at start and are
 * refreshed about once a second in Update. On destroy the PlayerExp visibility is restored.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpgradeScreen : ScreenController
{
    [SerializeField] private Transform floydPosition;
    [SerializeField] private Text floydName;
    [SerializeField] private Text floydCurrRanking;
    [SerializeField] private Text floydMaxRanking;

    private float cooldown = 1.0f;

    protected override void Start()
    {
        base.Start();
        Singleton<PlayerExp>.GetInstance().Show(true);
        string floydDiplayName = Singleton<FloydSelector>.GetInstance().currentSelected.floydDescription.ToUpper();

        // Names of 16 or more characters are split at the first space, and secondHalf keeps that
        // space. For example, "BIG RED DRAGON FLY" gives "BIG" and " RED DRAGON FLY". Names with
        // no space stay on one line.
        if (floydDiplayName.Length >= 16)
        {
            int middleIndex = floydDiplayName.IndexOf(' ');
            if (middleIndex != -1)
            {
                string firstHalf = floydDiplayName.Substring(0, middleIndex);
                string secondHalf = floydDiplayName.Substring(middleIndex, floydDiplayName.Length - middleIndex);
                floydName.text = $"{firstHalf} \n       {secondHalf}";
            }
            else
            {
                floydName.text = floydDiplayName;
            }
        }
        else
        {
            floydName.text = floydDiplayName;
        }
        
        GameObject floyd = Instantiate(Singleton<FloydSelector>.GetInstance().currentSelected.gameObject);
        floyd.transform.SetParent(transform);
        floyd.transform.localScale = Vector3.one;
        floyd.transform.position = floydPosition.position;
        
        // Turning off raycastTarget on every child Image stops the copy from catching pointer
        // input on this screen.
        Image[] floydImages = floyd.GetComponentsInChildren<Image>();
        for (int i = 0; i < floydImages.Length; i++)
            floydImages[i].raycastTarget = false;

        floyd.GetComponent<FloydSelection>().ActivateUpgradeButton(false);
        floyd.GetComponent<FloydSelection>().ActivateAvatarRankUI(false);
        floyd.GetComponent<FloydSelection>().SetDisableCheckForFeature();

        UpdateRankingStat();

    }

    private void Update()
    {
        // When the countdown reaches zero it is reset to one second and the ranks are read again.
        cooldown -= Time.deltaTime;
        if (cooldown <= 0.0f)
        {
            cooldown = 1.0f;

            UpdateRankingStat();

        }
    }

    public void UpdateRankingStat()
    {
        var floydKind = Singleton<FloydSelector>.GetInstance().currentSelected.floyd;
        floydCurrRanking.text = Singleton<AvatarStats>.GetInstance().GetCurrentRank(floydKind).ToString();
        floydMaxRanking.text = Singleton<AvatarStats>.GetInstance().GetMaxRank(floydKind).ToString();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Undoes the Show(true) call made in Start.
        Singleton<PlayerExp>.GetInstance().RestoreVisibility();
    }
}
