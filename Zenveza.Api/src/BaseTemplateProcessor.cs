/*
 * Runs a Word document through three passes (pre-process, process, post-process), and each pass
 * visits every header part, then every footer part, then the main document part. In each pass it
 * calls overridable hooks that are empty here, so subclasses supply all the real work.
 * Document-level hooks come first in the pre-process pass and last in the post-process pass.
 * Schema validation is optional and runs only after all three passes. Resolving resource URIs is
 * handed to the ResourceUriResolve event when anything subscribes to it.
 */
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Validation;

namespace Zenveza.Api
{
    /// <summary>
    /// Subclasses change behaviour only by overriding hooks; the public entry point decides the
    /// order in which they run.
    /// </summary>
    internal abstract class BaseTemplateProcessor : IDisposable
    {
        #region Ctor & Dtor
        /// <summary>
        /// Set by the first Dispose call so that any later call does nothing.
        /// </summary>
        bool _disposed;
        /// <summary>
        /// Passed in by the constructor and kept for subclasses; no member of this class reads it.
        /// </summary>
        protected readonly ResourceProvider _resourceProvider;

        public BaseTemplateProcessor(ResourceProvider resourceProvider)
        {
            this._resourceProvider = resourceProvider;
        }

        /// <summary>
        /// The base Dispose(bool) frees nothing here; called from the finalizer, it only sets the
        /// disposed flag.
        /// </summary>
        ~BaseTemplateProcessor()
        {
            Dispose(false);
        }
        #endregion

        /// <summary>
        /// Every pre-process hook on every part finishes before any process hook runs. Validation
        /// looks at the package after post-processing, so it checks the final content. When
        /// ValidatePackage is false, no check is made.
        /// </summary>
        public void ProcessWordprocessingDocument(WordprocessingDocument doc, BuildOptions options)
        {
            PreProcess(doc, options);
            Process(doc, options);
            PostProcess(doc, options);

            if (options.ValidatePackage)
            {
                ValidateWordprocessingDocument(doc);
            }
        }

        /// <summary>
        /// Collects every validation error into one message and throws only if there was at least
        /// one, so a valid package returns without a sound. Each error adds its part URI, XPath,
        /// error type and description.
        /// </summary>
        protected virtual void ValidateWordprocessingDocument(WordprocessingDocument doc)
        {
            StringBuilder sbValMsg = new StringBuilder("Package validation errors/warnings:");
            bool blnRaiseExc = false;

            // Checks the package against the Office 2013 schema rules.
            var validator = new OpenXmlValidator(FileFormatVersions.Office2013); //Office 2013
            foreach (var errInfo in validator.Validate(doc))
            {
                blnRaiseExc = true;
                sbValMsg.AppendLine(string.Format(CultureInfo.InvariantCulture, "{0} (xpath: {1}): [{2}] {3}", errInfo.Part.Uri, errInfo.Path.XPath, errInfo.ErrorType, errInfo.Description));
            }

            if (blnRaiseExc)
                throw new InvalidDataException(sbValMsg.ToString());
        }

        /// <summary>
        /// Event fired when a part wants to resolve an Uri to another resource
        /// </summary>
        public event ResolveResourceUriEventHandler ResourceUriResolve;

        /// <summary>
        /// Creates the absolute uri for the given relative resource Uri, by invoking the ResourceUriResolve-event.
        /// </summary>
        /// <param name="resourceUri"></param>
        /// <returns></returns>
        protected Uri OnResourceUriResolve(string resourceUri)
        {
            // With no subscriber, the string is parsed as a relative-or-absolute Uri unchanged.
            // With several subscribers, the multicast invocation returns the last handler's Uri.
            // DocBuilder's handler resolves the string against the template's absolute URI.
            if (this.ResourceUriResolve != null)
                return this.ResourceUriResolve(this, new ResolveResourceUriEventArgs(resourceUri));
            else
                return new Uri(resourceUri, UriKind.RelativeOrAbsolute);
        }



        /// <summary>
        /// Runs once, before any part-level pre-process hook.
        /// </summary>
        protected virtual void PreProcessWordprocessingDocument(WordprocessingDocument doc, BuildOptions options)
        {
        }

        /// <summary>
        /// Called once for each header and footer part, then for the main document part.
        /// </summary>
        protected virtual void PreProcessOpenXmlPart(WordprocessingDocument doc, OpenXmlPart part, BuildOptions options)
        {
        }


        /// <summary>
        /// Empty in the base class. It receives the element together with its namespace URI,
        /// element name and custom XML properties.
        /// </summary>
        protected virtual void PreProcessCustomXmlElement(WordprocessingDocument doc, OpenXmlPart part, OpenXmlCompositeElement element, string namespaceUri, string elementName, CustomXmlProperties properties, BuildOptions options)
        {
        }

