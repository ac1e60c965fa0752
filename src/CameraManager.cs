/*
 * Drives the game camera by handing control to one interchangeable ICameraStrategy component on
 * the same object, chosen through EventDispatcher events and public calls. Each frame, Update asks
 * the current strategy for its type. For anchor-type strategies, UpdateWithAnchors turns the
 * viewport rectangle the strategy returns into a smoothed position and orthographic size.
 * Direct-update strategies move the camera themselves. Update then rebuilds the skewed
 * orthographic projection. Strategies are assigned through a property that remembers the outgoing
 * one and calls Activate on the new one, and shake effects are played on a child Animator.
 */
using UnityEngine;
using TaldeDex;

[RequireComponent(typeof(FollowAvatars))]
[RequireComponent(typeof(WatchBossArea))] // for now, the boss is the only one requiring a different strategy
public class CameraManager : Singleton<CameraManager> 
{
	/// <summary>
	/// CameraAnchors makes Update call CalculateArea and move the camera here; DirectUpdate makes
	/// Update call the strategy's UpdateCamera, which moves the transform itself.
	/// </summary>
	public enum CameraStrategyType
	{
		CameraAnchors,
		DirectUpdate
	};

	/// <summary>
	/// Divided by the orthographic half-height in OrthograficSetup, so the depth shear stays
	/// proportional as the camera zooms.
	/// </summary>
	private const float ORTHOGRAPHIC_ZSCALE = 1.2f;
	private const float ORTHOGRAPHIC_ZOFFSET = 0.0f;

	static readonly Vector3 CAMERA_ROTATION = new Vector3(0.0f, -0.001f, 0.0f);

	/// <summary>
	/// Static fields marked GameDesignParam are handed to RemoteGameDesign.ProcessStaticParams by
	/// the static constructor, before any instance exists.
	/// </summary>
	[GameDesignParam("CAMERA", Help = "Angle of the orthographic camera of the game.")]
	public static float orthographicAngle = 25;
	[GameDesignParam("CAMERA", Help = "Frames per second, the target value of the engine.")]
	public static int targetFPS	= 60;

	[SerializeField] private float movementSpeed;
	/// <summary>
	/// Snapshot of the inspector movementSpeed taken in Awake; SpeedBackToNormal lerps toward it,
	/// and the bonus multiply and divide never touch it.
	/// </summary>
	private float originalSpeed;
	[SerializeField] private float zoomSpeed;
	[SerializeField] private float minCameraSize;
	[SerializeField] private float bonusSpeedUp;
	[SerializeField] private Camera mainCamera;

	private ICameraStrategy _currentStrategy;
	/// <summary>
	/// The setter stores the outgoing strategy in previousStrategy and then calls Activate on the
	/// new one, so the assigned value must be non-null.
	/// </summary>
	private ICameraStrategy currentStrategy
	{
		get => _currentStrategy;
		set
		{
			previousStrategy = _currentStrategy;
			_currentStrategy = value;
			_currentStrategy.Activate();
		}
	}
	private ICameraStrategy previousStrategy;

	/// <summary>
	/// Default all-zero Rect that strategies return to mean "leave the camera where it is";
	/// FollowRectCalculator also returns it when nothing passes validation.
	/// </summary>
	private Rect zeroRect;
	private GameObject controlledAvatar;
	/// <summary>
	/// Filled by onNewFollowableObject; FollowRectCalculator removes destroyed entries from this
	/// same list in place.
	/// </summary>
	private System.Collections.Generic.List<Followable> objectsToFollow;

	private Animator animator;
	private Vector3 initialPosition;

	private int shakingLayer;

	/// <summary>
	/// Chooses between Time.deltaTime and Time.unscaledDeltaTime in UpdateWithAnchors; every
	/// strategy switcher sets it.
	/// </summary>
	private bool useScaledTime = false;

	// start NOT hash of the state/trigger. For that ones, see ShakingManager.cs
	private static readonly int shakeHash = Animator.StringToHash("Shake");
	private static readonly int explotionShakeHash = Animator.StringToHash("ExplotionShake");
	private static readonly int lightShakeHash = Animator.StringToHash("LightShake");

