using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.XPath;

namespace Zenveza.Api
{
    /// <summary>
    /// DocBuilder can merge a xml/json datasource with an MS Word template containing additional markup to generate a spcific document (MS Word, PDF, ...)
    /// </summary>
    public class DocBuilder : IDisposable
    {
        /// <summary>
        /// Free License is restricted to these many paragraphs over the full document (headers, footers and maindocument)
        /// </summary>
        public const int FREELICENSE_MAX_PARAGRAPHS = 15;

        /// <summary>
        /// Free License will wait at least 2000ms
        /// </summary>
        public const long FREELICENSE_MIN_DURATION_MS = 2000;

        private ResourceStream _template;
        private readonly ResourceProvider _resourceProvider;
        private bool _disposed;

        /// <summary>
        /// Constructor, uses an EmbeddedResourceProvider for resolving resources
        /// </summary>
        /// <param name="templateUriString">String uri used for loading the template</param>
        public DocBuilder(string templateUriString) : this(new Uri(templateUriString, UriKind.RelativeOrAbsolute), new EmbeddedResourceProvider())
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="templateUriString">String uri used for loading the template</param>
        /// <param name="resourceProvider">Resource provider that resolves the uri into Streams</param>
        public DocBuilder(string templateUriString, ResourceProvider resourceProvider) : this(new Uri(templateUriString, UriKind.RelativeOrAbsolute), resourceProvider)
        {
        }

        private readonly object _templateLock = new object();

