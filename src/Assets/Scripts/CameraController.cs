/*
 * Turns mouse movement into first-person look. Once started is set, each frame adds raw mouse
 * deltas to yaw and pitch, applies both to the camera and only yaw to the orientation transform.
 * The cursor is locked and hidden at startup.
 */
using UnityEngine;

public class CameraController : MonoBehaviour {
    [SerializeField] public float sens;
    [SerializeField] private Transform cam;
    [SerializeField] private Transform orientation;
    float mouseX = 400;
    float mouseY = 400;
    float multiplier = 0.01f;
    public bool started;
    float xRotation;
    float yRotation;

    // Start is called before the first frame update
    void Start() {
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
    }

    // Update is called once per frame
    void Update() {
        if (!started) {
            return;
        }
        GetInput();

        cam.transform.rotation = Quaternion.Euler(xRotation, yRotation, 0);
        orientation.transform.rotation = Quaternion.Euler(0, yRotation, 0);
    }

    private void GetInput() {
        mouseX = Input.GetAxisRaw("Mouse X");
        mouseY = Input.GetAxisRaw("Mouse Y");
        // Both axes are scaled by sens and 0.01, so sens 50 with a delta of 2 turns 1 degree.
        // Pitch is subtracted so that moving the mouse up looks up, then it is clamped to straight
        // up or down.
        yRotation += mouseX * sens * multiplier;
        xRotation -= mouseY * sens * multiplier;
        xRotation = Mathf.Clamp(xRotation, -90, 90);
    }
}
