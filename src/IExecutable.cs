/// <summary>
/// An action that can be run.
/// </summary>
public interface IExecutable
{
}
