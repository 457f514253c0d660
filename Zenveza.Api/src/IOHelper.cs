/*
 * Loads whole resources into MemoryStreams from local files, from URIs or from any readable
 * stream. GetUriAsync picks the route: file URIs go through GetFileAsync, and every other scheme
 * goes through WebRequest in GetWebResponseAsync. The Obsolete methods block on their async
 * counterparts. Each returned stream is left positioned at the end of the copied data.
 */
using System;
using System.IO;
using System.Net;
using System.Threading.Tasks;

namespace Zenveza.Api
{
    public static class IOHelper
    {
        /// <summary>
        /// Only UriFormatException is turned into false with a null uri. A relative string such as
        /// "a/b.docx" fails this way, because this constructor accepts only absolute URIs.
        /// </summary>
        public static bool TryParseAsUri(string uriPath, out Uri uri)
        {
            try
            {
                uri = new Uri(uriPath);
                return true;
            }
            catch (UriFormatException)
            {
                uri = null;
                return false;
            }
        }

        public static async Task<MemoryStream> GetWebResponseAsync(Uri uri)
        {
            try
            {
                WebRequest req = WebRequest.Create(uri);
                // Default credentials of the running identity are set only for HTTP(S) requests;
                // other WebRequest kinds keep their own settings.
                var httpReq = req as HttpWebRequest;
                if (httpReq != null)
                    httpReq.UseDefaultCredentials = true;

                MemoryStream memStream = new MemoryStream();
                using (var resp = await req.GetResponseAsync().ConfigureAwait(false))
                {
                    await resp.GetResponseStream().CopyToAsync(memStream).ConfigureAwait(false);
                }
                return memStream;
            }
            catch (Exception ex)
            {
                // Any failure, including the WebException raised for an error status code,
                // surfaces as an IOException. Its message carries only the path part of the URI,
                // without host or query, and the original exception is kept as inner.
                throw new IOException("Failed to open uri (" + uri.AbsolutePath + "): " + ex.Message, ex);
            }
        }

        [Obsolete]
        public static MemoryStream GetFile(string path, FileMode mode, FileAccess access, FileShare share)
        {
            return GetFileAsync(path, mode, access, share).ConfigureAwait(false).GetAwaiter().GetResult();
        }
        public static async Task<MemoryStream> GetFileAsync(string path, FileMode mode, FileAccess access, FileShare share)
        {
            MemoryStream memStream = new MemoryStream();
            using (var fileStream = File.Open(path, mode, access, share))
            {
                await fileStream.CopyToAsync(memStream).ConfigureAwait(false);
            }
            return memStream;
        }

        [Obsolete]
        public static MemoryStream GetUri(Uri uri, FileMode mode, FileAccess access, FileShare share)
        {
            return GetUriAsync(uri, mode, access, share).ConfigureAwait(false).GetAwaiter().GetResult();
        }
        /// <summary>
        /// mode, access and share are used only for file URIs; web requests ignore them.
        /// </summary>
        public static Task<MemoryStream> GetUriAsync(Uri uri, FileMode mode, FileAccess access, FileShare share)
        {
            if (uri == null)
                throw new ArgumentNullException("uri");

            if (uri.IsFile)
                return GetFileAsync(uri.LocalPath, mode, access, share);
            else
                return GetWebResponseAsync(uri);
        }

        public static async Task<MemoryStream> LoadIntoMemoryStream(Stream template)
        {
            if (template == null)
                throw new ArgumentNullException("template");

            if (!template.CanRead)
                throw new ArgumentException("template cannot be read (write only?)", "template");

            // This is only the initial capacity, and the stream grows as data is copied. When
            // Length is unsupported, for example on a network stream, 32KB is the starting buffer.
            // A 100000-byte file stream gets capacity 100000 and needs no regrowth.
            int defSize = 32 * 1024; //32KB

            try { defSize = Convert.ToInt32(template.Length); }
            catch (NotSupportedException) { }

            MemoryStream memStream = new MemoryStream(defSize);
            await template.CopyToAsync(memStream).ConfigureAwait(false);

            return memStream;
        }
    }
}
