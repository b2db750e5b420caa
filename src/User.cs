/*
 * Keeps one User per Facebook id in the static users dictionary: the CreateUser overloads return
 * the stored record when the id is already known. Pictures, first names and scores are fetched
 * lazily through FacebookController. A getter returns what is cached now (null, a fallback or 0)
 * and hands the fetched value to its callback later.
 */
using System;
using System.Collections.Generic;
using Facebook.Unity;
using SimpleJSON;
using UnityEngine;

public class User {
    private string name;
    private long user_id;
    public Texture2D profile_pic;
    private JSONNode json;
    private int level;
    private bool you;
    private bool scoreSet;
    /// <summary>
    /// Shared by every User; it is set by DownloadingFriends and never cleared in this class.
    /// </summary>
    private static bool friendsDownloaded;
    Dictionary<string, string> playFabData;
    public bool receivedPlayFabData;

    private User(string name, long user_id, bool you) {
        this.name = name;
        this.user_id = user_id;
        this.you = you;
    }
    public long getUserID() {
        return user_id;
    }

    public static bool HasFriendsDownloaded() {
        return User.friendsDownloaded;
    }

    public static void DownloadingFriends() {
        User.friendsDownloaded = true;
    }

    public static IEnumerable<User> GetUsers() {
        return users.Values;
    }

    /// <summary>
    /// An id that is already known returns the stored user unchanged, ignoring the new name and you
    /// flag.
    /// </summary>
    public static User CreateUser(string name, long user_id, bool you = false) {
        if(users.ContainsKey(user_id)) {
            return users[user_id];
        }
        var user = new User(name, user_id, you);
        users.Add(user_id, user);
        return user;
    }

    public static User CreateUser(JSONNode json, bool you = false) {
        // A missing id is only logged, and the method still goes on to read the id.
        if (json["id"] == null) {
            Debug.LogError("There must be an id key on the json to create user");
        }
        // The id is read as a long, so ids longer than a double holds exactly keep every digit.
        var user_id = json["id"].AsLong;
        // For a known id only the json is replaced; the name and you flag stay as first created.
        if (users.ContainsKey(user_id)) {
            var user = users[user_id];
            user.json = json;
            return user;
        }
        var res = new User((string)json["name"], user_id, you);
        users.Add(user_id, res);
        res.json = json;
        return res;
    }

    public static void CachePicture(Texture2D picture, long user_id) {
        if(users.ContainsKey(user_id)) {
            users[user_id].profile_pic = picture;
        }
    }

    public static Texture2D GetPicture(long user_id) {
        if (users.ContainsKey(user_id)) {
            return users[user_id].profile_pic;
        }
        return null;
    }

    public string GetName() {
        return name;
    }

    public long GetUserID() {
        return user_id;
    }

    public Texture2D GetPicture() {
        return profile_pic;
    }

    public Texture2D GetPictureTex() {
        return profile_pic;
    }

    void SetPicture(Texture2D picture) {
        profile_pic = picture;
        Debug.Log("Setting picture");
    }

    /// <summary>
    /// With a cached picture, the callback runs at once and the texture is returned. Otherwise a
    /// fetch starts and null is returned. The fetched texture is then cached, pushed to fi and
    /// passed to the callback, so fi must not be null on that path.
    /// </summary>
    public Texture2D GetProfilePicture(MonoBehaviour on, FriendItem fi, PictureCallback pc = null, int width = 200, int height = 200) {
        if (profile_pic != null) {
            if (pc != null)
                pc(profile_pic);
            return profile_pic;
        }
        Debug.Log("Getting profile picture");
        FacebookController.GetPicture(on, (Texture2D pic) =>
        {
            SetPicture(pic);
			fi.setProfileTexture(pic);
            if (pc != null)
                pc(profile_pic);
        }, null , user_id.ToString(), width, height);
        return null;
    }

    /// <summary>
    /// Without a stored first_name, a lookup is started and the first word of the name is returned
    /// at once ("Ana Lopez" gives "Ana"). The callback later gets the fetched first name.
    /// </summary>
    public string GetFirstName(StringCallback scb = null) {
        if(you) {
            if(scb!= null)
            scb("you");
            return "you";
        }
        else if (json == null || json["first_name"] == null) {
            FacebookController.GetUser(GetUserID().ToString(), (SimpleJSON.JSONNode res) =>
            {
                json = res;
                if (scb != null)
                    scb((string)json["first_name"]);
            });
            return GetName().Split(' ')[0];
        }
        else {
            if (scb != null)
                scb((string)json["first_name"]);
            return (string)json["first_name"];
        }
    }

    public override string ToString() {
        return "{\"User\": {\"name\": " + name + ", \"user_id\": " + user_id + "}}";
    }

    /// <summary>
    /// For the player, the level is the current game level, or 1 when there is no GameController,
    /// and setScore is called only the first time. For others, a level not above zero (or force)
    /// starts a fetch and returns 0. The callback then gets the "score" of the first data entry, or
    /// 0 when it has none.
    /// </summary>
    public int GetLevel(System.Action<int> setScore, bool force = false, IntCallback cb = null) {
        if(you) {
            if(GameController.getGameController() != null) {
                level = GameController.getGameController().gameData.getCurrentLevel();
            }
            else {
                level = 1;
            }
            if(cb != null) cb(level);
            if(!scoreSet) {
                setScore(level);
                scoreSet = true;
            }
            return level;
        }
        else if (level <= 0 || force)
        {

            FacebookController.GetScore(GetUserID().ToString(), (s) => {
                var json = JSON.Parse(s)["data"][0];
                if (json["score"] == null)
                    level = 0;
                else
                    level = json["score"].AsInt;
				if(cb != null) cb(level);
            });
            return 0;
        }
        if (cb != null) cb(level);
        return level;
    }
    public bool IsYou() {
        return you;
    }

    public void createTestUser(long val,Texture2D tex) {
        this.user_id = val;
        this.profile_pic = tex;
    }
    

    /// <summary>
    /// Shared by all instances and keyed by Facebook id; this class never removes entries.
    /// </summary>
    public static Dictionary<long, User> users = new Dictionary<long, User>();
}
