using System;
using System.IO;
using System.Threading.Tasks;

namespace Zenveza.Api
{
    [Serializable]
    internal class ResolveResourceUriEventArgs : EventArgs
    {
        private readonly string _resourceUri;
        public string ResourceUri { get { return _resourceUri; } }

        public ResolveResourceUriEventArgs(string resourceUri)
        {
            _resourceUri = resourceUri;
        }
    }

    /// <summary>
    /// Defines the data, absolut uri and type of a resource that may be used by a 
    /// document template or document
    /// </summary>
    [Serializable]
    public sealed class ResourceStream : IDisposable
    {
        /// <summary>
        /// The byte array is stored as given, not copied, so later changes to it appear in streams
        /// created afterwards.
        /// </summary>
        public ResourceStream(Uri absoluteUri, byte[] data, ResourceType resourceType, TemplateConfig tplConfig)
        {
            AbsoluteUri = absoluteUri;
            Data = data;
            ResourceType = resourceType;
            TplConfig = tplConfig;
        }

        /// <summary>
        /// The absolut URI that was loaded from
        /// </summary>
        public Uri AbsoluteUri { get; private set; }

        /// <summary>
        /// Reachable only through CreateStream and CreateStreamAsync, each of which returns its own
        /// copy.
        /// </summary>
        private byte[] Data { get; set; }

        /// <summary>
        /// The type of the resource
        /// </summary>
        public ResourceType ResourceType { get; private set; }

        internal TemplateConfig TplConfig { get; private set; }

        /// <summary>
        /// Creates a new stream using the same data as this resource 
        /// </summary>
        /// <remarks>
        /// Data is copied directly to the new stream
        /// </remarks>
        /// <returns>A new, seekable MemoryStream with all data copied</returns>
        [Obsolete("Use CreateStreamAsync instead")]
        public MemoryStream CreateStream()
        {
            // Capacity matches the data exactly. The stream is rewound so reading starts at the
            // first byte.
            MemoryStream ms = new MemoryStream(Data.Length);
            ms.Write(Data, 0, Data.Length);
            ms.Seek(0, SeekOrigin.Begin);
            return ms;
        }

        /// <summary>
        /// Creates a new stream using the same data as this resource. This call is asynchroneous
        /// </summary>
        /// <remarks>Data is copied directly to the new stream</remarks>
        /// <returns>A new, seekable MemoryStream with all data copied</returns>
        public async Task<MemoryStream> CreateStreamAsync()
        {
            var stream = new MemoryStream(Data.Length);
            await stream.WriteAsync(Data, 0, Data.Length).ConfigureAwait(false);
            stream.Seek(0, SeekOrigin.Begin);
            return stream;
        }

        /// <summary>
        /// DisposeManagedResources is empty, so disposal only marks the object and suppresses
        /// finalization.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    GC.SuppressFinalize(this);
                    DisposeManagedResources();
                }

