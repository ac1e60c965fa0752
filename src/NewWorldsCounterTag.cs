/*
 * Polls the RecorderOfWorlds singleton each frame and shows its new-worlds count in the label,
 * hiding the CanvasGroup while the count is zero.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(CanvasGroup))]
public class NewWorldsCounterTag : MonoBehaviour
{
    [SerializeField] private Text counterLabel;
    
    CanvasGroup cg;
    int lastNum;

    void Start()
    {
        cg = GetComponent<CanvasGroup>();
        cg.alpha = 0;
        
        CheckStatus();
    }

    // Update is called once per frame
    void Update()
    {
        CheckStatus();
    }

    private void CheckStatus()
    {
        if (Singleton<RecorderOfWorlds>.GetInstance() == null)
            return;
        
        int currentNum = Singleton<RecorderOfWorlds>.GetInstance().GetNewWorldsCounter();

        // lastNum starts at 0 to match the hidden start, so the label is only written once the
        // count changes.
        if (currentNum == lastNum)
            return;
        
        lastNum = currentNum;
        
        counterLabel.text = lastNum.ToString();
        cg.alpha = lastNum == 0 ? 0 : 1;
        
    }
}
