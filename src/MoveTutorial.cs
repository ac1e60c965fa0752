/*
 * Drives a tutorial hint animator from player input. Each Player* method keeps a press counter for
 * one action and sets the matching animator bool while that counter is above zero. CompletedMove
 * fires a trigger, and Hide clears every counter and bool. Start counts one forward press so the
 * forward hint shows as soon as the tutorial appears.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(CanvasGroup))]
public class MoveTutorial : MonoBehaviour
{
    [SerializeField] private Animator tutorialAnimator;

    [SerializeField] private GameObject artObject;

    [SerializeField] private RuntimeAnimatorController controllerRight;
    [SerializeField] private RuntimeAnimatorController controllerLeft;

    private static int moveForwardHash = Animator.StringToHash("MoveForward");
    private static int moveBackHash = Animator.StringToHash("MoveBack");
    private static int moveRightHash = Animator.StringToHash("MoveRight");
    private static int moveLeftHash = Animator.StringToHash("MoveLeft");
    private static int shootHash = Animator.StringToHash("Shoot");
    private static int completedMoveHash = Animator.StringToHash("CompletedMove");

    private int forwardCounter;
    private int backCounter;
    private int rightCounter;
    private int leftCounter;
    private int shootCounter;

    // Use this for initialization
    void Start()
    {
        PlayerMoveForward(true);    
    }

    /// <summary>
    /// Anchors this element to the right-middle and swaps in controllerRight, toggling the
    /// animator's GameObject off and on around the swap.
    /// </summary>
    void SetupLefOrtRightHand()
    {
        RectTransform rectTransform = GetComponent<RectTransform>();

        rectTransform.anchorMin = new Vector2(1, 0.5f);
        rectTransform.anchorMax = new Vector2(1, 0.5f);        

        tutorialAnimator.gameObject.SetActive(false);

        tutorialAnimator.runtimeAnimatorController = controllerRight;

        tutorialAnimator.gameObject.SetActive(true);
    }

    /// <summary>
    /// Counting presses keeps the bool true while several sources hold the same action. A release
    /// never takes the counter below zero, so extra releases are harmless. The other Player*
    /// methods follow the same pattern.
    /// </summary>
    public void PlayerMoveForward(bool state)
    {
        if (state)
        {
            forwardCounter++;
        }
        else if (forwardCounter > 0)
        {
            forwardCounter--;
        }

        tutorialAnimator.SetBool(moveForwardHash, (forwardCounter > 0));
    }

    public void PlayerMoveBack(bool state)
    {
        if (state)
        {
            backCounter++;
        }
        else if (backCounter > 0)
        {
            backCounter--;
        }

        tutorialAnimator.SetBool(moveBackHash, (backCounter > 0));
    }

    public void PlayerMoveRight(bool state)
    {
        if (state)
        {
            rightCounter++;
        }
        else if (rightCounter > 0)
        {
            rightCounter--;
        }

        tutorialAnimator.SetBool(moveRightHash, (rightCounter > 0));
    }

    public void PlayerMoveLeft(bool state)
    {
        if (state)
        {
            leftCounter++;
        }
        else if (leftCounter > 0)
        {
            leftCounter--;
        }

        tutorialAnimator.SetBool(moveLeftHash, (leftCounter > 0));
    }

    public void PlayerShoot(bool state)
    {
        if (state)
        {
            shootCounter++;
        }
        else if (shootCounter > 0)
        {
            shootCounter--;
        }

        tutorialAnimator.SetBool(shootHash, (shootCounter > 0));
    }

    public void CompletedMove()
    {
        tutorialAnimator.SetTrigger(completedMoveHash);
    }

    /// <summary>
    /// Zeroes the counters as well as the bools, so earlier presses cannot turn a hint back on.
    /// </summary>
    public void Hide()
    {
        shootCounter = 0;
        forwardCounter = 0;
        backCounter = 0;
        leftCounter = 0;
        rightCounter = 0;

        tutorialAnimator.SetBool(moveForwardHash, false);
        tutorialAnimator.SetBool(moveBackHash, false);
        tutorialAnimator.SetBool(moveRightHash, false);
        tutorialAnimator.SetBool(moveLeftHash, false);
        tutorialAnimator.SetBool(shootHash, false);
    }
}