                _disposed = true;
            }
        }

        private void DisposeManagedResources()
        {
        }

        /// <summary>
        /// Private; callers can dispose only through the IDisposable interface.
        /// </summary>
        private void Dispose()
        {
            Dispose(true);
        }

        private bool _disposed;
        ~ResourceStream()
        {
            Dispose(false);
        }

        void IDisposable.Dispose()
        {
            Dispose(true);
        }
    }

    /// <summary>
    /// Resolves resource URIs against BaseUri, loads them from disk or the web, and prepares .docx
    /// resources as templates.
    /// </summary>
    public class ResourceProvider
    {
        private static ResourceProvider _current;
        private static readonly object _currentLock = new object();

        /// <summary>
        /// Base uri from which resources will be relatively accessed
        /// </summary>
        public readonly Uri BaseUri;

        /// <summary>
        /// Defines if the provider may access resources outside of its base uri
        /// </summary>
        public readonly bool AllowExternalResources;

        public static ResourceProvider Current
        {
            get
            {
                // Double-checked locking, so the default provider is created once per AppDomain.
                if (_current == null)
                {
                    lock (_currentLock)
                    {
                        if (_current == null)
                        {
                            // Uses a "Templates" folder under the current working directory if it
                            // exists, otherwise "Templates" under the application base directory.
                            string basePath = AppDomain.CurrentDomain.BaseDirectory;
                            string templateDirName = "Templates";
                            string probePath = templateDirName;
                            if (probePath.StartsWith("~/") || probePath.StartsWith("~\\"))
                            {
                                probePath = Path.Combine(basePath, templateDirName.Substring(2));
                            }
                            else if (!Directory.Exists(probePath))
                            {
                                probePath = Path.Combine(basePath, templateDirName);
                            }
                            // The default provider rejects any resource outside its Templates
                            // folder.
                            bool allowExternalRes = false;

                            _current = new ResourceProvider(new Uri(Path.GetFullPath(probePath), UriKind.Absolute), allowExternalRes);
                        }
                    }
                }
                return _current;
            }
        }

        /// <summary>
        /// Creates a new instance of a ResourceProvider
        /// </summary>
        /// <param name="baseUri">The base URI</param>
        /// <param name="allowExternalResources">Setting this to true will allow the provider
        /// to resolve URIs outside of the base URI path</param>
        public ResourceProvider(Uri baseUri, bool allowExternalResources)
        {
            if (baseUri == null)
                throw new ArgumentNullException("baseUri");

            if (!baseUri.IsAbsoluteUri)
                throw new ArgumentException("baseUri must be an absolute uri", "baseUri");

            // Relative URIs resolve against the parent of the last segment. Without the trailing
            // separator, base "C:\T" plus "a.docx" would give "C:\a.docx" and fail the IsBaseOf
            // check. Only file URIs get a separator added.
            if (baseUri.IsFile && !baseUri.OriginalString.EndsWith("\\") && !baseUri.OriginalString.EndsWith("/"))
            {
                //make sure it's base dir specified!
                baseUri = new Uri(baseUri.OriginalString + "\\", UriKind.Absolute);
            }

            this.BaseUri = baseUri;
            this.AllowExternalResources = allowExternalResources;
        }

        [Obsolete]
        public virtual ResourceStream GetResource(Uri resourceUri)
        {
            return GetResourceAsync(resourceUri).ConfigureAwait(false).GetAwaiter().GetResult();
        }
        public virtual Task<ResourceStream> GetResourceAsync(Uri resourceUri)
        {
            return GetResourceAsync(resourceUri, null);
        }

        [Obsolete]
        public virtual ResourceStream GetResource(Uri resourceUri, Stream resourceStream)
        {
            return GetResourceAsync(resourceUri, resourceStream).ConfigureAwait(false).GetAwaiter().GetResult();
        }
        public virtual Task<ResourceStream> GetResourceAsync(Uri resourceUri, Stream resourceStream)
        {
            return GetResourceAsync(resourceUri, resourceStream, true);
        }

        /// <summary>
        /// At least one of resourceUri and resourceStream is required. A supplied stream is used
        /// instead of loading the URI, and a null URI means BaseUri itself.
        /// </summary>
        public async Task<ResourceStream> GetResourceAsync(Uri resourceUri, Stream resourceStream, bool flatten)
        {
            if (resourceUri == null && resourceStream == null)
                throw new ArgumentNullException("resourceUri");

            // Runs even when a stream is supplied, so the base-URI restriction still applies to
            // resourceUri.
            Uri absoluteResourceUri = this.GetAbsoluteUri(resourceUri);

            Stream stream = resourceStream ?? await GetResourceStreamAsync(absoluteResourceUri).ConfigureAwait(false);
            if (stream != null)
            {
                // Other stream types are copied into memory. A caller-supplied MemoryStream is
                // used directly and disposed at the end of this block.
                var memoryStream = stream as MemoryStream;
                if(memoryStream == null)
                    memoryStream = await IOHelper.LoadIntoMemoryStream(stream).ConfigureAwait(false);

                using (memoryStream)
                {
                    bool isTemplate = false;
                    // With a URI, only the extension decides: ".docx" in any case counts as a
                    // template. Without one, the content itself is inspected.
                    if (resourceUri != null)
                    {
                        //check by extension only
                        string ext = Path.GetExtension(absoluteResourceUri.AbsolutePath);
                        if (!string.IsNullOrWhiteSpace(ext) && ext.TrimEnd().Equals(
                            ".docx", StringComparison.OrdinalIgnoreCase))
                            isTemplate = true;
                    }
                    else
                        isTemplate = WordOOXMLHelper.IsTemplate(memoryStream);

                    TemplateConfig tconfig = null;
                    bool hasTemplateConfig;
                    if (isTemplate)
                    {
                        var preparation = await WordOOXMLHelper.PrepareTemplate(memoryStream, absoluteResourceUri, this, flatten).ConfigureAwait(false);
                        tconfig = preparation.Item1;
                        hasTemplateConfig = preparation.Item2;
                    }
                    else
                        hasTemplateConfig = false;

                    // A template is marked OoxmlDocumentTemplate only when PrepareTemplate finds its
                    // template config; otherwise it is treated as Data.
                    ResourceType resType = (isTemplate && hasTemplateConfig) ? ResourceType.OoxmlDocumentTemplate : ResourceType.Data;
                        
                    // ToArray copies the whole content regardless of the stream's position.
                    return new ResourceStream(absoluteResourceUri, memoryStream.ToArray(), resType, tconfig);
                }
            }
            return null;
        }

        protected virtual async Task<Stream> GetResourceStreamAsync(Uri absoluteResourceUri)
        {
            if (absoluteResourceUri == null)
                throw new ArgumentNullException("absoluteResourceUri");

            if (!absoluteResourceUri.IsAbsoluteUri)
                throw new ArgumentException("absoluteResourceUri does not contain an absolute URI: " + absoluteResourceUri.ToString(), "absoluteResourceUri");

            // Opened read-only and shared for reading. Only file URIs use these settings.
            return await IOHelper.GetUriAsync(absoluteResourceUri, FileMode.Open, FileAccess.Read, FileShare.Read).ConfigureAwait(false);
        }

        private Uri GetAbsoluteUri(Uri resourceUri)
        {
            if (resourceUri == null)
            {
                return this.BaseUri;
            }
            else
            {
                // Relative URIs are combined with BaseUri. Unless external resources are allowed,
                // the result must lie under BaseUri; "../x.docx" is rejected. Combining drops the
                // base query, so it is appended again when the resource has none: base query
                // "?k=1" with "a.docx" gives "a.docx?k=1".
                Uri absoluteResourceUri = resourceUri.IsAbsoluteUri
                    ? resourceUri
                    : new Uri(BaseUri, resourceUri);

                //limit access to uri
                if (!AllowExternalResources && !BaseUri.IsBaseOf(absoluteResourceUri))
                    throw new ArgumentException("resourceUri is not 'below' the baseUri and AllowExternalResources is set to false", "resourceUri");

                //if a query string was contained in the base uri, preserve it
                absoluteResourceUri = !string.IsNullOrWhiteSpace(BaseUri.Query) &&
                                      string.IsNullOrWhiteSpace(absoluteResourceUri.Query)
                    ? new Uri(absoluteResourceUri.OriginalString + BaseUri.Query, UriKind.Absolute)
                    : absoluteResourceUri;

                return absoluteResourceUri;
            }
        }
    }
}
