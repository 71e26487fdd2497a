/// <summary>
/// A state of the multiplayer platform, as CyteraMgr.CurrentState reports it.
/// </summary>
public interface IState
{
}
