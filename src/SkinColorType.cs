/// <summary>
/// Skin.GetColor and SetColor treat Background and Tower like Obstacle.
/// </summary>
public enum SkinColorType
{
    Ball,
    Block,
    Obstacle,
    Background,
    Tower
}