	/// <summary>
	/// Cached shear parameters; ready makes them computed once in builds, while in the editor they
	/// are recomputed on every call so angle or aspect changes show.
	/// </summary>
	private struct OrthoVars
	{
		public bool ready;
		public float angle;
		public float zScale;
		public float zOffset;
		public float angleSin;
		public float angleCos;
	};

	private OrthoVars orthoVars;

	/// <summary>
	/// Horizontal plane at y = 0; CalculateViewportToWorld lands its rays on it.
	/// </summary>
	private static readonly Plane floorPlane = new Plane(Vector3.up, Vector3.zero);

    static CameraManager()
    {
        RemoteGameDesign.ProcessStaticParams(typeof(CameraManager));
    }

    protected override void Awake() 
	{
		base.Awake();

		//We need the original speed for the "SlowDownSpeed" coroutine.
		originalSpeed = movementSpeed;

		transform.localEulerAngles = CAMERA_ROTATION;
	}

	/// <summary>
	/// Update reads currentStrategy without a null check, so FollowAvatars must be selected here
	/// before the first frame; initialPosition is recorded last and is what ResetCamera returns to.
	/// </summary>
	void Start() {
		UnityEngine.Application.targetFrameRate = targetFPS;

		animator = GetComponentInChildren<Animator>();
		
		zeroRect = new Rect();
		shakingLayer = animator.GetLayerIndex("Shaking");

		objectsToFollow = new System.Collections.Generic.List<Followable>();
		EventDispatcher.onNewFollowableObject += AddNewObjectToFollow;
		EventDispatcher.onNewControlledAvatar += SetControlledAvatar;
		EventDispatcher.onStartRewind += FollowAvatars;
		EventDispatcher.onPlayerEnteredBossArea += WatchBossArea;
		EventDispatcher.onBonusEnter += EnterBonusCamera;
		EventDispatcher.onBonusExit += ExitBonusCamera;
		EventDispatcher.onGameOverToMainMenu += ResetCamera;

		FollowAvatars();
		
		OrthograficSetup();

		initialPosition = transform.position;
	}

	private void SetControlledAvatar(Avatar avatar)
	{
		controlledAvatar = avatar.gameObject;
	}

	private void AddNewObjectToFollow(Followable followable) 
	{
		objectsToFollow.Add(followable);
	}
	
	/// <summary>
	/// Mirrors the subscriptions made in Start so no handler outlives this instance.
	/// </summary>
	override protected void OnDestroy()
	{
		base.OnDestroy();
		EventDispatcher.onNewFollowableObject -= AddNewObjectToFollow;
		EventDispatcher.onNewControlledAvatar -= SetControlledAvatar;
		EventDispatcher.onStartRewind -= FollowAvatars;
		EventDispatcher.onPlayerEnteredBossArea -= WatchBossArea;
		EventDispatcher.onBonusEnter -= EnterBonusCamera;
		EventDispatcher.onBonusExit -= ExitBonusCamera;
		EventDispatcher.onGameOverToMainMenu -= ResetCamera;
	}

