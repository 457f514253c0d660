using System;
using System.IO;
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
        private readonly string _asmName;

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
        public EmbeddedResourceProvider(Assembly asmResources, bool allowExternalResources) : base(new Uri("emb://" + (asmResources ?? throw new ArgumentNullException(nameof(asmResources))).GetName().Name + "/", UriKind.Absolute), allowExternalResources)
        {
            if (asmResources == null)
                throw new ArgumentNullException(nameof(asmResources));

            _asmResources = asmResources;
            _asmName = _asmResources.GetName().Name;
        }

        /// <summary>
        /// Opens the resource from the assembly when it lies below the base uri and the assembly holds it
        /// </summary>
        /// <param name="absoluteResourceUri">absolute Uri</param>
        protected override async Task<Stream> GetResourceStreamAsync(Uri absoluteResourceUri)
        {
            //determine resourcename & check if it's really an internal resource and check if we can get it from the assembly
            if (this.BaseUri.IsBaseOf(absoluteResourceUri))
            {
                var relUri = this.BaseUri.MakeRelativeUri(absoluteResourceUri);
                var resStream = _asmResources.GetManifestResourceStream(_asmName + "." + relUri.OriginalString.Replace('/', '.'));
                if (resStream != null)
                    return resStream;
            }

            return await base.GetResourceStreamAsync(absoluteResourceUri).ConfigureAwait(false);
        }
    }
}
