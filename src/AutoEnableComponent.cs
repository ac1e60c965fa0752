using UnityEngine;

/// Class that can enable or disable any component after a defined amount of seconds
public class AutoEnableComponent : MonoBehaviour, IPoolable
{
    // the component to modify
    [SerializeField]
    Component component;

    // if the component will be enabled or disabled
    [SerializeField]
    bool enable;

    // the seconds before changing the component status
    [SerializeField]
	float delay;

    // used to set the component back to its original status
    bool enableByDefault;

	float remainingTime;

    /// <summary>
    /// Reflection on "enabled" means the component must expose a public bool property with that
    /// name, as Behaviour, Renderer and Collider do.
    /// </summary>
    private void Awake()
    {
        // get the component status on awake
        enableByDefault = (bool)component.GetType().GetProperty("enabled").GetValue(component, null);
    }

    public void PoolAwake(bool firstTime)
    {
    }

    /// <summary>
    /// Re-enables this script so the countdown restarts on every reuse.
    /// </summary>
    public void PoolStart(bool firstTime)
    {
        // every time this script starts it will wait for the remaining amount of seconds
        enabled = true;
        remainingTime = delay;
    }

    public void PoolOnDestroy(bool realDestroy)
    {
        // when destroyed set the value back to its original status
        component.GetType().GetProperty("enabled").SetValue(component, enableByDefault, null);
    }
    
    void Update()
    {
        // Scaled time, so the countdown pauses with the time scale. A delay of 0 applies on the
        // first Update.
        remainingTime -= Time.deltaTime;

		if(remainingTime <= 0)
		{
            component.GetType().GetProperty("enabled").SetValue(component, enable, null);
            // Switches itself off once applied, so the change happens a single time per spawn.
            enabled = false;
		}
    }
}
