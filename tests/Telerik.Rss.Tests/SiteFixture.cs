/*
 * Runs the example web site for integration tests and drives it over HTTP. SiteFixture copies the
 * example folder to a fresh temporary directory, picks a port and runs the example's start script;
 * xUnit disposes it, which runs stop and deletes the copy. Browser keeps one cookie container and
 * the last response's status, type and body, and rebuilds forms from that body, so Get must come
 * before Post, Field and Value.
 */
using System;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace Telerik.Rss.Tests
{
    /// <summary>
    /// Test classes marked [Collection("site")] share one SiteFixture, created before their first
    /// test and disposed after their last.
    /// </summary>
    [CollectionDefinition("site")]
    public class SiteCollection : ICollectionFixture<SiteFixture>
    {
    }

    /// <summary>
    /// A copy of the example site, started with example/start on a free port of its own and
    /// stopped with example/stop.
    /// </summary>
    public class SiteFixture : IDisposable
    {
        public readonly string Root;
        public readonly string Url;
        private readonly string example;

        public SiteFixture()
        {
            string top = AppDomain.CurrentDomain.BaseDirectory;
            // Walks up from the test output directory until it finds a folder holding
            // Telerik.Rss.slnx, so the solution must lie in an ancestor of that directory.
            while (!File.Exists(Path.Combine(top, "Telerik.Rss.slnx")))
                top = Path.GetDirectoryName(top);
            example = Path.Combine(top, "example");
            Root = Path.Combine(Path.GetTempPath(), "rss-site-" + Guid.NewGuid().ToString("N"));
            foreach (string file in Directory.GetFiles(example, "*", SearchOption.AllDirectories))
            {
                string relative = file.Substring(example.Length + 1);
                // Build output, .run contents and files ending in Rss.xml are left out of the
                // copy.
                if (relative.StartsWith("bin") || relative.StartsWith(".run") || relative.EndsWith("Rss.xml"))
                    continue;
                Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(Root, relative)));
                File.Copy(file, Path.Combine(Root, relative));
            }
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            // The OS picks a free ephemeral port, which is folded into the range 10000 to 49999;
            // for example, 54321 % 40000 + 10000 = 24321.
            int port = ((IPEndPoint)listener.LocalEndpoint).Port % 40000 + 10000;
            listener.Stop();
            Url = "http://127.0.0.1:" + port + "/";
            Run("start", port);
        }

        /// <summary>
        /// Restarts on the port parsed back from Url, so existing Browser instances keep working.
        /// </summary>
        public void Restart()
        {
            Run("stop", 0);
            Run("start", new Uri(Url).Port);
        }

        /// <summary>
        /// Runs the named example script under bash and blocks until it exits. SITE points the
        /// script at the copy, PORT gives the port (0 for stop), and NOBUILD is 1.
        /// </summary>
        private void Run(string script, int port)
        {
            ProcessStartInfo info = new ProcessStartInfo("bash", Path.Combine(example, script));
            info.UseShellExecute = false;
            info.EnvironmentVariables["SITE"] = Root;
            info.EnvironmentVariables["PORT"] = port.ToString();
            info.EnvironmentVariables["NOBUILD"] = "1";
            Process.Start(info).WaitForExit();
        }

        public void Dispose()
        {
            Run("stop", 0);
            Directory.Delete(Root, true);
        }
    }

    /// <summary>
    /// Requests pages of the site and posts their forms back as a browser does.
    /// </summary>
    public class Browser
    {
        private readonly string url;
        /// <summary>
        /// Shared by every request, so cookies the site sets carry over between Get and Post.
        /// </summary>
        private readonly CookieContainer cookies = new CookieContainer();
        public HttpStatusCode Status;
        public string ContentType;
        public string Html;
        /// <summary>
        /// Path of the last Get; Post always sends to it, so repeated posts stay on the same page.
        /// </summary>
        private string page;

        public Browser(SiteFixture site)
        {
            url = site.Url;
        }

        public string Get(string path)
        {
            page = path;
            return Send(path, null);
        }

        /// <summary>
        /// Posts the current page's form with its inputs, the given fields and, when buttonName is
        /// not null, that button.
        /// </summary>
        public string Post(string buttonName, params string[] fields)
        {
            // Starts from the inputs of the last response. Nameless inputs, submit buttons and
            // unchecked checkboxes are skipped; a checked checkbox without a value sends "on", and
            // other inputs without a value send an empty string.
            NameValueCollection form = new NameValueCollection();
            foreach (Match input in Regex.Matches(Html, "<input[^>]*>"))
            {
                string type = Attribute(input.Value, "type");
                string name = Attribute(input.Value, "name");
                if (name == null || type == "submit" || (type == "checkbox" && !input.Value.Contains("checked")))
                    continue;
                form[name] = WebUtility.HtmlDecode(Attribute(input.Value, "value") ?? (type == "checkbox" ? "on" : ""));
            }
            if (buttonName != null)
                form[buttonName] = "x";
            // The fields are read as name/value pairs that override anything collected; an odd
            // count sends fields[i + 1] out of range.
            for (int i = 0; i < fields.Length; i += 2)
                form[fields[i]] = fields[i + 1];
            StringBuilder body = new StringBuilder();
            foreach (string key in form)
                body.Append(Uri.EscapeDataString(key)).Append('=').Append(Uri.EscapeDataString(form[key])).Append('&');
            return Send(page, body.ToString());
        }

        /// <summary>
        /// The name of the first input after the text "after" whose tag contains text.
        /// </summary>
        public string Field(string text, string after)
        {
            // Searches from the first occurrence of after; if it does not occur, IndexOf gives -1
            // and Substring throws.
            foreach (Match input in Regex.Matches(Html.Substring(Html.IndexOf(after)), "<input[^>]*>"))
            {
                if (input.Value.Contains(text))
                    return Attribute(input.Value, "name");
            }
            return null;
        }

        public string Field(string text)
        {
            return Field(text, "<form");
        }

        /// <summary>
        /// The value of the input of that name.
        /// </summary>
        public string Value(string name)
        {
            // If no input has that name, the empty match has no value attribute, so null is
            // returned.
            Match input = Regex.Match(Html, "<input[^>]*name=\"" + Regex.Escape(name) + "\"[^>]*>");
            return WebUtility.HtmlDecode(Attribute(input.Value, "value"));
        }

        private static string Attribute(string tag, string name)
        {
            // Only double-quoted attributes preceded by whitespace are matched, and their text is
            // returned undecoded.
            Match match = Regex.Match(tag, "\\s" + name + "=\"([^\"]*)\"");
            return match.Success ? match.Groups[1].Value : null;
        }

        private string Send(string path, string body)
        {
            // Makes up to 51 attempts, 500 ms apart, while there is no response or the answer is
            // 502 Bad Gateway. Other error statuses are read like successes, and the final failure
            // is rethrown.
            for (int attempt = 0; ; attempt++)
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url + path);
                request.CookieContainer = cookies;
                request.Timeout = 120000;
                try
                {
                    if (body != null)
                    {
                        request.Method = "POST";
                        request.ContentType = "application/x-www-form-urlencoded";
                        byte[] bytes = Encoding.UTF8.GetBytes(body);
                        request.GetRequestStream().Write(bytes, 0, bytes.Length);
                    }
                    return Read((HttpWebResponse)request.GetResponse());
                }
                catch (WebException e)
                {
                    if (e.Response != null && ((HttpWebResponse)e.Response).StatusCode != HttpStatusCode.BadGateway)
                        return Read((HttpWebResponse)e.Response);
                    if (attempt == 50)
                        throw;
                    Thread.Sleep(500);
                }
            }
        }

        /// <summary>
        /// Error responses also land here, so Status must be checked by callers.
        /// </summary>
        private string Read(HttpWebResponse response)
        {
            Status = response.StatusCode;
            ContentType = response.ContentType;
            using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                Html = reader.ReadToEnd();
            response.Close();
            return Html;
        }
    }
}
