/// <summary>
/// Observer of the player's scope, told by PlayerBehaviour when the scope turns on or off.
/// </summary>
public interface IScopeNotifier
{
    void ScopeActive();
    void ScopeDisactivate();
}
