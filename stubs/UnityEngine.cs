// Stand-in for the Unity engine.
namespace UnityEngine;

using System.Collections;
using System.Reflection;
using N = System.Numerics;

public enum KeyCode { W, A, S, D, Space, Escape }
public enum CursorLockMode { None, Locked }

public static class Input {
    public static HashSet<KeyCode> keys, last;
    public static float[] mouse;
    public static bool GetKey(KeyCode k) => keys.Contains(k);
    public static bool GetKeyDown(KeyCode k) => GetKey(k) && !last.Contains(k);
    public static float GetAxis(string a) => mouse[a == "Mouse X" ? 0 : 1];
}

public static class Cursor {
    public static bool visible;
    public static CursorLockMode lockState;
}

public static class Application {
    public static bool quit;
    public static void Quit() => quit = true;
}

public static class Time {
    public static float time;
    /// <summary>
    /// Each frame here takes a fixed 0.02 seconds, unlike Unity, where deltaTime varies per frame.
    /// </summary>
    public const float deltaTime = 0.02f;
}

public record struct Vector3(float x, float y, float z) {
    public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);
    public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
}

public record struct Quaternion(float x, float y, float z, float w) {
    const float r = MathF.PI / 180;
    public static Quaternion Euler(float x, float y, float z) {
        var q = N.Quaternion.CreateFromYawPitchRoll(y * r, x * r, z * r);
        return new(q.X, q.Y, q.Z, q.W);
    }
    public Vector3 eulerAngles => new(D(MathF.Asin(Math.Clamp(2 * (w * x - y * z), -1, 1))),
        D(MathF.Atan2(2 * (w * y + x * z), 1 - 2 * (x * x + y * y))), D(MathF.Atan2(2 * (w * z + x * y), 1 - 2 * (x * x + z * z))));
    static float D(float a) => (a / r % 360 + 360) % 360;
    public static Vector3 operator *(Quaternion q, Vector3 v) {
        var u = N.Vector3.Transform(new(v.x, v.y, v.z), new N.Quaternion(q.x, q.y, q.z, q.w));
        return new(u.X, u.Y, u.Z);
    }
}

public class Object {
    static int ids;
    int id = ++ids;
    public virtual string name { get; set; }
    public int GetInstanceID() => id;
    /// <summary>
    /// Only name, active state and children are copied; Unity also clones components and the
    /// transform.
    /// </summary>
    public static GameObject Instantiate(GameObject o) {
        var c = new GameObject(o.name) { active = o.active };
        c.children.AddRange(o.children.Select(Instantiate));
        return c;
    }
    /// <summary>
    /// Removal is at once, unlike Unity, which destroys at the end of the frame.
    /// </summary>
    public static void Destroy(GameObject o) {
        GameObject.scene.Remove(o);
        o.children.ForEach(Destroy);
    }
    public static Component[] FindObjectsOfType(Type t) =>
        GameObject.scene.Where(o => o.active).SelectMany(o => o.components).Where(t.IsInstanceOfType).ToArray();
}

public class GameObject : Object {
    public static List<GameObject> scene = [];
    public List<GameObject> children = [];
    public List<Component> components = [];
    public bool active = true;
    public Transform transform;
    public GameObject(string name) {
        this.name = name;
        transform = AddComponent<Transform>();
        scene.Add(this);
    }
    public static GameObject Find(string name) => scene.Find(o => o.active && o.name == name);
    public void SetActive(bool a) => active = a;
    public T AddComponent<T>() where T : Component, new() {
        var c = new T { gameObject = this };
        components.Add(c);
        return c;
    }
    public Component[] GetComponentsInChildren(Type t) =>
        components.Where(t.IsInstanceOfType).Concat(children.SelectMany(c => c.GetComponentsInChildren(t))).ToArray();
}

public class Component : Object {
    public GameObject gameObject;
    public Transform transform => gameObject.transform;
    public override string name => gameObject.name;
}

public class Transform : Component {
    public Vector3 position;
    public Quaternion rotation = new(0, 0, 0, 1);
}

/// <summary>
/// A Rigidbody here keeps its own position and rotation, apart from its object's transform, unlike
/// Unity.
/// </summary>
public class Rigidbody : Transform {
    public Vector3 velocity;
    public void MoveRotation(Quaternion q) => rotation = q;
    public void AddRelativeForce(Vector3 f) => velocity += rotation * f * Time.deltaTime;
}

public record ContactPoint(Component thisCollider);

public record Collision(GameObject gameObject, ContactPoint contact) {
    public ContactPoint GetContact(int i) => contact;
}

public class MonoBehaviour : Component {
    List<IEnumerator> routines = [];
    public void StartCoroutine(IEnumerator c) {
        if (c.MoveNext())
            routines.Add(c);
    }
    public void Step() {
        foreach (var c in routines.ToArray())
            if (!c.MoveNext())
                routines.Remove(c);
    }
    public void InvokeRepeating(string m, float d, float r) => StartCoroutine(Repeat(m, Time.time + d, r));
    IEnumerator Repeat(string m, float t, float r) {
        for (; ; t += r) {
            while (Time.time < t)
                yield return null;
            SendMessage(m);
        }
    }
    /// <summary>
    /// Only this component's non-public method is called, with no error if absent; Unity calls all
    /// MonoBehaviours on the object.
    /// </summary>
    public void SendMessage(string m, params object[] a) =>
        GetType().GetMethod(m, BindingFlags.Instance | BindingFlags.NonPublic)?.Invoke(this, a);
}