	/// <summary>
	/// Example: with orthographicAngle 25 and aspect 16/9, the angle becomes 25 / 1.778 ≈ 14.06°;
	/// with a portrait aspect of 0.5, it becomes 25 / 0.5^0.4 ≈ 25 / 0.758 ≈ 33.0°.
	/// </summary>
	public void OrthograficSetup()
	{
		if(!orthoVars.ready || Application.isEditor)
		{
			mainCamera.orthographic = true;

			orthoVars.ready = true;

			orthoVars.angle = orthographicAngle;
			orthoVars.zScale = ORTHOGRAPHIC_ZSCALE;
			orthoVars.zOffset = ORTHOGRAPHIC_ZOFFSET;

			// adapt orthographic angle to use the same distance towards the horizont in square and vertical screens
			if( mainCamera.aspect > 1 )
			{
				orthoVars.angle /= mainCamera.aspect;
			}
			else
			{
				orthoVars.angle /= Mathf.Pow(mainCamera.aspect, 0.4f);
			}

			orthoVars.angleSin = Mathf.Sin( -orthoVars.angle * Mathf.Deg2Rad );
			orthoVars.angleCos = Mathf.Cos( -orthoVars.angle * Mathf.Deg2Rad );
		}

		float halfHeight = mainCamera.orthographicSize;
		float halfWidth = halfHeight * mainCamera.aspect;

		// Column 2 scales the world z input, so writing x and y terms there shifts screen position
		// with depth. For example, with an angle of 25° and halfHeight 5, scaleZ is 0.24, giving
		// [0,2] ≈ -0.10 and [1,2] ≈ -0.22.
		Matrix4x4 projection = Matrix4x4.Ortho(-halfWidth, halfWidth, -halfHeight, halfHeight, mainCamera.nearClipPlane, mainCamera.farClipPlane);

		float scaleZ = orthoVars.zScale / halfHeight;

		projection[0,2] = scaleZ*orthoVars.angleSin;
		projection[1,2] = -scaleZ*orthoVars.angleCos;

		// The translation column moves the shear origin by zOffset; with zOffset 0 both entries
		// are 0.
		projection[0,3] = -orthoVars.zOffset*projection[0,2];
		projection[1,3] = -orthoVars.zOffset*projection[1,2];

		mainCamera.projectionMatrix = projection;
	}

	/// <summary>
	/// Runs on onGameOverToMainMenu and snaps back to the Start position; it leaves useScaledTime
	/// and the FollowAvatars useControlledAvatar flag as they were.
	/// </summary>
	private void ResetCamera() {
		transform.position = initialPosition;
		currentStrategy = GetComponent<FollowAvatars>();
	}

	void Update() {
		switch (currentStrategy.CameraStrategyType())
		{
			case CameraStrategyType.CameraAnchors:
				UpdateWithAnchors();
				break;
			case CameraStrategyType.DirectUpdate:
				currentStrategy.UpdateCamera();
				break;
		}

		// Once projectionMatrix is set explicitly, Unity stops deriving it from orthographicSize,
		// so it must be rebuilt after zoom changes.
		OrthograficSetup();
	}

	/// <summary>
	/// The rect is in viewport units of the current view. If the followed objects span 0.5 of the
	/// viewport and the size is 10, the target size is 5, clamped up to minCameraSize. With
	/// movementSpeed 2 at 60 fps, each frame closes about 3% of the remaining distance.
	/// </summary>
	private void UpdateWithAnchors()
	{
		var referenceDeltaTime = useScaledTime ? Time.deltaTime : Time.unscaledDeltaTime;

		Rect newCameraArea = currentStrategy.CalculateArea(controlledAvatar, objectsToFollow);
		if (newCameraArea != zeroRect) 
		{
			// Moving the camera.
			Vector3 newCameraPosition = AnchorsViewportToWorld(newCameraArea.center);
			// Keeps the camera height; only x and z follow the target.
			newCameraPosition.y = transform.position.y;
			transform.position = Vector3.Lerp(transform.position, 
											newCameraPosition, 
											referenceDeltaTime * movementSpeed);

			// Modifying camera's size.
			float newCameraSize = Mathf.Max(newCameraArea.width, newCameraArea.height) * mainCamera.orthographicSize;
			newCameraSize = Mathf.Clamp(newCameraSize, minCameraSize, float.PositiveInfinity); //Making sure the camera size is not too small
			float lerpedCameraSize = Mathf.Lerp(mainCamera.orthographicSize, newCameraSize, referenceDeltaTime * zoomSpeed);

			mainCamera.orthographicSize = lerpedCameraSize;
		}
	}

	public Vector3 CalculateViewportToWorld(Vector2 point)
	{
		return CalculateViewportToWorld(point, mainCamera);
	}

