/*
 * Checks how the tower is built, coloured, turned and trimmed. This covers obstacle counts by
 * level, how many platforms are built, the finish below them, growth ahead of the falling ball and
 * the release of cylinders left far above. Obstacles counts a platform's direct child parts that
 * the platform marks as obstacles; SmashTests reuses it.
 */
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

public class TowerTests : GameTest
{
    public static int Obstacles(SegmentBehaviour segment)
    {
        int count = 0;
        foreach (Transform part in segment.transform)
        {
            count += segment.IsObstacle(part.gameObject) ? 1 : 0;
        }
        return count;
    }

    [Fact]
    public void TowerTurnsWhilePlayingAndStandsStillWhilePaused()
    {
        SegmentBehaviour top = StackFallManager.Instance.Segments[0];
        // The first plain part and the first obstacle part of the top platform, whose alphas are
        // 0.2 and 1.
        Transform part = top.transform.Cast<Transform>().First(child => !top.IsObstacle(child.gameObject));
        Transform obstacle = top.transform.Cast<Transform>().First(child => top.IsObstacle(child.gameObject));
        Vector3 start = part.position;
        Program.Play(1, () => false, () => false);
        Assert.NotEqual(start, part.position);
        Assert.Equal(0.2f, part.GetComponent<Renderer>().sharedMaterial.color.a);
        Assert.Equal(1, obstacle.GetComponent<Renderer>().sharedMaterial.color.a);
        DecalBehaviour decal = Object.FindObjectOfType<DecalBehaviour>();
        // The decal sits on the top platform.
        Assert.Equal(top, decal.GetComponentInParent<SegmentBehaviour>());

        // While paused, the tower must not turn at all.
        GameManager.Instance.PauseGame();
        Vector3 paused = part.position;
        Program.Play(0.5f, () => false, () => false);
        Assert.Equal(paused, part.position);
    }

    [Theory]
    [InlineData(1, 2, 4)]
    [InlineData(1, 3, 1)]
    [InlineData(2, 2, 1)]
    public void PlatformsFollowTheSettingsThatTheLevelAllows(int hardStartLevel, int level, int obstacles)
    {
        SegmentsManager.Instance.Segments[1].StartLevel = hardStartLevel;
        LevelManager.Instance.Level = level;
        GameManager.Instance.RestartGame(0);

        Assert.All(StackFallManager.Instance.Segments, segment => Assert.Equal(obstacles, Obstacles(segment)));
    }

    [Theory]
    [InlineData(true, 90)]
    [InlineData(false, 29)]
    public void TowerIsBuiltDownToSpawnDistanceWithTheFinishBelowTheLastPlatform(bool wholeTower, int platforms)
    {
        SegmentsManager.Instance.SetWholeTowerAtOnce(wholeTower);
        GameManager.Instance.RestartGame(0);

        // Built whole, the tower has 90 platforms and a finish below the lowest of them. Otherwise
        // 29 are built down to the spawn distance, and no finish exists yet.
        Assert.Equal(platforms, StackFallManager.Instance.Segments.Count);
        Assert.Equal(platforms, SegmentsManager.Instance.NumberOfGeneratedSegments);
        GameObject finish = GameObject.FindGameObjectWithTag("finish");
        Assert.Equal(wholeTower, finish != null);
        if (wholeTower)
        {
            Assert.True(finish.transform.position.y < StackFallManager.Instance.Segments.Min(segment => segment.transform.position.y));
        }
    }

    [Fact]
    public void TowerGrowsAheadOfTheBallAndLetsGoOfWhatIsFarAbove()
    {
        Rebuild(90, 5);
        Transform ball = Object.FindObjectOfType<JumpingBehaviour>().transform;
        System.WeakReference topCylinder = TopCylinder();
        // Falls safely until the ball is below -56.
        Program.Play(10, () => ball.position.y < -56, SmashTests.SmashSafely);

        float lowest = StackFallManager.Instance.Segments.Min(segment => segment.transform.position.y);
        // The lowest platform stays 4 to 5 units below the ball, the spawn distance set above.
        Assert.InRange(lowest, ball.position.y - 5, ball.position.y - 4);
        Transform deletionPoint = GameObject.FindGameObjectWithTag("DeletionPoint").transform;
        Assert.Equal(ball.position.y, deletionPoint.position.y);
        float[] cylinders = Object.FindObjectsOfType<CentreCylinderBehaviour>().Select(cylinder => cylinder.transform.position.y - deletionPoint.position.y).ToArray();
        // The highest cylinder left is 45 to 50 above the deletion point, which follows the ball.
        Assert.InRange(cylinders.Max(), 45, 50);

        // A removed cylinder is not held by the game once a new game clears the tower.
        GameManager.Instance.RestartGame(0);
        // The collection and finalizer wait let the weak reference die once nothing in the game
        // holds the cylinder.
        System.GC.Collect();
        System.GC.WaitForPendingFinalizers();
        Assert.False(topCylinder.IsAlive);
    }

    /// <summary>
    /// No inlining keeps the strong reference inside this method's own frame, so the caller holds
    /// only the weak reference.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static System.WeakReference TopCylinder()
    {
        return new System.WeakReference(Object.FindObjectOfType<CentreCylinderBehaviour>());
    }
}
