/*
 * Pushes rb with WASD forces in its own frame, and jumps it when Space is held while rb touches
 * rb2. Update latches the key, and the physics callbacks use it.
 */
using UnityEngine;

public class Movement : MonoBehaviour {
    public float speed = 20f;
    public float jump = 50f;
    public Rigidbody rb;
    public Rigidbody rb2;
    bool space;
    // Update is called once per frame
    void Update() {
        // Space stays true from the frame it is pressed until it is released or a jump clears it,
        // so a press made between physics steps isn't lost.
        space = Input.GetKeyDown(KeyCode.Space) || space && Input.GetKey(KeyCode.Space);
    }
    void FixedUpdate() {
        float x = speed;
        // A diagonal pair halves the force on both axes; e.g. 20 becomes 10 forward and 10
        // sideways.
        if (Input.GetKey(KeyCode.W) && Input.GetKey(KeyCode.D))
            x /= 2;
        else if (Input.GetKey(KeyCode.W) && Input.GetKey(KeyCode.A))
            x /= 2;
        else if (Input.GetKey(KeyCode.S) && Input.GetKey(KeyCode.D))
            x /= 2;
        else if (Input.GetKey(KeyCode.S) && Input.GetKey(KeyCode.A))
            x /= 2;
        if (Input.GetKey(KeyCode.W))
            rb.AddRelativeForce(new Vector3(0, 0, x));
        if (Input.GetKey(KeyCode.S))
            rb.AddRelativeForce(new Vector3(0, 0, x * -1));
        if (Input.GetKey(KeyCode.A))
            rb.AddRelativeForce(new Vector3(x * -1, 0, 0));
        if (Input.GetKey(KeyCode.D))
            rb.AddRelativeForce(new Vector3(x, 0, 0));
    }
    private void OnCollisionStay(Collision collision) {
        // Jumps only when the other body is rb2's object and the first contact's own collider
        // belongs to rb's object.
        if (space && collision.gameObject.GetInstanceID() == rb2.gameObject.GetInstanceID() && collision.GetContact(0).thisCollider.gameObject.GetInstanceID() == rb.gameObject.GetInstanceID()) {
            // Cleared so that holding Space gives one jump, because Update can't set it again
            // until a fresh press.
            space = false;
            rb.AddRelativeForce(new Vector3(0, jump, 0));
        }
    }
}