	/// <summary>
	/// Maps viewport 0..1 to clip space -1..1 and unprojects two points with w 0, so only the
	/// matrix's linear part acts. That yields a ray origin offset and a direction from the camera
	/// position. point.z pushes the hit further along the ray, and a ray that misses the floor
	/// plane throws UnityException.
	/// </summary>
	public static Vector3 CalculateViewportToWorld(Vector3 point, Camera camera)
	{
		Vector3 vElement = point * 2.0f - Vector3.one;
		Vector3 vZeroWorld = (Vector3)(camera.projectionMatrix.inverse * new Vector4(vElement.x,vElement.y,0.0f,0.0f));
		
		Vector3 vOneWorld = (Vector3)(camera.projectionMatrix.inverse * new Vector4(vElement.x, vElement.y, 0.1f, 0.0f));
		vOneWorld.z = -vOneWorld.z;

		Vector3 rayPosition = camera.transform.position + vZeroWorld;
		Vector3 rayDirection = vOneWorld - vZeroWorld;

		Ray ray = new Ray(rayPosition, rayDirection);

		float distance;
		if (floorPlane.Raycast(ray, out distance))
		{
			return ray.GetPoint(distance + point.z);
		}
		else
		{
			throw new UnityException("Cannot calculate world point for viewport point");
		}
	}

    /// <summary>
    /// A linear approximation that ignores the shear. Viewport (0.5, 0.5) maps to the camera's own
    /// x and z; with size 5 and aspect 2, viewport x = 1 maps to camera x + 5.
    /// </summary>
    protected Vector3 AnchorsViewportToWorld(Vector2 point)
    {
        Vector3 result = Vector3.zero;

        result.x = transform.position.x + (point.x - 0.5f) * mainCamera.orthographicSize * mainCamera.aspect;
        result.y = 0;
        result.z = transform.position.z + (point.y - 0.5f) * mainCamera.orthographicSize;

        return result;
    }

	/// <summary>
	/// Parameterless overload so it can be used as the onStartRewind handler.
	/// </summary>
	public void FollowAvatars()
	{
		this.FollowAvatars(null);
	}

	/// <summary>
	/// Tracks followables relative to the controlled avatar, on scaled time.
	/// </summary>
	public void FollowAvatars(GameObject go)
	{
		useScaledTime = true;
		GetComponent<FollowAvatars>().useControlledAvatar = true;
		currentStrategy = GetComponent<FollowAvatars>();
	}

	/// <summary>
	/// With useControlledAvatar false, FollowAvatars.Validate rejects every Mob and Avatar
	/// followable, so only other kinds are framed.
	/// </summary>
	public void FollowDummyAvatar()
	{
		useScaledTime = true;
		GetComponent<FollowAvatars>().useControlledAvatar = false;
		currentStrategy = GetComponent<FollowAvatars>();
	}

	/// <summary>
	/// Uses unscaled time, so the camera keeps moving while Time.timeScale is reduced.
	/// </summary>
	public void FollowSingle(Followable followable)
	{
		useScaledTime = false;
		GetComponent<FollowSingle>().followable = followable;
		currentStrategy = GetComponent<FollowSingle>();
	}

	/// <summary>
	/// The area must have a Floor in its children; it becomes the boss floor that WatchBossArea
	/// frames.
	/// </summary>
	public void WatchBossArea(Area area)
	{
		useScaledTime = true;
		GetComponent<WatchBossArea>().bossFloor = area.GetComponentInChildren<Floor>();
		currentStrategy = GetComponent<WatchBossArea>();
	}

	/// <summary>
	/// useScaledTime only affects UpdateWithAnchors, while GotoCamera is a DirectUpdate strategy
	/// that reads its own realtime flag; newDestination makes it capture its start pose on its next
	/// UpdateCamera.
	/// </summary>
	public void GotoCamera(Camera destination, float time, bool realtime=false)
	{
		useScaledTime = realtime;
		var gotoCamera = GetComponent<GotoCamera>();
		gotoCamera.destination = destination;
		gotoCamera.time = time;
		gotoCamera.newDestination = true;
		gotoCamera.realtime = realtime;
		currentStrategy = gotoCamera;
	}

	public bool GetUseScaledTime()
	{
		return useScaledTime;
	}

	public void SetUseScaledTime(bool useScaledTime)
	{
		this.useScaledTime = useScaledTime;
	}

