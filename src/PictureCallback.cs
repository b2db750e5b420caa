using UnityEngine;

/// <summary>
/// Receives a user's profile picture once it is loaded.
/// </summary>
public delegate void PictureCallback(Texture2D picture);
