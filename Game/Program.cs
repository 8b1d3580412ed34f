// The start, Unity's part: builds the scene, then runs a frame for each input line.
using UnityEngine;

public static class Program {
    public static void Main(string[] args) {
        // Main may run many times in one process, as in the tests, so shared engine state is
        // reset.
        GameObject.scene.Clear();
        Input.keys = [];
        Time.time = 0;
        Application.quit = false;
        Cursor.visible = true;
        var ground = new GameObject("Ground").AddComponent<Rigidbody>();
        var body = new GameObject("Player").AddComponent<Rigidbody>();
        var head = new GameObject("Head").AddComponent<Rigidbody>();
        var user = new GameObject("User");
        user.SetActive(false);
        user.children.Add(new GameObject("Eye"));
        var p = body.gameObject;
        var look = p.AddComponent<CameraMovement>();
        look.rb = head;
        look.rb2 = body;
        var walk = p.AddComponent<Movement>();
        walk.rb = body;
        walk.rb2 = ground;
        var net = p.AddComponent<Multiplayer>();
        net.rb = body;
        net.rb2 = head;
        net.user = user;
        if (args.Length > 0)
            net.server = args[0];
        // This order sets which component gets each message and coroutine step first each frame.
        MonoBehaviour[] all = [look, walk, p.AddComponent<Close>(), net];
        foreach (var b in all)
            b.SendMessage("Start");
        var hit = new Collision(ground.gameObject, new(body));
        for (string line; !Application.quit && (line = Console.ReadLine()) != null;) {
            // Last line's keys move to Input.last, so GetKeyDown holds only on a key's first line.
            Input.last = Input.keys;
            Input.keys = [];
            List<float> mouse = [];
            // Numbers become mouse values and key names keys; other words are dropped. The two
            // padded zeros give axes of 0 on a line without numbers.
            foreach (var w in line.Split(' ', StringSplitOptions.RemoveEmptyEntries))
                if (float.TryParse(w, out var f))
                    mouse.Add(f);
                else if (Enum.TryParse(w, out KeyCode k))
                    Input.keys.Add(k);
            Input.mouse = [.. mouse, 0, 0];
            foreach (var b in all) {
                b.SendMessage("Update");
                b.SendMessage("FixedUpdate");
            }
            // With the step of 0.02, velocity.y falls about 0.196 a frame, so a resting body sinks
            // about 0.004, is put back at 0 and gets OnCollisionStay every frame.
            body.velocity.y -= 9.81f * Time.deltaTime;
            body.position += body.velocity * Time.deltaTime;
            if (body.position.y <= 0) {
                body.position.y = 0;
                body.velocity.y = 0;
                foreach (var b in all)
                    b.SendMessage("OnCollisionStay", hit);
            }
            Time.time += Time.deltaTime;
            foreach (var b in all)
                b.Step();
            // Each frame prints one line; every active object with a ten-character name must have
            // a first child, whose rotation is shown.
            Console.WriteLine($"player {body.position} head {head.rotation.eulerAngles}" + string.Concat(GameObject.scene
                .Where(o => o.active && o.name.Length == 10).Select(o => $" | {o.name} {o.transform.position} eye {o.children[0].transform.rotation.eulerAngles}")));
        }
    }
}
