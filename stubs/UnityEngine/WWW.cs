// Stand-in for the Unity engine's WWW, WWWForm and CustomYieldInstruction: real HTTP requests (System.Net.Http);
// WWW_HOSTS ("host=addr:port,...") sends a request for a named host to http://addr:port with the same path and query.
// A yielded WWW lets its coroutine go on at the next frame's check, once the response has arrived.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value));
        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        readonly Task task;
        byte[] data;
        string err;

        public WWW(string url) : this(url, null) { }

        public WWW(string url, WWWForm form) { task = Send(url, form); }

        static string Route(string url)
        {
            var uri = new Uri(url);
            foreach (string pair in (Environment.GetEnvironmentVariable("WWW_HOSTS") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries))
            {
                string[] p = pair.Split('=', 2);
                if (p.Length == 2 && p[0].Trim() == uri.Host) return "http://" + p[1].Trim() + uri.PathAndQuery;
            }
            return url;
        }

        async Task Send(string url, WWWForm form)
        {
            try
            {
                var request = new HttpRequestMessage(form == null ? HttpMethod.Get : HttpMethod.Post, Route(url));
                if (form != null) request.Content = new FormUrlEncodedContent(form.fields);
                using var response = await client.SendAsync(request);
                data = await response.Content.ReadAsByteArrayAsync();
                if (!response.IsSuccessStatusCode) err = (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (Exception e)
            {
                err = e.Message;
                data = new byte[0];
            }
        }

        void Wait() => task.Wait();

        /// <summary>
        /// Blocks the calling thread until the request finishes, where Unity returns at once and
        /// leaves the coroutine waiting over frames.
        /// </summary>
        public override bool keepWaiting { get { Wait(); return false; } }
        public string error { get { Wait(); return err; } }
        public byte[] bytes { get { Wait(); return data; } }
        /// <summary>
        /// Always UTF-8 here, while Unity takes the charset from the response headers.
        /// </summary>
        public string text { get { Wait(); return System.Text.Encoding.UTF8.GetString(data); } }

        // Takes the image's width and height from its PNG or JPEG header; anything else gives Unity's 8x8 question-mark image.
        public void LoadImageIntoTexture(Texture2D texture)
        {
            byte[] b = bytes;
            texture.width = texture.height = 8;
            if (b.Length >= 24 && b[0] == 0x89 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G')
            {
                texture.width = b[16] << 24 | b[17] << 16 | b[18] << 8 | b[19];
                texture.height = b[20] << 24 | b[21] << 16 | b[22] << 8 | b[23];
                return;
            }
            if (b.Length < 4 || b[0] != 0xFF || b[1] != 0xD8) return;
            for (int i = 2; i + 9 < b.Length && b[i] == 0xFF;)
            {
                int marker = b[i + 1];
                if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                {
                    texture.height = b[i + 5] << 8 | b[i + 6];
                    texture.width = b[i + 7] << 8 | b[i + 8];
                    return;
                }
                i += 2 + (b[i + 2] << 8 | b[i + 3]);
            }
        }

        /// <summary>
        /// Does nothing here, while Unity's Dispose aborts a request still in progress.
        /// </summary>
        public void Dispose() { }
    }
}
