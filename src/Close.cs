using UnityEngine;

public class Close : MonoBehaviour {
    // Update is called once per frame
    void Update() {
        // Has effect only in a built player, not in the editor.
        if (Input.GetKeyDown(KeyCode.Escape))
            Application.Quit();
    }
}
