using System;
using UnityEngine;

/// <summary>
/// One RectTransform value that AspectRatioConverter adapts to the screen's aspect ratio: the
/// value laid out for 9:16 (read in Awake) and the value wanted at 3:4.
/// </summary>
[Serializable]
public class ConvertRectTransformInfo
{
    public RectTransform targetRectTransform;

    /// <summary>
    /// The value at a 3:4 screen.
    /// </summary>
    public float minValue;

    /// <summary>
    /// The laid-out value at a 9:16 screen, recorded by AspectRatioConverter.Awake.
    /// </summary>
    [HideInInspector]
    public float originalValue;
}
