// Stand-in for UnityEngine.RuntimeAnimatorController (Unity engine): a blank controller asset.
namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
        public RuntimeAnimatorController()
        {
        }
    }
}
