/*
 * Pairs a sprite with its kind; Skin.GetSprite takes the first match.
 */
using System;
using UnityEngine;

[Serializable]
public class SkinSprite
{
    public SkinColorType SkinColorType;
    public Sprite Sprite;
}
