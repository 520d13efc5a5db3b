/// <summary>
/// Observer of the game's state, told by GameManager when the game stops, resumes or ends.
/// </summary>
public interface IGameNotifier
{
    void GameStopped();
    void GameResumed();
    void GameEnded();
}
