// Stand-in for UnityEngine.UI.VerticalLayoutGroup (Unity UI): a column layout's settings.
namespace UnityEngine.UI
{
    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }
}
