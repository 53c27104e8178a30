// Stand-in for UnityEngine.Networking.UnityWebRequest (Unity engine): real HTTP through LocalHttp; Send() runs the request to its end.
namespace UnityEngine.Networking
{
    public class UnityWebRequest : System.IDisposable
    {
        readonly string method;
        readonly string url;
        readonly byte[] body;
        LocalHttpResult result;

        UnityWebRequest(string method, string url, byte[] body)
        {
            this.method = method;
            this.url = url;
            this.body = body;
            downloadHandler = new DownloadHandlerBuffer();
        }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest("GET", uri, null);
        }

        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            return new UnityWebRequest("POST", uri, formData.data);
        }

        public DownloadHandler downloadHandler { get; private set; }

        // null until sent, and when the request got an answer below 400.
        public string error
        {
            get { return result == null ? null : result.error; }
        }

        public UnityWebRequestAsyncOperation Send()
        {
            result = LocalHttp.Send(method, url, body, "application/x-www-form-urlencoded");
            ((DownloadHandlerBuffer)downloadHandler).Receive(result.text);
            return new UnityWebRequestAsyncOperation();
        }

        // Nothing native to release here: drops the answer and its download handler, as Unity's Dispose does.
        public void Dispose()
        {
            result = null;
            downloadHandler = null;
        }
    }
}
