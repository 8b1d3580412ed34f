/*
 * Keeps this player in step with a remote server over HTTP. Start launches get_key, which checks
 * the server version, joins to get a session key and then schedules two timers that each run every
 * 0.1 s. One timer posts rb's position and rb2's angles. The other downloads every listed player
 * and creates or moves a copy of the user template for each name. It then destroys copies that
 * haven't been listed for over five seconds, and any failed request quits the application.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Networking;

public class Multiplayer : MonoBehaviour {
    public Rigidbody rb;
    public Rigidbody rb2;
    public GameObject user;
    public string server = "https://game-server.example:43015";
    Dictionary<string, long> players3 = new Dictionary<string, long>();
    string key;
    float time;
    // Start is called before the first frame update
    void Start() {
        time = Time.time;
        StartCoroutine(get_key());
    }
    IEnumerator get_key() {
        UnityWebRequest ver = UnityWebRequest.Get(server + "/ver.txt");
        yield return ver.SendWebRequest();
        // Quits unless the version text matches the expected value exactly.
        if (ver.downloadHandler.text != "13")
            Application.Quit();
        UnityWebRequest key = UnityWebRequest.Get(server + "/join");
        yield return key.SendWebRequest();
        if (key.isNetworkError || key.responseCode != 200)
            Application.Quit();
        this.key = key.downloadHandler.text;
        // Both loops start only after the key is set. Each tick starts a new request without
        // waiting for the previous one, so requests can overlap.
        InvokeRepeating("update_key2", 0.0f, 0.1f);
        InvokeRepeating("update_users2", 0.0f, 0.1f);
    }
    IEnumerator update_key() {
        if (key != null) {
            // Invariant formatting keeps decimal points as periods whatever the locale. The local
            // key hides the field, which is read through this.key.
            UnityWebRequest key = UnityWebRequest.Post(server + "/update.lithp", System.FormattableString.Invariant($"key={this.key}&x={rb.position.x}&y={rb.position.y}&z={rb.position.z}&a={rb2.rotation.eulerAngles.x}&p={rb2.rotation.eulerAngles.y}&t={System.DateTimeOffset.Now.ToUnixTimeMilliseconds()}"));
            yield return key.SendWebRequest();
            if (key.isNetworkError || key.responseCode != 200)
                Application.Quit();
        }
    }
    IEnumerator update_users() {
        if (key != null) {
            UnityWebRequest key = UnityWebRequest.Post(server + "/data.lithp", "key=" + this.key);
            yield return key.SendWebRequest();
            if (key.isNetworkError || key.responseCode != 200)
                Application.Quit();
            string players = key.downloadHandler.text;
            // Each record ends in ';' and has the form name'x`y#z/a:p; e.g. abc'1.5`0#2/10:90;
            // gives abc at (1.5, 0, 2), with pitch 10 and yaw 90.
            var regex = new Regex(@"(.+?);");
            var kvp = regex.Matches(players);
            string removegroup;
            string[] players2 = new string[kvp.Count];
            var c = System.Globalization.CultureInfo.InvariantCulture;
            for (int i = 0; i < kvp.Count; ++i) {
                removegroup = kvp[i].Groups[1].Value;
                string name = new Regex("^(.+)'").Match(removegroup).Groups[1].Value;
                string x = new Regex("'(.+)`").Match(removegroup).Groups[1].Value;
                string y = new Regex("`(.+)#").Match(removegroup).Groups[1].Value;
                string z = new Regex("#(.+)/").Match(removegroup).Groups[1].Value;
                string a = new Regex("/(.+):").Match(removegroup).Groups[1].Value;
                string p = new Regex(":(.+)$").Match(removegroup).Groups[1].Value;
                GameObject player;
                // Players are matched by GameObject name, so each name must be unique in the
                // scene.
                if (GameObject.Find(name) == null) {
                    player = Instantiate(user);
                    player.SetActive(true);
                    player.name = name;
                }
                else
                    player = GameObject.Find(name);
                player.transform.position = new Vector3(float.Parse(x, c), float.Parse(y, c), float.Parse(z, c));
                player.transform.rotation = Quaternion.Euler(0, float.Parse(p, c), 0);
                // The body turns only by yaw, while children whose names contain Eye also get the
                // pitch.
                Component[] player2 = player.GetComponentsInChildren(typeof(Component));
                foreach (Component player3 in player2)
                    if (player3.name.Contains("Eye"))
                        player3.transform.rotation = Quaternion.Euler(float.Parse(a, c), float.Parse(p, c), 0);
                players2[i] = name;
                // Records the second at which each name was last listed.
                if (!players3.ContainsKey(name))
                    players3.Add(name, System.DateTimeOffset.Now.ToUnixTimeSeconds());
                else
                    players3[name] = System.DateTimeOffset.Now.ToUnixTimeSeconds();
            }
            // Iterates over a copy because removing from a Dictionary while enumerating it throws.
            // E.g. a player last seen at second 100 is dropped once the time reaches 106.
            Dictionary<string, long> players4 = new Dictionary<string, long>(players3);
            foreach (string p1 in players4.Keys) {
                if (players3[p1] + 5 < System.DateTimeOffset.Now.ToUnixTimeSeconds())
                    players3.Remove(p1);
            }
            foreach (Component p1 in FindObjectsOfType(typeof(Component))) {
                // Only objects whose names are exactly 10 characters long count as remote players,
                // and any that aren't still in players3 are destroyed.
                if (p1.name.Length != 10)
                    continue;
                if (!players3.ContainsKey(p1.name))
                    Destroy(p1.gameObject);
            }
        }
    }
    /// <summary>
    /// InvokeRepeating calls these by name, and calling an iterator directly wouldn't run its body,
    /// so these wrappers start the coroutines.
    /// </summary>
    void update_key2() {
        StartCoroutine(update_key());
    }
    void update_users2() {
        StartCoroutine(update_users());
    }
}
