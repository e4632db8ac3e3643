// Stand-in for UnityEngine.SocialPlatforms.Impl.LocalUser: the player on this device, signed in by the active platform.
using System;

namespace UnityEngine.SocialPlatforms.Impl
{
    public class LocalUser : ILocalUser
    {
        public string userName { get; private set; }
        public string id { get; private set; } = string.Empty;
        public bool isFriend { get { return false; } }
        public Texture2D image { get { return null; } }
        public IUserProfile[] friends { get { return new IUserProfile[0]; } }
        public bool authenticated { get; private set; }
        public bool underage { get { return false; } }

        internal void SetSignedIn(string userID, string name)
        {
            id = userID;
            userName = name;
            authenticated = true;
        }

        public void Authenticate(Action<bool> callback) { Social.Active.Authenticate(this, callback); }
        public void Authenticate(Action<bool, string> callback) { Social.Active.Authenticate(this, ok => callback(ok, ok ? null : "No game service on this device")); }
        public void LoadFriends(Action<bool> callback) { Social.Active.LoadFriends(this, callback); }
    }
}
