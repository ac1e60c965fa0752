/*
 * Base for the avatar's layered states, each run forward or, during rewind, backward. Start calls
 * Begin going forward and End going backward, and Stop calls the other one, so a backward run
 * replays a state from its end to its beginning. BaseUpdate runs Update, then asks the avatar to
 * switch this state's layer to GetNextState once the done test for the current direction passes.
 */
using UnityEngine;

public abstract class AvatarBaseState {

	protected Avatar avatar;
	protected AvatarRecorder recorder;
	protected bool forward;

	public AvatarBaseState(Avatar parentAvatar)
	{
		avatar = parentAvatar;
		recorder = avatar.GetComponent<AvatarRecorder>();

		EventDispatcher.onStartRewind += BaseRewind;
	}

	public abstract void Update();

	public abstract void Begin();
	public abstract void End();
	public abstract void Rewind();

	public abstract bool ForwardDone();
	public abstract bool BackwardDone();

	public abstract AvatarBaseState GetNextState();
	public abstract Avatar.StateLayer GetStateLayer();

	private Animator _animator = null;
	protected Animator animator
	{
		get
		{
			// Equals(null) also catches a destroyed Animator, which is then looked up again.
			if (_animator == null || _animator.Equals(null))
			{
				_animator = avatar.GetComponentInChildren<Animator>();
			}
			return _animator;
		}
	}

	public virtual void OnDestroy()
	{
		EventDispatcher.onStartRewind -= BaseRewind;
	}

	public virtual void Start(bool forward)
	{
		this.forward = forward;
		if(forward)
		{
			Begin();
		}
		else
		{
			End();
		}
	}

	public void BaseUpdate()
	{
		Update();

		if(forward ? ForwardDone() : BackwardDone())
		{
			avatar.SwitchState(GetStateLayer(), GetNextState(), forward);
		}
	}

	public virtual void Stop()
	{
		if(forward)
		{
			End();
		}
		else
		{
			Begin();
		}
	}

	public void BaseRewind()
	{
		forward = false;
		Rewind();
	}
}
