// Stand-in for UnityEngine.UI.MaskableGraphic (Unity UI): a graphic a mask may clip; no rendering.
namespace UnityEngine.UI
{
    public abstract class MaskableGraphic : Graphic
    {
    }
}
