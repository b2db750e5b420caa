// Stand-in for Unity's social platforms (UnityEngine.SocialPlatforms): the game only imports the namespace, so it holds one small enum.
namespace UnityEngine.SocialPlatforms
{
    public enum UserState { Online, OnlineAndAway, OnlineAndBusy, Offline, Playing }
}
