/*
 * Shows or hides its GameObject depending on how the value from GetAbVersion compares with the
 * serialized version under the chosen condition. The check first waits for Services to report
 * AllInitReady, then caches the outcome in validVersion, so later enables reapply it without
 * asking Services again.
 */
using System.Collections;
using TaldeDex;
using UnityEngine;

public class AbVersionGOController : MonoBehaviour
{
	public enum Condition
	{
		Equal,
		EqualOrLess,
		EqualOrGreater
	}

	public enum Version
	{
		Zero,
		One,
		Two,
		Three
	}
	[SerializeField]
	Condition condition;
	[SerializeField]
	Version version;
	/// <summary>
	/// Null until the first comparison finishes; after that, every call just reapplies the stored
	/// result.
	/// </summary>
	bool? validVersion = null;

	void Awake()
	{
		if (Services.GetInstance().AllInitReady)
		{
			StartCoroutine(CheckForVersion());
		}
	}

	void OnEnable()
	{
		StartCoroutine(CheckForVersion());
	}

	public IEnumerator CheckForVersion()
	{
		if (validVersion.HasValue)
		{
			gameObject.SetActive(validVersion.Value);
			yield break;
		}

		// Polls in unscaled time, so the wait still ends while Time.timeScale is zero.
		while (!Services.GetInstance().AllInitReady)
		{
			yield return new WaitForSecondsRealtime(0.1f);
		}

		validVersion = false;
		int ver = Services.GetInstance().GetAbVersion();
		switch (condition)
		{
			case Condition.Equal:
				validVersion = (ver == (int)version);
				break;
			case Condition.EqualOrGreater:
				validVersion = (ver >= (int)version);
				break;
			case Condition.EqualOrLess:
				validVersion = (ver <= (int)version);
				break;
		}
		gameObject.SetActive(validVersion.Value);
	}
}
