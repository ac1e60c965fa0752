/// <summary>
/// Base for situation detectors: SituationManager calls Awake, Update and Destroy, which forward to
/// the abstract hooks, while each subclass sets situation in its constructor and reports it through
/// situationManager.
/// </summary>
public abstract class SituationDetector
{
    protected SituationManager.Situations situation;
    protected SituationManager situationManager;

    public SituationDetector(SituationManager situationManager)
    {
        this.situationManager = situationManager;
    }

    // Lifecycle methods
    public void Awake()
    {
        OnAwake();
    }
    public void Update()
    {
        OnUpdate();
    }
    public void Destroy()
    {
        OnDestroy();
    }

    public SituationManager.Situations GetSituation()
    {
        return situation;
    }

    // Logic methods
    public abstract void OnAwake();
    public abstract void OnUpdate();
    public abstract void OnDestroy();
}
