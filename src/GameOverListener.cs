/*
 * Builds the game over screen through the UIWidgetMaker on this GameObject each time the
 * dispatcher raises onGameOver, subscribing in Awake and unsubscribing in OnDestroy.
 */
using UnityEngine;

public class GameOverListener : MonoBehaviour 
{
	private UIWidgetMaker widgetMaker;

    void Awake()
	{
        widgetMaker = GetComponent<UIWidgetMaker>();
        EventDispatcher.onGameOver += GameOver;
	}

	void OnDestroy()
	{
        EventDispatcher.onGameOver -= GameOver;
	}

	void GameOver()
	{
        ShowGameOverScreen();
    }

    void ShowGameOverScreen()
    {
        widgetMaker.MakeGameoverScreen();
    }
}