        private DocBuilder(Uri templateUri, ResourceProvider resourceProvider)
        {
            _resourceProvider = resourceProvider;
            var resource = _resourceProvider.GetResource(templateUri);
            if (resource == null)
            {
                throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "Template with name {0} could not be loaded with ResourceProvider {1}.", templateUri, resourceProvider.GetType().Name), nameof(templateUri));

            }
            this._template = resource;
        }

        private DocBuilder(ResourceStream templateResource, ResourceProvider resourceProvider)
        {
            _resourceProvider = resourceProvider;
            this._template = templateResource;
        }

        /// <summary>
        /// async/await version of constructor, uses an EmbeddedResourceProvider for resolving resources
        /// </summary>
        /// <param name="templateUriString">String uri used for loading the template</param>
        /// <param name="provider">Optional: Resource provider that resolves the uri into Streams</param>
        /// <remarks>This static method is more or less a hack: it is 1:1 equal to the constructor above, but given that async constructors are forbidden...</remarks>
        public static DocBuilder ForTemplate(string templateUriString, ResourceProvider provider = null)
        {
            return ForTemplateAsync(templateUriString, provider).ConfigureAwait(false).GetAwaiter().GetResult();
        }

        /// <summary>
        /// async/await version of constructor, uses an EmbeddedResourceProvider for resolving resources
        /// </summary>
        /// <param name="templateUriString">String uri used for loading the template</param>
        /// <param name="provider">Optional: Resource provider that resolves the uri into Streams</param>
        public static Task<DocBuilder> ForTemplateAsync(string templateUriString, ResourceProvider provider = null)
        {
            return ForTemplateInternalAsync(new Uri(templateUriString, UriKind.RelativeOrAbsolute), provider);
        }

        private static async Task<DocBuilder> ForTemplateInternalAsync(Uri templateUri, ResourceProvider provider = null)
        {
            var resourceProvider = provider ?? new EmbeddedResourceProvider();
            var resource = await resourceProvider.GetResourceAsync(templateUri).ConfigureAwait(false);
            return new DocBuilder(resource, resourceProvider);
        }

        /// <summary>
        /// Destructor
        /// </summary>
        ~DocBuilder()
        {
            Dispose(false);
        }

        /// <summary>
        /// Start the build process
        /// </summary>
        /// <param name="data">Datasource payload</param>
        /// <param name="dataFormat">Flag indicating the format of the datasource</param>
        /// <param name="output">The output to write to</param>
        /// <param name="outputFormat">Desired output format</param>
        /// <param name="password">Password to apply to output doc</param>
        public void Build(Stream data, DataFormat dataFormat, Stream output, DocumentFileFormat outputFormat, string password)
        {
            BuildAsync(data, dataFormat, output, outputFormat, password).ConfigureAwait(false).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Start the build process
        /// </summary>
        /// <param name="data">Datasource payload</param>
        /// <param name="dataFormat">Flag indicating the format of the datasource</param>
        /// <param name="output">The output to write to</param>
        /// <param name="outputFormat">Desired output format</param>
        /// <param name="password">Password to apply to output doc</param>
        public Task BuildAsync(Stream data, DataFormat dataFormat, Stream output, DocumentFileFormat outputFormat, string password)
        {
            return BuildAsync(data, dataFormat, output, null, outputFormat, password);
        }

        /// <summary>
        /// Start the build process
        /// </summary>
        /// <param name="data">Datasource payload</param>
        /// <param name="dataFormat">Flag indicating the format of the datasource</param>
        /// <param name="output">The output to write to</param>
        /// <param name="outputFormat">Desired output format</param>
        public void Build(Stream data, DataFormat dataFormat, Stream output, DocumentFileFormat outputFormat)
        {
            BuildAsync(data, dataFormat, output, outputFormat).ConfigureAwait(false).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Start the build process
        /// </summary>
        /// <param name="data">Datasource payload</param>
        /// <param name="dataFormat">Flag indicating the format of the datasource</param>
        /// <param name="output">The output to write to</param>
        /// <param name="outputFormat">Desired output format</param>
        public Task BuildAsync(Stream data, DataFormat dataFormat, Stream output, DocumentFileFormat outputFormat)
        {
            return BuildAsync(data, dataFormat, output, null, outputFormat);
        }

        /// <summary>
        /// Start the build process
        /// </summary>
        /// <param name="data">Datasource payload</param>
        /// <param name="dataFormat">Flag indicating the format of the datasource</param>
        /// <param name="outputFormat">Desired output format</param>
        public async Task<Stream> BuildAsync(Stream data, DataFormat dataFormat = DataFormat.Json, DocumentFileFormat outputFormat = DocumentFileFormat.PDF)
        {
            var outputStream = new MemoryStream();

            await this.BuildAsync(data, dataFormat, outputStream, outputFormat).ConfigureAwait(false);

            return outputStream;
        }

        /// <summary>
        /// Start the build process
        /// </summary>
        /// <param name="data">Datasource payload</param>
        /// <param name="dataFormat">Flag indicating the format of the datasource</param>
        /// <param name="output">The output to write to</param>
        /// <param name="processingLog">Take the processinglog from the buildprocess</param>
        /// <param name="outputFormat">Desired output format</param>
        /// <param name="password">password to apply to output doc</param>
        public void Build(Stream data, DataFormat dataFormat, Stream output, ProcessingLog processingLog, DocumentFileFormat outputFormat, string password = null)
        {
            BuildAsync(data, dataFormat, output, processingLog, outputFormat, password).ConfigureAwait(false).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Start the build process
        /// </summary>
        /// <param name="data">Datasource payload</param>
        /// <param name="dataFormat">Flag indicating the format of the datasource</param>
        /// <param name="output">The output to write to</param>
        /// <param name="processingLog">Take the processinglog from the buildprocess</param>
        /// <param name="outputFormat">Desired output format</param>
        /// <param name="password">password to apply to output doc</param>
        public async Task BuildAsync(Stream data, DataFormat dataFormat, Stream output, ProcessingLog processingLog, DocumentFileFormat outputFormat, string password = null)
        {
            //check arguments
            if (data == null)
                throw new ArgumentNullException(nameof(data));
            if (!data.CanRead)
                throw new ArgumentException("data-stream cannot be read (write only?)", nameof(data));

            Stream dataXmlStream = null;//the xml-datastream (either `data` or from json)
            var dataXmlStreamIsSelfPrepared = false;
            if (dataFormat == DataFormat.Xml)//the incoming can directly be used
            {
                dataXmlStream = data;
            }
            else if (dataFormat == DataFormat.Json)//some loading and conversion is needed
            {
                try
                {
                    string sJson = null;
                    //read data
                    using (var sr = new StreamReader(data))
                    {
                        sJson = await sr.ReadToEndAsync().ConfigureAwait(false);
                    }
                    //convert from json to xml
                    var docDataAsXml = JsonConvert.DeserializeXmlNode(sJson, "root", false);
                    XmlNode dataNodeForXpath = docDataAsXml.DocumentElement;
                    //if root has only one childnode: take that instead.
                    if (dataNodeForXpath.FirstChild == dataNodeForXpath.LastChild)
                        dataNodeForXpath = dataNodeForXpath.FirstChild;
                    //take outerxml-string
                    var dataXml = dataNodeForXpath.OuterXml;
                    //create memory-stream with the data
                    dataXmlStream = new MemoryStream();
                    var sw = new StreamWriter(dataXmlStream, System.Text.Encoding.UTF8);
                    await sw.WriteAsync(dataXml).ConfigureAwait(false);
                    await sw.FlushAsync().ConfigureAwait(false);
                    dataXmlStream.Seek(0, SeekOrigin.Begin);

                    dataXmlStreamIsSelfPrepared = true;
                }
                catch (Exception ex)
                {
                    throw new TemplateProcessingException(Types.FaultType.DataFormatInvalid, ex);
                }
            }

            XPathNavigator data_navigator = null; //the xpath-navigator containing the datasource
            try
            {
                var nameTable = new NameTable();
                new lanraVikXsltContext(nameTable, null);
                XmlReaderSettings settings = new XmlReaderSettings() { NameTable = nameTable };

                var data_document = new XPathDocument(XmlReader.Create(dataXmlStream, settings));
                data_navigator = data_document.CreateNavigator();
            }
            catch (Exception ex)
            {
                throw new TemplateProcessingException(Types.FaultType.DataFormatInvalid, ex);
            }
            finally
            {
                //close dataXmlStream if it was self-prepared
                if (dataXmlStreamIsSelfPrepared)
                    dataXmlStream.Dispose();
            }

            //build the document
            await BuildAsync(data_navigator, output, processingLog, outputFormat, password).ConfigureAwait(false);
        }

        private async Task BuildAsync(XPathNavigator dataNavigator, Stream output, ProcessingLog processingLog, DocumentFileFormat outputFormat, string password)
        {
            if (dataNavigator == null)
                throw new ArgumentNullException(nameof(dataNavigator));
            if (output == null)
                throw new ArgumentNullException(nameof(output));
            if (!output.CanWrite)
                throw new ArgumentException($"{nameof(output)}-stream is read only", nameof(output));

            //native formats need no conversion license
            var isNativeFormat = outputFormat == DocumentFileFormat.DOCX || outputFormat == DocumentFileFormat.Word;

            //Check License
            if (License.Current == null)
                throw new InvalidOperationException("No license applied");
            if (!isNativeFormat && License.Current.NativeFormatOnly)
                throw new ArgumentOutOfRangeException(nameof(outputFormat), "Unlicensed outputformat selected: " + outputFormat.ToString());

            var sw = Stopwatch.StartNew();

            using (var docIn = await _template.CreateStreamAsync().ConfigureAwait(false))
            {
                //placement of the templateconfig
                TemplateConfig tplConfig;
                ConcurrentBag<ProcessingLogLine> processingLogLines;
                BuildOptions buildOptions;

                tplConfig = _template.TplConfig ?? new TemplateConfig();
                processingLogLines = processingLog != null ? new ConcurrentBag<ProcessingLogLine>() : null;
                buildOptions = new BuildOptions();
                buildOptions.Data = dataNavigator;
                buildOptions.ProcessingLog = processingLogLines;
                buildOptions.ValidatePackage = false;
                buildOptions.RenderCulture = new CultureInfo(tplConfig.Culture);
                buildOptions.Namespaces = tplConfig.Namespaces;
                //add 'd' namespace if not already existing
                this.AddDataRootNamespace(buildOptions.Namespaces, buildOptions.Data);

                //process the template
                using (var p = new lanraVikTemplateProcessor(_resourceProvider))
                {
                    //ResourceUri events
                    p.ResourceUriResolve += (sender, args) => new Uri(this._template.AbsoluteUri, new Uri(args.ResourceUri, UriKind.RelativeOrAbsolute));
                    //Process template
                    var s = new DocumentFormat.OpenXml.Packaging.OpenSettings() { AutoSave = false, MaxCharactersInPart = 0 };    //no limit on the size of a part
                    using (var doc = DocumentFormat.OpenXml.Packaging.WordprocessingDocument.Open(docIn, true, s))
                    {
                        try
                        {
                            p.ProcessWordprocessingDocument(doc, buildOptions);

                            //Check the create docx's for compliance with the Free License constraints
                            if (License.Current.Free)
                            {
                                CheckFreeLicenseLimitations(doc);

                                //Make sure the process took at least 2 secs
                                if (sw.ElapsedMilliseconds < FREELICENSE_MIN_DURATION_MS)
                                {
                                    var sleeptime = FREELICENSE_MIN_DURATION_MS - sw.ElapsedMilliseconds;
                                    if (sleeptime > 0)
                                        Thread.Sleep((int)sleeptime);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            throw new TemplateProcessingException(ex);
                        }
                        finally
                        {
                            //add to the processing log - if needed
                            if (processingLog != null && processingLogLines != null)
                                processingLog.AddRange(processingLogLines.Take(1000).Reverse());
                        }
                    }
                }

                docIn.Seek(0, SeekOrigin.Begin);
                await docIn.CopyToAsync(output).ConfigureAwait(false);
                output.Seek(0, SeekOrigin.Begin);
                var convertedStream = DocConv.ConvertFileFormat(output, outputFormat, password);
                if (convertedStream != output)
                {
                    output.Seek(0, SeekOrigin.Begin);
                    await convertedStream.CopyToAsync(output).ConfigureAwait(false);
                    output.SetLength(convertedStream.Length);
                    convertedStream.Dispose();
                    output.Seek(0, SeekOrigin.Begin);
                }
            }
        }

        private void CheckFreeLicenseLimitations(DocumentFormat.OpenXml.Packaging.WordprocessingDocument doc)
        {
            //Check for free-license (15 paragraphs)
            int paragraphCount = 0;

            //h+f
            doc.MainDocumentPart.HeaderParts.ToList().ForEach(p =>
            {
                paragraphCount += p.RootElement.Descendants<DocumentFormat.OpenXml.Wordprocessing.Paragraph>().Count();
            });
            doc.MainDocumentPart.FooterParts.ToList().ForEach(p =>
            {
                paragraphCount += p.RootElement.Descendants<DocumentFormat.OpenXml.Wordprocessing.Paragraph>().Count();
            });

            //maindoc
            paragraphCount += doc.MainDocumentPart.RootElement.Descendants<DocumentFormat.OpenXml.Wordprocessing.Paragraph>().Count();
            //if doc has to many paragraphs(for the free license), abort
            if (paragraphCount > FREELICENSE_MAX_PARAGRAPHS)
                throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, "Sorry, but the free license is limited to total of {0} paragraphs (headers, footers and maindocument). The generated document contains {1} paragraphs.", FREELICENSE_MAX_PARAGRAPHS, paragraphCount));
        }

        /// <summary>
        /// Add a root 'd' namespace (for xpath binding) from the first datasource element if not already exising
        /// </summary>
        private bool AddDataRootNamespace(Dictionary<string, string> namespaces, XPathNavigator data)
        {
            if (!namespaces.ContainsKey("d"))
            {
                //get namespace from root
                string dataNs = null;
                if (data.NodeType == XPathNodeType.Root)
                {
                    data.MoveToChild(XPathNodeType.Element);
                    dataNs = data.NamespaceURI;
                    data.MoveToRoot();
                }
                else
                {
                    dataNs = data.NamespaceURI;
                }
                //if valid value and not already in there..
                if (!string.IsNullOrWhiteSpace(dataNs) && !namespaces.ContainsValue(dataNs))
                {
                    namespaces.Add("d", dataNs);
                    return true;
                }
            }
            return false;
        }

        #region IDisposable Members

        protected virtual void Dispose(bool disposing)
        {
            if (!this._disposed)
            {
                if (disposing)
                {
                    GC.SuppressFinalize(this);
                    ((IDisposable)this._template).Dispose();
                    this._template = null;
                }

                this._disposed = true;
            }
        }

        void IDisposable.Dispose()
        {
            Dispose(true);
        }

        #endregion
    }
}
