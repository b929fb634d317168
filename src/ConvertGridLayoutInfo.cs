using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A grid's cell size that AspectRatioConverter adapts to the screen's aspect ratio: the cell
/// height laid out for 9:16 (read in Awake) and the height wanted at 3:4.
/// </summary>
[Serializable]
public class ConvertGridLayoutInfo
{
    public GridLayoutGroup targetGridLayoutGroup;

    /// <summary>
    /// The cell size at a 3:4 screen.
    /// </summary>
    public float minValue;

    /// <summary>
    /// The laid-out cell height at a 9:16 screen, recorded by AspectRatioConverter.Awake.
    /// </summary>
    [HideInInspector]
    public float originalValue;
}
