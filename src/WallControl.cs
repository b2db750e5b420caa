using UnityEngine;

public class WallControl : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}

	void OnCollisionEnter2D(Collision2D other) {
		// Logs only the first contact point of each collision as it begins.
		print (other.contacts [0].point);
	}

	// Update is called once per frame
	void Update () {
		
	}
}
