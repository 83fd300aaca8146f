// Stand-in for UnityWebRequest (UnityEngine.Networking): there is no network here, so a request completes at once with a
// network error.
namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public string text { get; } = "";
    }

    public class UnityWebRequest
    {
        string url;

        public bool isNetworkError { get; private set; }
        public string error { get; private set; }
        public DownloadHandler downloadHandler { get; } = new DownloadHandler();

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest { url = uri };
        }

        public AsyncOperation SendWebRequest()
        {
            isNetworkError = true;
            error = "Cannot connect to destination host";
            Debug.Log("[Web] GET " + url + ": " + error);
            return new AsyncOperation();
        }
    }
}
