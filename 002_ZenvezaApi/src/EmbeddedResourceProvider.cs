using System;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace Zenveza.Api
{
    /// <summary>
    /// Provides resources loaded as embedded resources in the 
    /// </summary>
    public class EmbeddedResourceProvider : ResourceProvider
    {
        private readonly Assembly _asmResources;
        private readonly string _asmPath;

        /// <summary>
        /// Ctor -- assumes that resources are loaded from the entry-assembly
        /// </summary>
        public EmbeddedResourceProvider() : this(Assembly.GetEntryAssembly()) { }

        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="asmResources">assembly on which resources are taken</param>
        public EmbeddedResourceProvider(Assembly asmResources) : this(asmResources, true) { }

        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="asmResources">assembly on which resources are taken</param>
        /// <param name="allowExternalResources">bool that determines if it is allowed to reference external resources</param>
        public EmbeddedResourceProvider(Assembly asmResources, bool allowExternalResources) : base(new Uri("emb://" + asmResources.GetName().Name + "/", UriKind.Absolute), allowExternalResources)
        {
            if (asmResources == null)
                throw new ArgumentNullException(nameof(asmResources));

            _asmResources = asmResources;
            _asmPath = _asmResources.GetName().Name;
        }

        /// <summary>
        /// Creates a new async-stream for the given resource
        /// </summary>
        /// <param name="resourceUri">absolute or relative Uri</param>
        public override async Task<ResourceStream> GetResourceAsync(Uri resourceUri)
        {
            //determine resourcename & check if it's really an internal resource and check if we can get it from the assembly
            if (!resourceUri.IsAbsoluteUri || this.BaseUri.IsBaseOf(resourceUri))
            {
                var relUri = resourceUri.IsAbsoluteUri ? this.BaseUri.MakeRelativeUri(resourceUri) : resourceUri;

                var resName = _asmPath + (relUri.OriginalString[0] == '/' ? string.Empty : ".") + relUri.OriginalString.Replace('/', '.');
                var resStream = _asmResources.GetManifestResourceStream(resName);

                if (resStream != null)
                {
                    return await base.GetResourceAsync(resourceUri, resStream).ConfigureAwait(false);
                }
            }

            return await base.GetResourceAsync(resourceUri).ConfigureAwait(false);
        }

    }
}