        #region Process
        /// <summary>
        /// Called for each part in the same header, footer, main order as the other passes.
        /// </summary>
        protected virtual void ProcessOpenXmlPart(WordprocessingDocument doc, OpenXmlPart part, BuildOptions options)
        {
        }

        private delegate void ProcessCustomXmlDelegate(WordprocessingDocument doc, OpenXmlPart part, OpenXmlCompositeElement element, string namespaceUri, string elementName, CustomXmlProperties properties, BuildOptions options);

        protected virtual void ProcessCustomXmlElement(WordprocessingDocument doc, OpenXmlPart part, OpenXmlCompositeElement element, string namespaceUri, string elementName, CustomXmlProperties properties, BuildOptions options)
        {
        }

        #endregion

        /// <summary>
        /// Called for each part after every process hook has finished.
        /// </summary>
        protected virtual void PostProcessOpenXmlPart(WordprocessingDocument doc, OpenXmlPart part, BuildOptions options)
        {

        }

        protected virtual void PostProcessCustomXmlElement(WordprocessingDocument doc, OpenXmlPart part, OpenXmlCompositeElement element, string namespaceUri, string elementName, CustomXmlProperties properties, BuildOptions options)
        {

        }

        /// <summary>
        /// Runs once, after the post-process hook of the main document part.
        /// </summary>
        protected virtual void PostProcessWordprocessingDocument(WordprocessingDocument doc, BuildOptions options)
        {
        }

        /// <summary>
        /// The part lists are copied with ToList, so each loop walks a snapshot, and a part added
        /// by a hook is not visited in this pass.
        /// </summary>
        private void PreProcess(WordprocessingDocument doc, BuildOptions options)
        {
            PreProcessWordprocessingDocument(doc, options);

            var hdrparts = doc.MainDocumentPart.HeaderParts.ToList();
            for (int i = 0; i < hdrparts.Count; i++)
            {
                var part = hdrparts[i];

                PreProcessOpenXmlPart(doc, part, options);
            }

            var ftrparts = doc.MainDocumentPart.FooterParts.ToList();
            for (int i = 0; i < ftrparts.Count; i++)
            {
                var part = ftrparts[i];

                PreProcessOpenXmlPart(doc, part, options);
            }


            // The main document part always comes after all headers and footers.
            PreProcessOpenXmlPart(doc, doc.MainDocumentPart, options);
        }

        /// <summary>
        /// Unlike the other two passes, this one has no document-level hook.
        /// </summary>
        private void Process(WordprocessingDocument doc, BuildOptions options)
        {
            var hdrparts = doc.MainDocumentPart.HeaderParts.ToList();
            for (int i = 0; i < hdrparts.Count; i++)
            {
                var part = hdrparts[i];

                ProcessOpenXmlPart(doc, part, options);
            }

            var ftrparts = doc.MainDocumentPart.FooterParts.ToList();
            for (int i = 0; i < ftrparts.Count; i++)
            {
                var part = ftrparts[i];

                ProcessOpenXmlPart(doc, part, options);
            }

            ProcessOpenXmlPart(doc, doc.MainDocumentPart, options);
        }


        private void PostProcess(WordprocessingDocument doc, BuildOptions options)
        {
            var hdrparts = doc.MainDocumentPart.HeaderParts.ToList();
            for (int i = 0; i < hdrparts.Count; i++)
            {
                var part = hdrparts[i];

                PostProcessOpenXmlPart(doc, part, options);
            }

            var ftrparts = doc.MainDocumentPart.FooterParts.ToList();
            for (int i = 0; i < ftrparts.Count; i++)
            {
                var part = ftrparts[i];

                PostProcessOpenXmlPart(doc, part, options);
            }


            PostProcessOpenXmlPart(doc, doc.MainDocumentPart, options);

            // The last step of the whole pipeline before optional validation.
            PostProcessWordprocessingDocument(doc, options);
        }

        #region IDisposable Members

        /// <summary>
        /// SuppressFinalize runs only on the explicit path, so the finalizer no longer runs after
        /// Dispose. A second call is skipped by the flag.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this._disposed)
            {
                if (disposing)
                {
                    GC.SuppressFinalize(this);
                }

                this._disposed = true;
            }
        }

        /// <summary>
        /// Explicit interface implementation: it can be reached only through an IDisposable
        /// reference, for example a using statement.
        /// </summary>
        void IDisposable.Dispose()
        {
            Dispose(true);
        }

        #endregion
    }
}
