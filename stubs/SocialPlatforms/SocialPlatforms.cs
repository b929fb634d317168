// Stand-in for UnityEngine.SocialPlatforms (Unity's social API): the game only names the namespace; nothing is signed in or reported.
namespace UnityEngine.SocialPlatforms
{
    public enum UserScope
    {
        Global,
        FriendsOnly,
    }
}
