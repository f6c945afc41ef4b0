using UnityEngine;

/// <summary>
/// Only position is copied, and rotation is left to CameraController.
/// </summary>
public class MoveCamera : MonoBehaviour {
    [SerializeField] private Transform cameraPosition;

    // Update is called once per frame
    void Update() {
        transform.position = cameraPosition.position;
    }
}
