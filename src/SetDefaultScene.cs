/*
 * Passes a default scene name to Loading on state entry, on state exit or on both, depending on
 * the two inspector flags.
 */
using UnityEngine;

public class SetDefaultScene : StateMachineBehaviour
{
	public enum Scenes
	{
		None = 0,
		Main = 1,
		Album = 2
	}

	[SerializeField]
	private Scenes defaultInitialScene;

	[SerializeField]
	private bool setOnExit;

	[SerializeField]
	private bool setOnEntry = true;

	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if (setOnEntry)
		{
			Loading.SetDefaultScene(GetScene());
		}
		base.OnStateExit(animator, stateInfo, layerIndex);
	}

	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if (setOnExit)
		{
			Loading.SetDefaultScene(GetScene());
		}
		base.OnStateExit(animator, stateInfo, layerIndex);
	}

	/// <summary>
	/// Maps the enum to a scene name string; None, or any value without a case, yields an empty
	/// string rather than null.
	/// </summary>
	private string GetScene()
	{
		string result = null;
		switch (defaultInitialScene)
		{
		case Scenes.Main:
			result = "Main";
			break;
		case Scenes.Album:
			result = "album";
			break;
		default:
			result = string.Empty;
			break;
		}
		return result;
	}
}
