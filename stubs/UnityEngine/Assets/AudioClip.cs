// Stand-in for UnityEngine.AudioClip (Unity engine): a blank clip asset, no samples.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public AudioClip()
        {
        }
    }
}
