// Stand-in for UnityEngine.SocialPlatforms.Impl.LocalUser: the player, not signed in.
using System;

namespace UnityEngine.SocialPlatforms.Impl
{
    public class LocalUser : ILocalUser
    {
        public string userName { get { return null; } }
        public string id { get { return string.Empty; } }
        public bool isFriend { get { return false; } }
        public Texture2D image { get { return null; } }
        public IUserProfile[] friends { get { return new IUserProfile[0]; } }
        public bool authenticated { get { return false; } }
        public bool underage { get { return false; } }

        public void Authenticate(Action<bool> callback) { Social.Active.Authenticate(this, callback); }
        public void Authenticate(Action<bool, string> callback) { Social.Active.Authenticate(this, ok => callback(ok, ok ? null : "No game service on this device")); }
        public void LoadFriends(Action<bool> callback) { Social.Active.LoadFriends(this, callback); }
    }
}
