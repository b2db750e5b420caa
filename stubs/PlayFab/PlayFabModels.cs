// Stand-in for PlayFab's client SDK models (PlayFab.ClientModels): the requests and results of the calls the game makes.
using System;
using System.Collections.Generic;

namespace PlayFab.ClientModels
{
    public enum UserDataPermission { Private, Public }

    /// <summary>
    /// The real request also accepts InfoRequestParameters, which is absent here.
    /// </summary>
    public class LoginWithFacebookRequest
    {
        public string TitleId;
        public string AccessToken;
        public bool? CreateAccount;
    }
    public class LoginResult
    {
        public string PlayFabId;
        public string SessionTicket;
        public bool NewlyCreated;
    }

    public class GetFriendsListRequest
    {
        public bool? IncludeFacebookFriends;
    }
    public class GetFriendsListResult
    {
        public List<FriendInfo> Friends;
    }
    public class FriendInfo
    {
        public string FriendPlayFabId;
        public string TitleDisplayName;
        public UserFacebookInfo FacebookInfo;
    }
    public class UserFacebookInfo
    {
        public string FacebookId;
        public string FullName;
    }

    /// <summary>
    /// The real request also has IfChangedFromDataVersion; this stub lacks it.
    /// </summary>
    public class GetUserDataRequest
    {
        public string PlayFabId;
        public List<string> Keys;
    }
    public class GetUserDataResult
    {
        public Dictionary<string, UserDataRecord> Data;
        public uint DataVersion;
    }
    public class UserDataRecord
    {
        public string Value;
        public DateTime LastUpdated;
        public UserDataPermission? Permission;
    }

    public class UpdateUserDataRequest
    {
        public Dictionary<string, string> Data;
        public List<string> KeysToRemove;
        public UserDataPermission? Permission;
    }
    public class UpdateUserDataResult
    {
        public uint DataVersion;
    }
}
