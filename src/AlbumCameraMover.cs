/*
 * Moves the album camera along z, either directly or through an eased focus animation, and keeps
 * its last z across sessions. Awake loads or registers a Memento in persistent storage and places
 * the camera at the saved z. OnDestroy writes the current z back into that same object. Focus sets
 * up a tween toward the target's z while keeping x and y, and UpdateFocus advances it each frame
 * along focusAnimCurv.
 */
using UnityEngine;
using UnityEngine.Serialization;

public class AlbumCameraMover : MonoBehaviour
{
	static public string SAVE_KEY = "ALBUMCAMERA";

	[System.Serializable]
	public class Memento
	{
		public float lastCameraZposition;
	}

	float workingFocusTime;

	[TaldeDex.GameDesignParam("ALBUM", "", Help = "Normal duration of focus of the album camera")]
	[SerializeField]
	float focusDuration = 1.2f;
	[TaldeDex.GameDesignParam("ALBUM", "", Help = "Fast duration of focus of the album camera")]
	[SerializeField]
	float minFocusDuration = 0.5f;
	[TaldeDex.GameDesignParam("ALBUM", "", Help = "Close distance to use minFocusDuration")]
	[SerializeField]
	float minFocusDistance = 10;

	[SerializeField]
	AnimationCurve focusAnimCurv;
	float focusTimer;
	Vector3 iniFocusPos;
	Vector3 endFocusPos;
	private const int SAVE_VERSION = 0;

	// save
	Memento memento;

	public Vector3 position
	{
		get
		{
			return transform.position;
		}
	}

	void Awake()
	{
		InitializeMementoFromStorage();
		transform.position = new Vector3(0, 0, memento.lastCameraZposition);
	}

	void InitializeMementoFromStorage()
	{
		TaldeDex.IPersistentStorage storage = TaldeDex.Services.GetInstance().GetPersistentStorage();
		// A save with a different version is ignored, and a fresh memento is registered under the
		// same key.
		if (storage.HasKey(SAVE_KEY) && storage.GetKeyVersion(SAVE_KEY) == SAVE_VERSION)
		{
			memento = storage.Load<Memento>(SAVE_KEY, false);
		}
		else
		{
			// previous save never present, create your own state
			memento = new Memento();
			storage.Register<Memento>(SAVE_KEY, memento, SAVE_VERSION, false);
		}
	}

	void Update()
	{
		UpdateFocus();
	}

	void UpdateFocus()
	{
		// The tween is idle once the timer reaches the duration. Both start at zero, so nothing
		// moves before the first Focus.
		if (focusTimer >= workingFocusTime)
		{
			return;
		}
		focusTimer += Time.deltaTime;
		// Clamping makes the last step evaluate the curve at exactly u = 1.
		if (focusTimer >= workingFocusTime)
		{
			focusTimer = workingFocusTime;
		}
		float u = focusTimer / workingFocusTime;
		float s = focusAnimCurv.Evaluate(u);
		Vector3 p = Vector3.Lerp(iniFocusPos, endFocusPos, s);
		transform.position = p;
	}

	public float Focus(Vector3 targetPosition)
	{
		iniFocusPos = transform.position;
		targetPosition.x = transform.position.x;
		targetPosition.y = transform.position.y;
		endFocusPos = targetPosition;
		focusTimer = 0.0f;
		// Short hops use the faster duration. With the defaults, a 6-unit move takes 0.5 s and a
		// 25-unit move takes 1.2 s.
		if (Vector3.Distance(iniFocusPos, endFocusPos) < minFocusDistance)
		{
			workingFocusTime = minFocusDuration;
		}
		else
		{
			workingFocusTime = focusDuration;
		}
		// Advances the first frame right away, and returns the chosen duration so callers can time
		// around it.
		UpdateFocus();
		return workingFocusTime;
	}

	/// <summary>
	/// Jumps to the tween's end and marks it finished, so Update stops moving the camera.
	/// </summary>
	public void ForceFinalPosition()
	{
		transform.position = endFocusPos;
		focusTimer = workingFocusTime;
	}

	public void Move(Vector3 movement)
	{
		transform.position += movement;
	}

	public void ForceZ(float z)
	{
		Vector3 pos = transform.position;
		pos.z = z;
		transform.position = pos;
	}

	void OnDestroy()
	{
		memento.lastCameraZposition = transform.position.z;
	}
}