	public void FollowArea(Area area)
	{
		useScaledTime = true;
		GetComponent<FollowArea>().area = area;
		currentStrategy = GetComponent<FollowArea>();
	}

	/// <summary>
	/// Returns the last area given to FollowArea, even while another strategy is active.
	/// </summary>
	public Area GetLastFollowedArea()
	{
		return GetComponent<FollowArea>().area;
	}

    /// <summary>
    /// Multiplies both speeds by 5, and ExitBonusCamera divides by 5, so enter and exit must come
    /// in pairs: two enters without an exit leave the speeds at 25 times.
    /// </summary>
    private void EnterBonusCamera()
    {
        //Going to bonus selection
        currentStrategy = GetComponent<BonusCamera>();
        //Avatars have a speed up when going to bonus selection.
        movementSpeed *= 5f;
        zoomSpeed *= 5f;
    }

	private void ExitBonusCamera(BonusSwitch.ExitState state, float precision)
    {
        //Back to game 
		currentStrategy = GetComponent<FollowAvatars>();
        //Avatars have a slow down when coming back to the game.
        movementSpeed /= 5f;
        zoomSpeed /= 5f;
    }

	/// <summary>
	/// The setter makes the current strategy the new previous one, so two calls toggle between the
	/// same pair. Right after Start, previousStrategy is still null and the setter's Activate call
	/// throws.
	/// </summary>
	public void PreviousStrategy()
	{
		currentStrategy = previousStrategy;
	}

	/// <summary>
	/// realtime selects UnscaledTime so the shake plays during slowed time; the update mode stays
	/// set for later animations on this animator.
	/// </summary>
	public void ShakeCamera(bool realtime)
	{
		animator.updateMode = realtime ? AnimatorUpdateMode.UnscaledTime : AnimatorUpdateMode.Normal;
		animator.Play(shakeHash);
	}

	/// <summary>
	/// Weight of the "Shaking" layer found in Start; 0 mutes every shake on it.
	/// </summary>
	public void SetShakingWeight(float weight)
	{
		animator.SetLayerWeight(shakingLayer, weight);
	}

	public void ExplotionShakeCamera(bool realtime)
	{
		animator.updateMode = realtime ? AnimatorUpdateMode.UnscaledTime : AnimatorUpdateMode.Normal;
		animator.Play(explotionShakeHash);
	}
	
	public void LightShake(bool realtime)
	{
		animator.updateMode = realtime ? AnimatorUpdateMode.UnscaledTime : AnimatorUpdateMode.Normal;
		animator.Play(lightShakeHash);
	}

	/// <summary>
	/// Each call starts an independent coroutine; overlapping calls all write movementSpeed.
	/// </summary>
	public void SlowDownSpeed(float speed, float duration) {
		StartCoroutine(SlowDown(speed, duration));
	}

	/// <summary>
	/// This routine slows down movement speed to speed (normaly a smaller value) for duration seconds.
	/// After duration expired we restore the original movement speed smothly.
	/// </summary>
	private System.Collections.IEnumerator SlowDown(float speed, float duration) {
		// WaitForSeconds counts scaled time, so a reduced timeScale lengthens the slow-down.
		movementSpeed = speed;

		yield return new UnityEngine.WaitForSeconds(duration);

		// When the time is over we coutinue with the next coroutine. Wait for a  bit before lerping back to normal.
		StartCoroutine(SpeedBackToNormal(1));
	}

	/// <summary>
	/// This routine moves the movement speed back to normal to create a more smooth effect.
	/// </summary>
	private System.Collections.IEnumerator SpeedBackToNormal(float delay) {
		// Here we do the speed up smothly
		float elapsedTime = 0;
		// Each frame lerps the already-moved speed toward originalSpeed with a rising factor, so
		// the approach compounds. The loop ends once scaled elapsed time reaches delay.
		while (elapsedTime < delay) {
			movementSpeed = Mathf.Lerp(movementSpeed, originalSpeed, (elapsedTime / delay));
			elapsedTime += Time.deltaTime;
			
			yield return new UnityEngine.WaitForEndOfFrame();
		}
	}

	public Camera GetMainCamera()
	{
		return mainCamera;
	}
}
