using System;
using System.Collections;
using System.Collections.Generic;
using PlayFab;
using PlayFab.Internal;
using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PlayFabBatchUpator : MonoBehaviour  {

    void Start() {
		// Keeps this object alive across scene loads so a running batch keeps uploading after a
		// scene change.
		DontDestroyOnLoad (this.gameObject);
    }

	public void processBatch(Queue<Dictionary<string, string>> dataToSet, Action callBack = null){
		StartCoroutine (processBatchInternal(dataToSet, callBack));
	}

	public IEnumerator processBatchInternal(Queue<Dictionary<string, string>> dataToSet, Action callBack){
		// Empties the caller's queue in place: one dictionary is sent about every 11 seconds. The
		// callback runs after the last wait whether or not any upload succeeded.
		while(dataToSet.Count > 0){
			Dictionary<string, string> currentData = dataToSet.Dequeue ();
			StartCoroutine (CheckConnection.checkInternetConnection (2f, () => {
				this.runCall(currentData);
			},()=>{
			},this));
			yield return new WaitForSeconds (11);
		}
		if (callBack != null) {
			callBack.Invoke ();
		}
		// The updater removes itself once the batch ends, so each batch needs a new instance.
		Destroy (this.gameObject);
	}

	public void runCall(Dictionary<string, string> data){
		PlayFabControl.SetUserData(
			data,
			success => {
				foreach(KeyValuePair<string, string> entry in data){
					// Keys that start with "LB" are leaderboard values. Their stored value is kept
					// under the key without the prefix, so "LBstars" is stored as "PFLBstars".
					// Other keys keep their sent value, which FriendData compares.
					if(entry.Key.StartsWith("LB")){
						string endKey = entry.Key;
						endKey = endKey.Substring(2, endKey.Length - 2);
						PlayerPrefs.SetString(("PFLB" + endKey), entry.Value);
					}
					else{
						PlayerPrefs.SetString("PFDataSent" + entry.Key, entry.Value);
					}
				}
			
			},
			fail => {
				Debug.Log("Failed to set user data");
			});
	}
}
