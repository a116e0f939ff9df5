// Stand-in for the Unity engine: WWW and WWWForm (files read at once; http(s) sent for real, to $GAME_SERVER when set).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient Client = new HttpClient();
        static readonly object Gate = new object();
        static int inFlight;

        volatile bool done;
        byte[] data = new byte[0];
        string failure;

        public WWW(string url)
            : this(url, null)
        {
        }

        public WWW(string url, WWWForm form)
        {
            if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase)
                || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                Send(url, form);
            }
            else
            {
                ReadFile(url);
            }
        }

        public bool isDone
        {
            get { return done; }
        }

        public override bool keepWaiting
        {
            get { return !done; }
        }

        public string error
        {
            get { return done ? failure : null; }
        }

        public byte[] bytes
        {
            get { return done ? data : new byte[0]; }
        }

        public string text
        {
            get { return Encoding.UTF8.GetString(bytes); }
        }

        public Texture2D texture
        {
            // Always a new blank 2×2 texture; Unity's WWW decodes the downloaded image bytes into
            // it.
            get { return new Texture2D(2, 2); }
        }

        /// <summary>
        /// Does nothing, so an http(s) request keeps running on its task; Unity's Dispose aborts a
        /// download that is still in progress.
        /// </summary>
        public void Dispose()
        {
        }

        public static string EscapeURL(string s)
        {
            return WebUtility.UrlEncode(s);
        }

        public static string UnEscapeURL(string s)
        {
            return WebUtility.UrlDecode(s);
        }

        // Blocks until every http(s) request started so far has completed, or max has passed.
        public static void WaitForInFlight(TimeSpan max)
        {
            DateTime until = DateTime.UtcNow + max;
            lock (Gate)
            {
                while (inFlight > 0)
                {
                    TimeSpan left = until - DateTime.UtcNow;
                    if (left <= TimeSpan.Zero)
                    {
                        return;
                    }
                    Monitor.Wait(Gate, left);
                }
            }
        }

        void ReadFile(string url)
        {
            string path = url;
            if (path.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                path = "/" + path.Substring("file://".Length).TrimStart('/');
            }
            if (File.Exists(path))
            {
                data = File.ReadAllBytes(path);
            }
            else
            {
                failure = "file not found";
            }
            done = true;
        }

        void Send(string url, WWWForm form)
        {
            Uri target;
            try
            {
                target = Redirect(new Uri(url));
            }
            catch (Exception e)
            {
                failure = e.Message;
                done = true;
                return;
            }
            lock (Gate)
            {
                inFlight++;
            }
            Task.Run(async () =>
            {
                try
                {
                    HttpResponseMessage response = form == null
                        ? await Client.GetAsync(target)
                        : await Client.PostAsync(target, new FormUrlEncodedContent(form.fields));
                    data = await response.Content.ReadAsByteArrayAsync();
                    if (!response.IsSuccessStatusCode)
                    {
                        failure = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
                catch (Exception e)
                {
                    failure = e.Message;
                }
                done = true;
                lock (Gate)
                {
                    inFlight--;
                    Monitor.PulseAll(Gate);
                }
            });
        }

        // With GAME_SERVER set, its scheme, host and port replace the request's; path and query stay.
        static Uri Redirect(Uri target)
        {
            string server = Environment.GetEnvironmentVariable("GAME_SERVER");
            if (string.IsNullOrEmpty(server))
            {
                return target;
            }
            return new Uri(server.TrimEnd('/') + target.PathAndQuery);
        }
    }

    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value)
        {
            fields.Add(new KeyValuePair<string, string>(fieldName, value));
        }
    }
}
