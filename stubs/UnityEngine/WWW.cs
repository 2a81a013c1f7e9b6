// Stand-in for the Unity engine's WWW download: http(s) through HttpClient, file: URLs and plain
// paths from disk; a coroutine that yields it waits until it is done, and error tells a failure.
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        readonly Task<byte[]> download;
        byte[] data;
        string failure;

        public WWW(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                failure = "No URL given";
                return;
            }
            if (url.StartsWith("http://") || url.StartsWith("https://"))
            {
                download = client.GetByteArrayAsync(url);
                return;
            }
            try { data = File.ReadAllBytes(url.StartsWith("file:") ? new Uri(url).LocalPath : url); }
            catch (Exception e) { failure = e.Message; }
        }

        public bool isDone => download == null || download.IsCompleted;

        public string error
        {
            get
            {
                if (download != null && download.IsFaulted) return download.Exception.GetBaseException().Message;
                return failure;
            }
        }

        public byte[] bytes
        {
            get
            {
                if (download != null && download.IsCompletedSuccessfully) return download.Result;
                return data ?? new byte[0];
            }
        }

        public void Dispose() { }
    }
}
