/*
 * Lines a row of spikes across the width of the floor in its parent. It snaps itself to a 4-unit
 * grid or to the floor's first or last row. PoolStart builds the spikes and leaves them down.
 * ActivateSpikes and DeactivateSpikes raise or lower every child animator and toggle every child
 * collider, but only after EnableSpikes. While the spikes are up, Update counts time forward, or
 * backward while rewinding, and lowers them when it drops below zero unless stayUpOnRewind is set.
 */
using UnityEngine;

public class Spikes : MonoBehaviour, IPoolable {
	
	private const string SPIKES_UP_SFX_EVENT = "env_spikes_up";
	private const string SPIKES_DOWN_SFX_EVENT = "env_spikes_down";

	public enum Anchor {
		Free,
		Begin,
		End
	};

	public Anchor anchor = Anchor.Free;

	[SerializeField]
	private bool stayUpOnRewind;

	private void OnDrawGizmos()
	{

		SetupPosition();

		Gizmos.color = Color.blue;
		//Position
		Gizmos.DrawCube(transform.position + Vector3.up*2,new Vector3(3,3,3));

		//Area

		if(spikesRect != default(Rect)){
			Gizmos.color = Color.cyan;

			Gizmos.DrawLine(new Vector3(spikesRect.xMin,0.5f,spikesRect.yMax),new Vector3(spikesRect.xMax,0.5f,spikesRect.yMin));
			Gizmos.DrawLine(new Vector3(spikesRect.xMin,0.5f,spikesRect.yMin),new Vector3(spikesRect.xMax,0.5f,spikesRect.yMax));
		}

		Gizmos.color = (spikesOn?Color.red:Color.green) - Color.black * 0.3f;
		Floor f = transform.parent.GetComponentInChildren<Floor>();
		if(f == null)
			return;
		int width = f.width;
		for ( int x = 0; x < width; x++ )
		{
			// width / 2 is integer division, so a width of 5 gives positions -2 to 2 and a width
			// of 4 gives -2 to 1, in tiles.
			float posX = x- width / 2;

			Vector3 localPos = new Vector3(f.tileSize.x * posX + f.transform.position.x, 2.0f, transform.position.z); ;

			Gizmos.DrawSphere(localPos, 2);
		}
	}
	

	public void PoolStart(bool firstTime) {
		// Without a Floor among the parent's children, the component removes itself and builds
		// nothing.
		if( transform.parent.GetComponentInChildren<Floor>() == null ){
			Destroy(this);
			return;
		}

		SetupPosition();
		SetupSpikes();
		EnableSpikes();
		// EnableSpikes must come first because DeactivateSpikes acts only while spikesEnabled is
		// set. This order leaves the spikes down, colliders off and Update paused.
		DeactivateSpikes();
	}

    public void PoolAwake(bool firstTime) {
        
    }

    public void PoolOnDestroy(bool realDestroy) {
        
    }
    
	private void SetupPosition()
	{
		Floor f = transform.parent.GetComponentInChildren<Floor>();
		if(f == null)
			return;
		switch(anchor){
		case Anchor.Free:
			// Free snaps x and z to multiples of 4, so an x of 9.5 becomes 8, and puts y at 0.
			transform.position = new Vector3(Mathf.Round(transform.position.x/4.0f)*4.0f,0,Mathf.Round(transform.position.z/4.0f)*4.0f);
			break;
		case Anchor.End:
			// End takes the z of the floor's last row (height - 1), while Begin below takes row 0.
			// In both cases x is still snapped to 4.
			Vector3 beginPos = f.GetTilePosition(f.width,f.height-1)+f.transform.position;
			transform.position = new Vector3(Mathf.Round(transform.position.x/4.0f)*4.0f,0,beginPos.z);
			break;
		case Anchor.Begin:
			Vector3 endPos = f.GetTilePosition(f.width,0)+f.transform.position;

			transform.position = new Vector3(Mathf.Round(transform.position.x/4.0f)*4.0f,0,endPos.z);
			break;
		}

	}

	public GameObject spikePrefab;


	private void SetupSpikes() {
		Floor floor = transform.parent.GetComponentInChildren<Floor>();
		if(floor == null)
			return;

		int width = floor.width;
		for ( int x = 0; x < width; x++ )
		{

			float posX = x- width / 2;

			Vector3 localPos = new Vector3(floor.tileSize.x * posX + floor.transform.position.x, 0.0f, transform.position.z); ;
			GameObject spike = Pool.Instantiate(spikePrefab, localPos, Quaternion.identity);
            
			spike.transform.SetParent( transform );
		}
		// The rect spans the floor width centred on x = 0 and is one tile deep. It starts half a
		// tile before row 0's z, offset by this object's z.
		spikesRect = new Rect(new Vector2(-width/2.0f * floor.tileSize.x, floor.GetTilePosition(0,0).z - floor.tileSize.y/2+transform.position.z), new Vector2(width * floor.tileSize.x, floor.tileSize.y));

	}

	private static int upHash = Animator.StringToHash("Up");
	private static int downHash = Animator.StringToHash("Down");

	// Rewinding past the moment the spikes went up brings them back down
	private void Update()
	{
		if(!stayUpOnRewind){
			spikesTime += Time.deltaTime * (Rewinder.isRewinding?-1f:1f);
			if(spikesTime < 0f)
				DeactivateSpikes(false);
		}
	}

	private float spikesTime = 0;

	public void ActivateSpikes(bool realtime = false){

		if(!spikesEnabled) {
			return;
		}

		spikesOn = true;
		enabled = true;

		WwiseEventManager.SendSFXEvent(SPIKES_UP_SFX_EVENT, gameObject, true);

		var animators = GetComponentsInChildren<Animator>();
		foreach( Animator animator in animators )
		{
			// realtime makes the animators run on unscaled time, so the spikes move even when the
			// game's time scale is changed.
			animator.updateMode = realtime ? AnimatorUpdateMode.UnscaledTime : AnimatorUpdateMode.Normal;
            animator.ResetTrigger(downHash);
            animator.SetTrigger(upHash);
		}

		Collider[] colliders = GetComponentsInChildren<Collider>();
		foreach( Collider coll in colliders )
			coll.enabled = true;
    }

	public void DeactivateSpikes(bool realtime = false){

		if(!spikesEnabled) {
			return;
		}

		spikesOn = false;
		enabled = false;
		spikesTime = 0f;

		WwiseEventManager.SendSFXEvent(SPIKES_DOWN_SFX_EVENT, gameObject, true);

        var animators = GetComponentsInChildren<Animator>();
		foreach( Animator animator in animators )
		{
			animator.updateMode = realtime ? AnimatorUpdateMode.UnscaledTime : AnimatorUpdateMode.Normal;
            animator.ResetTrigger(upHash);
            animator.SetTrigger(downHash);
        }

        Collider[] colliders = GetComponentsInChildren<Collider>();
        foreach( Collider coll in colliders )
			coll.enabled = false;
    }


	private bool spikesEnabled = false;
	private bool spikesOn = false;
	private Rect spikesRect;

	public void EnableSpikes() {
		spikesEnabled = true;
	}

	public void DisableSpikes() {
		spikesEnabled = false;
	}
	

	public bool IsSpikesEnabled(){
		return spikesEnabled;
	}

	public bool IsSpikesOn(){
		return spikesOn;
	}

	public Rect GetSpikesArea() {
		return spikesRect;
	}
}
