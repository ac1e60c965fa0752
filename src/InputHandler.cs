using UnityEngine;

/// <summary>
/// Base class for input handlers that controls avatar interaction
/// </summary>
public abstract class InputHandler
{

    protected PlayerInput playerInput;
    protected Avatar avatar;

    /// <summary>
    /// Called from PlayerInput.Start; after that, Update is called every frame by PlayerInput.
    /// </summary>
    public virtual void Init(PlayerInput playerInput, Avatar avatar)
    {
        this.playerInput = playerInput;
        this.avatar = avatar;
    }

    public abstract void Destroy();
    public abstract void Update();
}
