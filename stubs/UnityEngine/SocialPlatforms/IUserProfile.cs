// Stand-in for UnityEngine.SocialPlatforms.IUserProfile.
namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
        string userName { get; }
        string id { get; }
        bool isFriend { get; }
        Texture2D image { get; }
    }
}
