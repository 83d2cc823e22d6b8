using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Colours for Ball, Block and Obstacle; Sprites and Gradients must hold an entry for each type
/// asked of them (Background sprite, Background and Tower gradients).
/// </summary>
[Serializable]
public class Skin
{
    public Color BallColor;
    public Color BlockColor;
    public Color ObstacleColor;

    public List<SkinSprite> Sprites = new List<SkinSprite>();
    public List<SkinGradient> Gradients = new List<SkinGradient>();

    public Color GetColor(SkinColorType type)
    {
        switch (type)
        {
            case SkinColorType.Ball:
                return BallColor;
            case SkinColorType.Block:
                return BlockColor;
            default:
                return ObstacleColor;
        }
    }

    public void SetColor(SkinColorType type, Color color)
    {
        switch (type)
        {
            case SkinColorType.Ball:
                BallColor = color;
                break;
            case SkinColorType.Block:
                BlockColor = color;
                break;
            default:
                ObstacleColor = color;
                break;
        }
    }

    public Sprite GetSprite(SkinColorType type)
    {
        return Sprites.Find(el => el.SkinColorType == type).Sprite;
    }

    public Gradient GetGradient(SkinColorType type)
    {
        return Gradients.Find(el => el.SkinColorType == type).Gradient;
    }
}
