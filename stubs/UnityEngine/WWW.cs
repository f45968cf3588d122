// Stand-in for Unity's WWW, WWWForm and JsonUtility: requests over HttpClient, started at once; with the
// UNITY_WWW_PROXY setting every http(s) request goes to <proxy>/<host><path and query>. Not Unity.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
    }

    public class WWW
    {
        static readonly HttpClient http = new HttpClient();
        internal static int pending;
        readonly string url;
        volatile bool done;
        long received, total;
        byte[] data = new byte[0];

        public WWW(string url) : this(url, null) { }

        public WWW(string url, WWWForm form)
        {
            this.url = url;
            if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                try { data = File.ReadAllBytes(new Uri(url).LocalPath); }
                catch (Exception e) { error = e.Message; }
                done = true;
                return;
            }
            string proxy = Environment.GetEnvironmentVariable("UNITY_WWW_PROXY");
            if (!string.IsNullOrEmpty(proxy))
            {
                Uri u = new Uri(url);
                url = proxy.TrimEnd('/') + "/" + u.Host + u.PathAndQuery;
            }
            HttpRequestMessage request = new HttpRequestMessage(form == null ? HttpMethod.Get : HttpMethod.Post, url);
            if (form != null) request.Content = new FormUrlEncodedContent(form.fields);
            Interlocked.Increment(ref pending);
            Task.Run(() => Fetch(request));
        }

        async Task Fetch(HttpRequestMessage request)
        {
            try
            {
                using (HttpResponseMessage response = await http.SendAsync(request, HttpCompletionOption.ResponseHeadersRead))
                {
                    total = response.Content.Headers.ContentLength ?? 0;
                    MemoryStream body = new MemoryStream();
                    Stream stream = await response.Content.ReadAsStreamAsync();
                    byte[] buffer = new byte[16384];
                    for (int n; (n = await stream.ReadAsync(buffer, 0, buffer.Length)) > 0; received += n) body.Write(buffer, 0, n);
                    data = body.ToArray();
                    if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                error = e.Message;
            }
            done = true;
            Interlocked.Decrement(ref pending);
        }

        public bool isDone { get { return done; } }
        public float progress { get { return done ? 1f : total > 0 ? received / (float)total : 0f; } }
        public string error { get; private set; }
        public byte[] bytes { get { return data; } }
        public string text { get { return Encoding.UTF8.GetString(data); } }

        public AudioClip GetAudioClip(bool threeD)
        {
            // The bytes are read as WAV only here, while Unity's WWW also decodes other audio
            // formats such as Ogg Vorbis.
            return AudioClip.FromWav(Path.GetFileNameWithoutExtension(new Uri(url).LocalPath), data);
        }
    }

    public static class JsonUtility
    {
        public static T FromJson<T>(string json)
        {
            // Public properties are filled here and private [SerializeField] fields are not, while
            // Unity's JsonUtility sets serialized fields only, private ones included.
            return JsonSerializer.Deserialize<T>(json, new JsonSerializerOptions { IncludeFields = true });
        }
    }
}
