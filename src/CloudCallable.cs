using UnityEngine;

/// <summary>
/// A target of the homing clouds sent by pops: the cloud flies to getCloudCenter and then calls
/// increaseStrength.
/// </summary>
public interface CloudCallable {

	GameObject getCloudCenter();

	void increaseStrength();

}
