/*
 * Adjusts UI layout values by screen aspect ratio. Awake copies each target's current value into
 * its originalValue, and Start calls Apply once, which passes the width-over-height ratio to
 * Utils.MapInterval with the range 0.5625 to 0.75 (9/16 to 3/4) and the pair originalValue and
 * minValue, then writes the result back to one property per array. Because originals are read only
 * in Awake, another Apply call would start from the same recorded values, not from already
 * adjusted ones.
 */
using UnityEngine;
using UnityEngine.UI;

public class AspectRatioConverter : MonoBehaviour
{
    public ConvertRectTransformInfo[] scale;
    public ConvertRectTransformInfo[] scaleX;
    public ConvertRectTransformInfo[] scaleY;
    public ConvertRectTransformInfo[] posY;
    public ConvertRectTransformInfo[] height;
    public ConvertRectTransformInfo[] top;
    public ConvertRectTransformInfo[] bottom;
    public ConvertGridLayoutInfo[] gridCell;


    void Awake()
    {
        for (int i = 0; i < scale.Length; ++i)
        {
            // Only the y scale is recorded here; Apply writes the one result to both x and y.
            scale[i].originalValue = scale[i].targetRectTransform.localScale.y;
        }

        for (int i = 0; i < scaleX.Length; ++i)
        {
            scaleX[i].originalValue = scaleX[i].targetRectTransform.localScale.x;
        }

        for (int i = 0; i < scaleY.Length; ++i)
        {
            scaleY[i].originalValue = scaleY[i].targetRectTransform.localScale.y;
        }

        for (int i = 0; i < posY.Length; ++i)
        {
            posY[i].originalValue = posY[i].targetRectTransform.anchoredPosition.y;
        }

        for (int i = 0; i < height.Length; ++i)
        {
            height[i].originalValue = height[i].targetRectTransform.sizeDelta.y;
        }

        for (int i = 0; i < top.Length; ++i)
        {
            top[i].originalValue = top[i].targetRectTransform.offsetMax.y;
        }

        for (int i = 0; i < bottom.Length; ++i)
        {
            bottom[i].originalValue = bottom[i].targetRectTransform.offsetMin.y;
        }

        for(int i = 0; i < gridCell.Length; ++i)
        {
            gridCell[i].originalValue = gridCell[i].targetGridLayoutGroup.cellSize.y;
        }
    }

    void Start()
    {
        Apply();
    }

    void Apply()
    {
        // Width over height, so a 1080 x 1920 portrait screen gives 0.5625, the low end of the
        // range, and 1536 x 2048 gives 0.75, the high end.
        float currentAspect = (float)Screen.width / (float)Screen.height;

        for (int i = 0; i < scale.Length; ++i)
        {
            // 마지막 파라미터는 기준 aspect ratio의 MIN 값
            float result = Utils.MapInterval(currentAspect, 0.5625f, 0.75f, scale[i].originalValue, scale[i].minValue);
            scale[i].targetRectTransform.localScale = new Vector3( result, result, 1 );
        }

        for (int i = 0; i < scaleX.Length; ++i)
        {
            // 마지막 파라미터는 기준 aspect ratio의 MIN 값
            float result = Utils.MapInterval(currentAspect, 0.5625f, 0.75f, scaleX[i].originalValue, scaleX[i].minValue);
            // Keeps the current y scale and sets z to 1.
            scaleX[i].targetRectTransform.localScale = new Vector3( result, scaleX[i].targetRectTransform.localScale.y, 1 );
        }

        for (int i = 0; i < scaleY.Length; ++i)
        {
            // 마지막 파라미터는 기준 aspect ratio의 MIN 값
            float result = Utils.MapInterval(currentAspect, 0.5625f, 0.75f, scaleY[i].originalValue, scaleY[i].minValue);
            // Keeps the current x scale and sets z to 1.
            scaleY[i].targetRectTransform.localScale = new Vector3( scaleY[i].targetRectTransform.localScale.x, result, 1 );
        }

        for (int i = 0; i < posY.Length; ++i)
        {
            // 마지막 파라미터는 기준 aspect ratio의 MIN 값
            float result = Utils.MapInterval(currentAspect, 0.5625f, 0.75f, posY[i].originalValue, posY[i].minValue);
            posY[i].targetRectTransform.anchoredPosition = new Vector2( posY[i].targetRectTransform.anchoredPosition.x, result );
        }

        for (int i = 0; i < height.Length; ++i)
        {
            // 마지막 파라미터는 기준 aspect ratio의 MIN 값
            float result = Utils.MapInterval(currentAspect, 0.5625f, 0.75f, height[i].originalValue, height[i].minValue);
            height[i].targetRectTransform.sizeDelta = new Vector2( height[i].targetRectTransform.sizeDelta.x , result );
        }

        for (int i = 0; i < top.Length; ++i)
        {
            // 마지막 파라미터는 기준 aspect ratio의 MIN 값
            float result = Utils.MapInterval(currentAspect, 0.5625f, 0.75f, top[i].originalValue, -top[i].minValue );
            top[i].targetRectTransform.offsetMax = new Vector2( top[i].targetRectTransform.offsetMax.x, result );
        }

        for (int i = 0; i < bottom.Length; ++i)
        {
            // 마지막 파라미터는 기준 aspect ratio의 MIN 값
            float result = Utils.MapInterval(currentAspect, 0.5625f, 0.75f, bottom[i].originalValue, bottom[i].minValue );
            bottom[i].targetRectTransform.offsetMin = new Vector2( bottom[i].targetRectTransform.offsetMin.x, result );
        }

        for(int i = 0; i < gridCell.Length; ++i)
        {
            // 마지막 파라미터는 기준 aspect ratio의 MIN 값
            float result = Utils.MapInterval(currentAspect, 0.5625f, 0.75f, gridCell[i].originalValue, gridCell[i].minValue );
            // One result sets both cell width and cell height, so grid cells stay square.
            gridCell[i].targetGridLayoutGroup.cellSize = new Vector2( result, result );
        }
    }
}
