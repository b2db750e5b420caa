/*
 * Wraps PlayFab client calls in static helpers: each builds a request, logs the outcome and passes
 * the result or error to the caller's delegate. LoginWithFacebook records the logged-in state
 * before handing back its result. SetAllData gathers completed zone values from HouseBuilder and
 * sends them through SetUserData.
 */
using System.Collections.Generic;
using PlayFab;
using PlayFab.Internal;
using PlayFab.ClientModels;
 
using UnityEngine;


public class PlayFabControl : MonoBehaviour {

    public delegate void LoginSuccess(LoginResult loginRes);
    public delegate void FailureResponse(PlayFabError failure);
    public delegate void UpdateSuccess(UpdateUserDataResult updateRes);
    public delegate void GetDataSuccess(GetUserDataResult dataRes);
    public delegate void GetFriendsListSucceess(GetFriendsListResult friendsRes);
    /// <summary>
    /// Set to true only by a successful LoginWithFacebook; nothing shown here sets it back to
    /// false.
    /// </summary>
    public static bool isLoggedIn = false; 

	public PlayFabControl()
	{
		
	}

    public static void PushNotificationRegistration(){
    }

    public static void SetUserData(Dictionary<string, string> data, UpdateSuccess success, FailureResponse failure)
    {
        // Public permission lets other players read these keys with GetUserData, not only the
        // owner.
        var request = new UpdateUserDataRequest { Data = data, Permission = UserDataPermission.Public};
        PlayFabClientAPI.UpdateUserData(request,
            result =>{
                Debug.Log("Successfully updated user data");
                // Neither delegate is null-checked here or in the other helpers, so callers must
                // pass both.
                success(result);
            },
            error => {
                Debug.Log("Error in user data");
                Debug.Log(error.ErrorDetails);
                failure(error);
            }
        );
    }

    public static void ReadUserData(string playFabId, GetDataSuccess success, FailureResponse failure)
    {
        var request = new GetUserDataRequest { PlayFabId = playFabId};
        PlayFabClientAPI.GetUserData(request,
            result =>
            {
                success(result);
            },
            error =>
            {
                failure(error);
            }
        );
    }



    public static void LoginWithFacebook(string fbToken, LoginSuccess success, FailureResponse failure)
    {
        LoginWithFacebookRequest request = new LoginWithFacebookRequest();
        request.TitleId = "YOUR_TITLE_ID";
        request.AccessToken = fbToken;
        // With CreateAccount set, a Facebook token with no linked account makes a new PlayFab
        // account instead of failing.
        request.CreateAccount = true;

        PlayFabClientAPI.LoginWithFacebook(request,
            result => {
                Debug.Log("Successfully Logged in with fb to playfab");
                
                // Both flags are set before the success callback runs, so the callback already
                // sees the logged-in state.
                FacebookController.isLoggedIn = true;
                isLoggedIn = true;
                success(result);
            },
            error => {

                Debug.Log("Error in facebook login");
                Debug.Log("Code = " + error.HttpCode);
                Debug.Log("Message = " + error.ErrorMessage);

                failure(error);
            }
        );
    }

    public static void getFriendList(string fbToken, GetFriendsListSucceess success, FailureResponse failure){
        GetFriendsListRequest request = new GetFriendsListRequest();

        // The result lists Facebook friends as well as PlayFab friends.
        request.IncludeFacebookFriends = true;

        PlayFabClientAPI.GetFriendsList(request,
            result => {
                Debug.Log("Successfully retrieved playfab friends list");
                success(result);
            },
            error => {

                Debug.Log("Error in get friends list");
                Debug.Log(error.ErrorDetails);

                failure(error);
            }
        );
    }

    public static void SetAllData() {
        Debug.Log("Setting data");
        Dictionary<string, int> zoneCompletions = HouseBuilder.getCompletedItems();
        Dictionary<string, string> dataToSend = new Dictionary<string, string>();
        foreach (KeyValuePair<string, int> entry in zoneCompletions) {
            // A zone is sent only if its current value has a completion flag, e.g. ("kitchen", 3)
            // is sent as "3" only when "kitchen_3_complete" exists.
            if (PlayerPrefs.HasKey(entry.Key + "_" + entry.Value + "_complete")) {
                dataToSend.Add(entry.Key, entry.Value + "");
            }
        }
        SetUserData(dataToSend, success => {
            Debug.Log("Successfully set ALL user data");
        }, fail => {
            Debug.Log("Failed to set user data");
        });
    }

}
