/// <summary>
/// Carries one level's required progress, made fresh by LevelManager on each read.
/// </summary>
public class LevelProgressRequirement
{
    public float RequiredProgress;
}
