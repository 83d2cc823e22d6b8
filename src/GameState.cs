/// <summary>
/// The game's phases, held in GameManager.State, starting at BeforeStart.
/// </summary>
public enum GameState
{
    BeforeStart,
    Game,
    Pause,
    End
}
