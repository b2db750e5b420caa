/*
 * Gives an orthographic camera's visible world area as bounds centered on the camera.
 */
using UnityEngine;

public static class CameraExtensions {

    public static Bounds OrthographicBounds(this Camera camera) {
        float screenAspect = (float) Screen.width / (float) Screen.height;
        // orthographicSize is half the view height, and the width is that height times the screen
        // aspect ratio, with zero depth.
        float cameraHeight = camera.orthographicSize * 2;
        return new Bounds(
            camera.transform.position,
            new Vector3(cameraHeight * screenAspect, cameraHeight, 0));
    }
}
