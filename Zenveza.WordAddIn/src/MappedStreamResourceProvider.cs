using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Zenveza.Api;

namespace Zenveza.WordAddIn
{
    /// <summary>
    /// A resource provider that serves mapped URIs (e.g. the open template) from streams held in
    /// memory and loads every other resource as ResourceProvider does, also outside its base URI.
    /// </summary>
    internal class MappedStreamResourceProvider : ResourceProvider
    {
        private readonly Dictionary<Uri, Stream> _streams = new Dictionary<Uri, Stream>();

        public MappedStreamResourceProvider(Uri baseUri) : base(baseUri, true)
        {
        }

        /// <summary>
        /// Requests for the URI get a copy of the stream's whole content from now on.
        /// </summary>
        public void MapStream(Uri resourceUri, Stream stream)
        {
            _streams[resourceUri] = stream;
        }

        public override Task<ResourceStream> GetResourceAsync(Uri resourceUri, Stream resourceStream)
        {
            Stream mapped;
            if (resourceStream == null && resourceUri != null && _streams.TryGetValue(resourceUri.IsAbsoluteUri ? resourceUri : new Uri(BaseUri, resourceUri), out mapped))
            {
                var copy = new MemoryStream();
                mapped.Seek(0, SeekOrigin.Begin);
                mapped.CopyTo(copy);
                copy.Seek(0, SeekOrigin.Begin);
                resourceStream = copy;
            }

            return base.GetResourceAsync(resourceUri, resourceStream);
        }
    }
}
