/*
 * Pairs a gradient with its kind; Skin.GetGradient takes the first match.
 */
using System;
using UnityEngine;

[Serializable]
public class SkinGradient
{
    public SkinColorType SkinColorType;
    public Gradient Gradient;
}
