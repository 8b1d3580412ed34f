// Stand-in for Unity's web requests: real HTTP, done at once.
namespace UnityEngine.Networking;

public class UnityWebRequest {
    static readonly HttpClient client = new();
    HttpRequestMessage request;
    public long responseCode;
    public bool isNetworkError;
    public DownloadHandler downloadHandler = new();
    public static UnityWebRequest Get(string url) => new() { request = new(HttpMethod.Get, url) };
    public static UnityWebRequest Post(string url, string form) => new() {
        request = new(HttpMethod.Post, url) { Content = new StringContent(form, null, "application/x-www-form-urlencoded") }
    };
    /// <summary>
    /// Runs the request at once and returns it, unlike Unity, which returns an operation that
    /// finishes later.
    /// </summary>
    public UnityWebRequest SendWebRequest() {
        try {
            var res = client.Send(request);
            responseCode = (long)res.StatusCode;
            downloadHandler.text = res.Content.ReadAsStringAsync().Result;
        }
        catch (HttpRequestException) {
            isNetworkError = true;
        }
        return this;
    }
}

public class DownloadHandler {
    public string text = "";
}
