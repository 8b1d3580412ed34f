/*
 * Mouse-looks by turning two rigidbodies, with the cursor hidden and locked from Start.
 * Accumulated mouse input sets the yaw on both bodies and the pitch on rb alone.
 */
using UnityEngine;

public class CameraMovement : MonoBehaviour {
    public Rigidbody rb;
    public Rigidbody rb2;
    float x = 0, y = 0;
    // Start is called before the first frame update
    void Start() {
        Cursor.visible = false;
        Cursor.lockState = CursorLockMode.Locked;
    }

    // Update is called once per frame
    void Update() {
        float pitch = Quaternion.Euler(rb.rotation.x - y / 20, 0, 0).eulerAngles.x;
        // eulerAngles.x always lies between 0 and 360, so values from 50 to 195 clamp to 50 and
        // values from 195 to 340 clamp to 340; e.g. 80 becomes 50 and 300 becomes 340.
        if (pitch > 50 && pitch < 195)
            pitch = 50;
        if (pitch < 340 && pitch > 195)
            pitch = 340;
        rb.MoveRotation(Quaternion.Euler(pitch, rb.rotation.y + x / 20, rb.rotation.z));
        rb2.MoveRotation(Quaternion.Euler(rb2.rotation.x, rb2.rotation.y + x / 20, rb2.rotation.z));
        // The totals are added after the rotations, so each frame turns by the input gathered up
        // to the previous frame.
        x += Input.GetAxis("Mouse X");
        y += Input.GetAxis("Mouse Y");
    }
}
