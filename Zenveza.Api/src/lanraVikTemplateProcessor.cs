/*
 * Fills a Word document's OpenXML parts by running each part's XML through an XSLT stylesheet. The
 * stylesheet is compiled once from an embedded resource and shared by all instances. The data
 * navigator is passed as the stylesheet parameter "data". An XsltExtensions object, built per
 * part, is registered under a URN so the stylesheet can call it. The transformed XML replaces the
 * part's content. PostProcessOpenXmlPart then runs WordOOXMLHelper passes over the same part.
 */
using System;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Xsl;
using DocumentFormat.OpenXml.Packaging;
using System.Net;
using System.IO;

namespace Zenveza.Api
{
    /// <summary>
    /// Contains all functions for processing templates with <b>lanraVik</b>.
    /// </summary>
    /// <remarks>
    /// This should be the default processor used.
    /// </remarks>
    internal class lanraVikTemplateProcessor : BaseTemplateProcessor
    {
        /// <summary>
        /// This is shared across all instances and threads, and it is filled lazily by the
        /// Transform property.
        /// </summary>
        static XslCompiledTransform _cachedTransform = null;
        static readonly object _cachedTransformLock = new object();

        public lanraVikTemplateProcessor(ResourceProvider resourceProvider) : base(resourceProvider)
        {
        }

        /// <summary>
        /// When an instance is collected without being disposed, this runs the base class's
        /// Dispose(bool) with false.
        /// </summary>
        ~lanraVikTemplateProcessor()
        {
            Dispose(false);
        }

        protected override void ProcessOpenXmlPart(WordprocessingDocument doc, OpenXmlPart part, BuildOptions options)
        {
            // This resolver is handed to the transform for resources the stylesheet loads at run
            // time. For network URIs it sends the process's default credentials.
            XmlResolver resolver = new XmlUrlResolver();
            resolver.Credentials = CredentialCache.DefaultCredentials;

            // A new extension object is built for each part and is disposed once that part has
            // been rewritten.
            using (var xsltExtensions = new XsltExtensions(doc, part, options.RenderCulture, this.OnResourceUriResolve, this._resourceProvider, options.Namespaces, options.ProcessingLog))
            {
                XsltArgumentList xsltArgs = new XsltArgumentList();
                xsltArgs.AddExtensionObject("urn:lanravik.api.xsltextensions", xsltExtensions);

                // The empty navigator is written back into options. Any later part processed with
                // the same options therefore reuses it, and the "data" parameter always has a node
                // to bind.
                if (options.Data == null)
                {
                    options.Data = new XmlDocument().CreateNavigator(); //empty doc
                }
                xsltArgs.AddParam("data", string.Empty, options.Data);

                MemoryStream ms = null;
                XmlReader reader = null;
                try
                {
                    using (ms = new MemoryStream())
                    {
                        // CloseInput makes the reader close the part stream it was given when the
                        // reader is disposed.
                        using (reader = System.Xml.XmlReader.Create(
                            part.GetStream(FileMode.Open, FileAccess.Read),
                            new XmlReaderSettings()
                            {
                                CloseInput = true
                            }))
                        {
                            XmlWriterSettings writerSettings = new XmlWriterSettings();
                            // The writer is never disposed, so the Flush below is what pushes its
                            // buffered output into ms before ms is read.
                            var writer = XmlWriter.Create(ms, writerSettings);

                            this.Transform.Transform(reader, xsltArgs, writer, resolver);
                            writer.Flush();
                        }

                        // Writing left ms at its end. FeedData reads from the current position, so
                        // without this seek the part would be fed no data.
                        ms.Seek(0, SeekOrigin.Begin);
                        part.FeedData(ms);
                        // Re-parses the part so that its loaded root element matches the bytes
                        // just fed in.
                        part.RootElement.Reload();
                    }
                }
                catch (Exception ex)
                {
                    // Unwraps to the innermost exception. For a chain A wrapping B wrapping C, C
                    // is thrown, so an error raised inside an extension call is seen directly
                    // rather than as the transform's wrapper.
                    if (ex.InnerException != null)
                    {
                        Exception curEx = ex;
                        while (curEx.InnerException != null)
                            curEx = curEx.InnerException;
                        throw curEx;
                    }
                    else
                        throw;
                }
            }
        }

        protected override void PostProcessOpenXmlPart(WordprocessingDocument doc, OpenXmlPart part, BuildOptions options)
        {
            // The part is fixed up in this order: CR/LF handling first, then the passes for
            // bookmarks, document properties and picture drawing properties.
            WordOOXMLHelper.FixCrLf(part);

            WordOOXMLHelper.MakeUnique_Bookmarks(part);
            WordOOXMLHelper.MakeUnique_DocProperties(part);
            WordOOXMLHelper.MakeUnique_Pictures_NonVisualDrawingProperties(part);
        }

        /// <summary>
        /// Double-checked locking ensures the stylesheet is loaded and compiled only once.
        /// XsltSettings(true, true) enables the document() function and embedded script. Load
        /// receives a null resolver, so xsl:import and xsl:include in the stylesheet are not
        /// resolved.
        /// </summary>
        private XslCompiledTransform Transform
        {
            get
            {
                if (_cachedTransform == null)
                {
                    lock (_cachedTransformLock)
                    {
                        if (_cachedTransform == null)
                        {
                            lock (_cachedTransformLock)
                            {
                                // The stylesheet is an embedded resource named after this
                                // namespace, e.g. "Zenveza.Api.XmlQueryProcessor.xslt".
                                XPathDocument doc = new XPathDocument(
                                   System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(string.Format("{0}.XmlQueryProcessor.xslt", typeof(lanraVikTemplateProcessor).Namespace))
                                );
                                var transform = new XslCompiledTransform(false);

                                XsltSettings settings = new XsltSettings(true, true);
                                transform.Load(doc, settings, null);

                                _cachedTransform = transform;
                            }
                        }
                    }
                }

                return _cachedTransform;
            }
        }
    }
}
