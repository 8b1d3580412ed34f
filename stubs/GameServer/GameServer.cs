// Stand-in for the game's server, with the players in memory.
using System.Net;
using System.Web;

public static class GameServer {
    static Dictionary<string, (string name, string pos, DateTime heard)> players = [];

    public static Task Main() => Run("http://localhost:43015/");

    public static async Task Run(string prefix) {
        var l = new HttpListener();
        l.Prefixes.Add(prefix);
        l.Start();
        while (true) {
            var c = await l.GetContextAsync().ConfigureAwait(false);
            var f = HttpUtility.ParseQueryString(new StreamReader(c.Request.InputStream).ReadToEnd());
            var key = f["key"] ?? "";
            var path = c.Request.Url.AbsolutePath;
            var answer = "";
            if (path == "/ver.txt")
                answer = "13";
            else if (path == "/join")
                players[answer = Guid.NewGuid().ToString("N")] = (Guid.NewGuid().ToString("N")[..10], "", default);
            else if (!players.TryGetValue(key, out var me))
                c.Response.StatusCode = 403;
            else if (path == "/update.lithp")
                players[key] = (me.name, $"{f["x"]}`{f["y"]}#{f["z"]}/{f["a"]}:{f["p"]}", DateTime.Now);
            else if (path == "/data.lithp")
                answer = string.Concat(players.Where(o => o.Key != key && o.Value.heard > DateTime.Now.AddSeconds(-1))
                    .Select(o => $"{o.Value.name}'{o.Value.pos};"));
            c.Response.Close(System.Text.Encoding.UTF8.GetBytes(answer), true);
        }
    }
}
