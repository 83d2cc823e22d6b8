using Xunit;

// The engine's world is one, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the game as the start does: the scene built and its first frame run.
/// </summary>
public abstract class GameTest
{
    protected GameTest()
    {
        Program.Start();
    }

    /// <summary>
    /// A shorter tower, built only that far below the ball, keeps long plays fast.
    /// </summary>
    protected static void Rebuild(float platforms, float spawnDistance)
    {
        LevelManager.Instance.MinRequiredProgress = platforms;
        StackFallManager.Instance.GenerationManager.SpawnDistance = spawnDistance;
        GameManager.Instance.RestartGame(0);
    }
}
