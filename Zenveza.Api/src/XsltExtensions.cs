/*
 * Supplies functions that an XSLT transform calls while filling a Word (Open XML) document: they
 * run data queries against the current context node, format values for a culture, and replace
 * picture placeholders with images or generated barcodes. Select and Evaluate turn either an XPath
 * or a simple name query into an expression, run it through GetNodeSet or GetNodeValue with the
 * configured prefixes, and record each outcome in the processing log bag. The image methods copy
 * the placeholder drawing XML, add a new image part to _part under a fresh relationship id, point
 * the blip's r:embed at that id and return a navigator over the copy. The log bag and the target
 * part belong to the caller, so log lines and image parts accumulate there across calls.
 */
namespace Zenveza.Api
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Xml;
    using System.Xml.XPath;

    using DocumentFormat.OpenXml.Packaging;

    using GemBox.Document;

    using ZXing;
    using ZXing.Common;

    /// <summary>
    /// Holds the document, target part, culture, resolver, provider, prefix map and log bag that
    /// the caller passes in; the constructor only stores them.
    /// </summary>
    internal class XsltExtensions : IDisposable
    {
        /// <summary>
        /// Base64 image data that ReplaceDrawingBlipWithBase64Stream decodes in place of a blank
        /// argument.
        /// </summary>
        const string BLANK_IMG_B64 = "/9j/4AAQSkZJRgABAQEAYABgAAD/2wBDAAIBAQIBAQICAgICAgICAwUDAwMDAwYEBAMFBwYHBwcGBwcICQsJCAgKCAcHCg0KCgsMDAwMBwkODw0MDgsMDAz/2wBDAQICAgMDAwYDAwYMCAcIDAwMDAwMDAwMDAwMDAwMDAwMDAwMDAwMDAwMDAwMDAwMDAwMDAwMDAwMDAwMDAwMDAz/wAARCAABAAEDASIAAhEBAxEB/8QAHwAAAQUBAQEBAQEAAAAAAAAAAAECAwQFBgcICQoL/8QAtRAAAgEDAwIEAwUFBAQAAAF9AQIDAAQRBRIhMUEGE1FhByJxFDKBkaEII0KxwRVS0fAkM2JyggkKFhcYGRolJicoKSo0NTY3ODk6Q0RFRkdISUpTVFVWV1hZWmNkZWZnaGlqc3R1dnd4eXqDhIWGh4iJipKTlJWWl5iZmqKjpKWmp6ipqrKztLW2t7i5usLDxMXGx8jJytLT1NXW19jZ2uHi4+Tl5ufo6erx8vP09fb3+Pn6/8QAHwEAAwEBAQEBAQEBAQAAAAAAAAECAwQFBgcICQoL/8QAtREAAgECBAQDBAcFBAQAAQJ3AAECAxEEBSExBhJBUQdhcRMiMoEIFEKRobHBCSMzUvAVYnLRChYkNOEl8RcYGRomJygpKjU2Nzg5OkNERUZHSElKU1RVVldYWVpjZGVmZ2hpanN0dXZ3eHl6goOEhYaHiImKkpOUlZaXmJmaoqOkpaanqKmqsrO0tba3uLm6wsPExcbHyMnK0tPU1dbX2Nna4uPk5ebn6Onq8vP09fb3+Pn6/9oADAMBAAIRAxEAPwD9/KKKKAP/2Q==";

        /// <summary>
        /// Optional hook; when it is null, OnResourceUriResolve builds the Uri straight from the
        /// string.
        /// </summary>
        ResolveResource _resolveResourceUri;
        private readonly ResourceProvider _resourceProvider;
        /// <summary>
        /// Prefix-to-namespace map added to each query context by InitializeNamespaceManager; a
        /// null map adds no prefixes.
        /// </summary>
        Dictionary<string, string> _namespaces;
        bool _disposed;
        /// <summary>
        /// Culture used for output text in FormatString, while input values are always parsed with
        /// the invariant culture.
        /// </summary>
        CultureInfo _renderCulture;
        WordprocessingDocument _doc;
        /// <summary>
        /// Part that receives each new image part, and so the part on which the new relationship
        /// ids are created.
        /// </summary>
        OpenXmlPart _part;
        /// <summary>
        /// Shared bag that LogProcessResult appends to; when it is null, nothing is logged.
        /// </summary>
        ConcurrentBag<ProcessingLogLine> _processingLog;

        public XsltExtensions(WordprocessingDocument doc, OpenXmlPart part, CultureInfo renderCulture, ResolveResource resolveResourceUri, ResourceProvider resourceProvider, Dictionary<string, string> namespaces, ConcurrentBag<ProcessingLogLine> processingLog)
        {
            _doc = doc;
            _part = part;
            _renderCulture = renderCulture;
            _resolveResourceUri = resolveResourceUri;
            _resourceProvider = resourceProvider;
            _namespaces = namespaces;
            _processingLog = processingLog;
        }

        /// <summary>
        /// Runs only when Dispose was not called, since Dispose(true) suppresses finalization.
        /// </summary>
        ~XsltExtensions()
        {
            Dispose(false);
        }

        Uri OnResourceUriResolve(string resourceUri)
        {
            if (_resolveResourceUri != null)
                return _resolveResourceUri(resourceUri);
            // RelativeOrAbsolute accepts both relative paths and absolute uris, so a relative
            // string does not throw here.
            return new Uri(resourceUri, UriKind.RelativeOrAbsolute);
        }

        string MakeXPathExpressionFromSimpleExpression(string simplePathExpression)
        {
            // A blank query gives an empty expression, which GetNodeSet and GetNodeValue then
            // reject with ArgumentNullException.
            if (String.IsNullOrWhiteSpace(simplePathExpression))
                return string.Empty;
            // Path separators are refused because only a single name is matched.
            if (simplePathExpression.Contains('/') || simplePathExpression.Contains('\\'))
                throw new ArgumentException("Illegal characters in non-xpath query", nameof(simplePathExpression));

            NodeType nodeType = NodeType.Unspecified;
            // Only the first character is checked; a recognised marker is removed below so the
            // rest is the bare name.
            switch (simplePathExpression[0])
            {
                case '*':
                    nodeType = NodeType.Element; break;
                case '@':
                    nodeType = NodeType.Attribute; break;
            }
            if (nodeType != NodeType.Unspecified)
                simplePathExpression = simplePathExpression.Substring(1);

            int index = -1;
            int bracketStart = -1;
            // A trailing ']' marks an index; the text between the last '[' and the final ']' is
            // parsed with NumberStyles.None, so signs, spaces and separators fail.
            bool hasIndex = simplePathExpression.EndsWith("]", StringComparison.OrdinalIgnoreCase);
            if (hasIndex)
            {
                bracketStart = simplePathExpression.LastIndexOf('[');
                // Example: "item[3]" has its '[' at 4, so Substring(5, 7 - 6) yields "3", index
                // becomes 3 and the name "item". For "abc]" there is no '[', the substring is
                // "abc", parsing fails and the check below throws.
                if (!int.TryParse(simplePathExpression.Substring(bracketStart + 1, simplePathExpression.Length - (bracketStart + 2)), NumberStyles.None, CultureInfo.InvariantCulture, out index))
                    index = -1;
                else
                    simplePathExpression = simplePathExpression.Substring(0, bracketStart);
            }

            // Rejects an index that failed to parse or is zero, as in "a[x]" or "a[0]", and any
            // bracket left in the name, as in "a]b".
            if ((hasIndex && index <= 0) || (simplePathExpression.Contains('[') || simplePathExpression.Contains(']')))
            {
                throw new ArgumentException("Invalid index-specification in non-xpath query", nameof(simplePathExpression));
            }

            string indexExpression = index > 0 ? String.Format(CultureInfo.InvariantCulture, "[{0}]", index) : String.Empty;

            // XPath 1.0 has no lower-case function, so translate lowercases ASCII letters of
            // local-name(), and the name is lowercased to match; "Id" thus finds "ID" or "id".
            // local-name() ignores prefixes, so any namespace matches.
            string elementOrAttributeCondition = String.Format(CultureInfo.InvariantCulture, "translate(local-name(), 'ABCDEFGHJIKLMNOPQRSTUVWXYZ', 'abcdefghjiklmnopqrstuvwxyz') = '{0}'", simplePathExpression.ToLowerInvariant());
            // Attributes are looked for on the context node and all its descendants, while
            // elements are looked for only below the context node.
            string attributeXPath = String.Format(CultureInfo.InvariantCulture, "descendant-or-self::*[@*[{0}]]/@*[{0}]", elementOrAttributeCondition);
            string elementXPath = String.Format(CultureInfo.InvariantCulture, "descendant::*[{0}]", elementOrAttributeCondition);

            string final = null;
            switch (nodeType)
            {
                case NodeType.Attribute:
                    final = attributeXPath;
                    break;
                case NodeType.Element:
                    final = elementXPath;
                    break;
                case NodeType.Unspecified:
                    // Without a marker, element and attribute matches are joined with '|' into one
                    // node-set in document order.
                    final = String.Format(CultureInfo.InvariantCulture, "{0}|{1}", elementXPath, attributeXPath);
                    break;
                default:
                    throw new ArgumentException("Invalid non-xpath query specified", nameof(simplePathExpression));
            }
            // Parentheses make "[n]" pick the nth node of the whole result, not the nth match
            // under each parent.
            if (index > 0)
                final = String.Format(CultureInfo.InvariantCulture, "({0}){1}", final, indexExpression);

            return final;
        }

        /// <summary>
        /// Only simplePath "1" switches to the simple name syntax; any other value, including null
        /// or blank, treats expression as XPath. Both success and failure are logged before the
        /// result is returned or the error rethrown, and the logged query is the caller's text, not
        /// the generated XPath.
        /// </summary>
        public XPathNodeIterator Select(XPathNodeIterator context, int position, string expression, string simplePath, string elementName, string elementType)
        {
            if (context == null)
                throw new ArgumentNullException(nameof(context));
            if (String.IsNullOrWhiteSpace(expression))
                throw new ArgumentNullException(nameof(expression));

            string contextNodeName = null;
            bool useXpath = string.IsNullOrWhiteSpace(simplePath) || simplePath != "1";
            try
            {
                string expr = useXpath ? expression : MakeXPathExpressionFromSimpleExpression(expression);
                var result = GetNodeSet(context, position, expr, out contextNodeName);
                LogProcessResult(elementName, elementType, ProcessingResultType.Success, contextNodeName, expression, result, null);
                return result;
            }
            catch (Exception ex)
            {
                LogProcessResult(elementName, elementType, ProcessingResultType.Error, contextNodeName, expression, null, ex.ToString());
                // The first exception's full text goes into the message of a plain Exception
                // prefixed with the element name; it is not kept as an inner exception.
                throw new Exception(String.Format(CultureInfo.InvariantCulture, "{0}: Error selecting a nodeset using xpath: '{1}'. Details: {2}", elementName, expression, ex));
            }
        }

        /// <summary>
        /// Works like Select but returns whatever the XPath evaluation yields, such as a number,
        /// string, boolean or node iterator. Null or blank arguments are only checked in
        /// GetNodeValue, so they come out as the generic error below.
        /// </summary>
        public object Evaluate(XPathNodeIterator context, int position, string expression, string simplePath, string elementName, string elementType)
        {
            string contextNodeName = null;
            bool useXpath = string.IsNullOrWhiteSpace(simplePath) || simplePath != "1";
            try
            {
                string expr = useXpath ? expression : MakeXPathExpressionFromSimpleExpression(expression);
                var result = GetNodeValue(context, position, expr, out contextNodeName);
                LogProcessResult(elementName, elementType, ProcessingResultType.Success, contextNodeName, expression, result, null);
                return result;
            }
            catch (Exception ex)
            {
                string errorDetails = "Data Query error.";
                // An ArgumentNullException gets a hint about registering prefixes; only this text,
                // not the exception, reaches the log and the thrown message.
                if (ex is ArgumentNullException)
                {
                    errorDetails += "Make sure you register all used namespace prefixes. Also don't use the default prefix (d:) when the data document does not use namespaces.";
                }
                LogProcessResult(elementName, elementType, ProcessingResultType.Error, contextNodeName, expression, null, errorDetails);
                throw new Exception(String.Format(CultureInfo.InvariantCulture, "{0}: Error evaluating a nodeset using xpath: '{1}'. Details: {2}", elementName, expression, errorDetails));
            }
        }

        /// <summary>
        /// An iterator that is already positioned is used as is; otherwise MoveNext moves the
        /// caller's iterator to its first node. An empty set formats the empty string, which
        /// FormatString returns unchanged.
        /// </summary>
        public string FormatNode(XPathNodeIterator context, string formatType, string formatString)
        {
            if ((context.CurrentPosition > 0) || context.MoveNext())
                return FormatString(context.Current.Value, formatType, formatString);
            return FormatString(string.Empty, formatType, formatString);
        }

        /// <summary>
        /// Empty data returns empty, and a blank type or "Text" returns the data untouched. Types
        /// starting with "Numeric" or "DateTime" parse the data with the invariant culture and
        /// print it in the render culture. Unknown types, and data that fails to parse, both return
        /// the "?(unsupported format: ...)" marker.
        /// </summary>
        public string FormatString(string dataItem, string formatType, string formatString)
        {
            if (String.IsNullOrEmpty(dataItem))
                return String.Empty;
            if (String.IsNullOrWhiteSpace(formatType) || formatType == "Text")
                return dataItem;
            // Only a type ending in "Custom", such as "NumericCustom", uses formatString; every
            // other type derives its pattern below.
            string fs = formatType.EndsWith("Custom", StringComparison.OrdinalIgnoreCase) ? formatString : null;

            // Determine Type
            if (formatType.StartsWith("Numeric"))
            {
                if (fs == null)
                {
                    // example: "NumericInt32"
                    int prefixLength = "Numeric".Length;
                    // Example: "Numeric2" gives "N2", so "1234.5" prints as "1,234.50" in en-US;
                    // "NumericInt32" has a non-numeric suffix and keeps "N0".
                    fs = "N0";
                    int n = 0;
                    if (formatType.Length > prefixLength)
                    {
                        if (int.TryParse(formatType.Substring(prefixLength), out n))
                        {
                            fs = "N" + n.ToString(CultureInfo.InvariantCulture);
                        }
                    }
                }
                // NumberStyles.Any with the invariant culture accepts '.' as the decimal point and
                // ',' as the group separator.
                if (decimal.TryParse(dataItem, NumberStyles.Any, CultureInfo.InvariantCulture, out decimal dd))
                    return dd.ToString(fs, _renderCulture);
            }
            else if (formatType.StartsWith("DateTime"))
            {
                if (fs == null)
                {
                    // example: "DateTimeShort"
                    int prefixLength = "DateTime".Length;
                    // A bare "DateTime" leaves the pattern null, which DateTime.ToString treats as
                    // the general "G" pattern.
                    if (formatType.Length > prefixLength)
                    {
                        string dateStyle = formatType.Substring(prefixLength);
                        // The suffix is compared ignoring case; any suffix other than Short or
                        // Long, such as "DateTimeFull", gets "F".
                        if (dateStyle.Equals("Short", StringComparison.OrdinalIgnoreCase))
                            fs = "d";
                        else if (dateStyle.Equals("Long", StringComparison.OrdinalIgnoreCase))
                            fs = "D";
                        else
                            fs = "F";
                    }
                }
                // Data that does not parse as a date falls through to the unsupported marker, so
                // that marker also covers bad data.
                if (DateTime.TryParse(dataItem, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime dti))
                    return dti.ToString(fs, _renderCulture);
            }


            return "?(unsupported format: " + formatType + ")";
        }

        /// <summary>
        /// A null lock argument or "1" locks that side, and any other value unlocks it. The decoded
        /// bytes sit in a memory stream that is disposed once ReplaceDrawingBlipWithStream has
        /// copied them into the new image part.
        /// </summary>
        public XPathNavigator ReplaceDrawingBlipWithBase64Stream(XPathNodeIterator context, string base64Stream, string lockW, string lockH)
        {
            if (context == null)
                throw new ArgumentNullException(nameof(context));
            if (String.IsNullOrWhiteSpace(base64Stream))
                base64Stream = BLANK_IMG_B64; // use an empty image
            bool wl = lockW == null || lockW == "1";
            bool hl = lockH == null || lockH == "1";

            // FromBase64String throws FormatException for text that is not Base64, and that
            // exception leaves this method as is.
            using (var imgStream = new MemoryStream(System.Convert.FromBase64String(base64Stream)))
            {
                return ReplaceDrawingBlipWithStream(context, imgStream, wl, hl);
            }
        }

        /// <summary>
        /// The uri goes through the optional resolver first. Without one, the provider receives
        /// the uri as given. The async calls are waited on synchronously, and ConfigureAwait(false)
        /// keeps their continuations off the caller's synchronization context while this thread
        /// blocks.
        /// </summary>
        public XPathNavigator ReplaceDrawingBlipWithUri(XPathNodeIterator context, string uri, string lockW, string lockH)
        {
            if (context == null)
                throw new ArgumentNullException(nameof(context));
            if (String.IsNullOrWhiteSpace(uri))
                throw new ArgumentNullException(nameof(uri));

            bool wl = lockW == null || lockW == "1";
            bool hl = lockH == null || lockH == "1";


            var resolvedUri = OnResourceUriResolve(uri);
            // The resource and its stream are disposed only after ReplaceDrawingBlipWithStream has
            // fed the data into the image part.
            using (var resource = _resourceProvider.GetResourceAsync(resolvedUri).ConfigureAwait(false).GetAwaiter().GetResult())
            using (var imgStream = resource.CreateStreamAsync().ConfigureAwait(false).GetAwaiter().GetResult())
            {
                return ReplaceDrawingBlipWithStream(context, imgStream, wl, hl);
            }
        }

        /// <summary>
        /// Renders a barcode at the placeholder's current size and embeds it as a new image part.
        /// Unlike ReplaceDrawingBlipWithStream, the extents in the returned copy are left
        /// unchanged, because the bitmap is already drawn at the placeholder's pixel size.
        /// </summary>
        public XPathNavigator ReplaceDrawingBlipWithBarcode(XPathNodeIterator context, string barcodeContent, string format, string padLeftChar, string padMaxLength, string defaultValue)
        {
            if (context == null)
                throw new ArgumentNullException(nameof(context));
            // An empty barcodeContent falls back to defaultValue, and the call fails only when
            // both are empty.
            string content = !string.IsNullOrEmpty(barcodeContent) ? barcodeContent : defaultValue;
            if (string.IsNullOrEmpty(content))
                throw new ArgumentNullException(nameof(barcodeContent), "No content for barcode (and no default value specified)");
            
            // A GUID-based id keeps repeated calls on the same part from clashing with earlier
            // relationship ids.
            string imgRelId = "rel" + Guid.NewGuid().ToString();
            var drawingXml = new XmlDocument();

            // The node is copied into a separate XmlDocument so it can be edited without changing
            // the source data. With an empty context nothing is loaded, DocumentElement stays null
            // and GetOOXmlNode throws.
            if ((context.CurrentPosition > 0) || context.MoveNext())
                drawingXml.LoadXml(context.Current.OuterXml); // make a copy

            // Only the first w:drawing in the copy is handled, and it must be an inline picture
            // for this path to match.
            XmlNode blpNode = GetOOXmlNode(drawingXml.DocumentElement, "descendant::w:drawing[1]/wp:inline/a:graphic/a:graphicData/pic:pic/pic:blipFill/a:blip/@r:embed");
            blpNode.Value = imgRelId;

            // barcode image width/height = placeholder image width/height
            XmlNode picExtentNode = GetOOXmlNode(drawingXml.DocumentElement, "descendant::w:drawing[1]/wp:inline/a:graphic/a:graphicData/pic:pic/pic:spPr/a:xfrm/a:ext");
            // cx and cy hold EMU sizes; Convert.ToInt32 rounds the parsed double to the nearest
            // integer.
            var oiWidth = Convert.ToInt32(Double.Parse(picExtentNode.Attributes["cx"].Value, CultureInfo.InvariantCulture));
            var oiHeight = Convert.ToInt32(Double.Parse(picExtentNode.Attributes["cy"].Value, CultureInfo.InvariantCulture));

            // get current placeholder size
            int oiWPx, oiHPx; // out
            // The helper is given 96 as the resolution on both axes, and its pixel results become
            // the barcode bitmap's size.
            WordOOXMLHelper.CalculateImagePx(oiWidth, 96, oiHeight, 96, out oiWPx, out oiHPx); // first convert emu to px

            // When padMaxLength is given, it must be integer text, because Convert.ToInt32 throws
            // on anything else.
            int maxLength = !String.IsNullOrWhiteSpace(padMaxLength) ? Convert.ToInt32(padMaxLength) : 0;
            using (var barcodeStream = CreateBarcode(content, format, padLeftChar, maxLength, oiWPx, oiHPx))
            {
                // The format is read back from the stream, and CreateBarcode always writes PNG.
                ImageFormat imageFormat = ImageHelper.GetImageInfo(barcodeStream).Format;
                ImagePartType ipt = WordOOXMLHelper.GetImagePartTypeFromImageFormat(imageFormat);

                ImagePart ip = WordOOXMLHelper.AddImagePart(_part, ipt, imgRelId);
                // The stream is rewound because reading the image info may have moved its
                // position, and FeedData copies from the current position.
                barcodeStream.Seek(0, SeekOrigin.Begin);
                ip.FeedData(barcodeStream);
            }

            return drawingXml.DocumentElement.CreateNavigator();
        }



        /// <summary>
        /// Checks the length limit for the format, applies padding, makes ITF content even in
        /// length, pads EAN-13 to 12 digits and renders a PNG of the given size. PureBarcode asks
        /// ZXing to draw the bars without human-readable text. The returned stream is at position 0
        /// and the caller disposes it.
        /// </summary>
        private MemoryStream CreateBarcode(string content, string format, string padLeftChar, int padMaxLength, double width, double height)
        {
            BarcodeFormat barcodeFormat = GetBarCodeFormat(format);

            // Expected valid range: "000000000000" to "999999999999"
            var barcodeContent = content;
            // Each limit is checked against the content before any padding is added.
            if (barcodeFormat == BarcodeFormat.EAN_13 && barcodeContent.Length > 12)
            {
                // only 12 digits are allowed, the 13th digit is calculated
                throw new ArgumentOutOfRangeException(nameof(barcodeContent), "EAN-13 barcodes support content of up to 12 digits");
            }
            if (barcodeFormat == BarcodeFormat.CODE_128 && barcodeContent.Length > 55)
            {
                throw new ArgumentOutOfRangeException(nameof(barcodeContent), "CODE-128 barcodes support content of up to 55 characters");
            }
            if (barcodeFormat == BarcodeFormat.CODE_39 && barcodeContent.Length > 43)
            {
                throw new ArgumentOutOfRangeException(nameof(barcodeContent), "CODE-39 barcodes support content of up to 43 characters");
            }
            if (barcodeFormat == BarcodeFormat.AZTEC && barcodeContent.Length > 3067)
            {
                throw new ArgumentOutOfRangeException(nameof(barcodeContent), "AZTEC barcodes support content of up to 3067 characters");
            }

            // Padding needs both a pad character and a positive length, and only the first
            // character of padLeftChar is used. Example: "42" with "0" and 6 becomes "000042";
            // content already longer than the length stays unchanged.
            if (!String.IsNullOrEmpty(padLeftChar) && padMaxLength > 0)
                barcodeContent = barcodeContent.PadLeft(padMaxLength, padLeftChar[0]);

            // 'Even number of digits' is required for ITF barcodes
            if (barcodeFormat == BarcodeFormat.ITF && (barcodeContent.Length % 2) > 0)
            {
                // One character makes an odd length even: "12345" becomes "012345" when
                // padLeftChar is empty or null.
                barcodeContent = (!String.IsNullOrEmpty(padLeftChar) ? padLeftChar[0] : '0').ToString() + barcodeContent; // prepend with the pad character
            }

            // EAN-13 content is left-padded with '0' to 12 characters even without a pad
            // character, so "123" becomes "000000000123".
            if (barcodeFormat == BarcodeFormat.EAN_13 && barcodeContent.Length < 12)
            {
                barcodeContent = barcodeContent.PadLeft(12, '0');
            }

            var ms = new MemoryStream();
            // The double width and height are rounded to whole pixels for the writer options.
            var barcodeWriter = new BarcodeWriter()
            {
                Format = barcodeFormat,
                Options = new EncodingOptions()
                {
                    Height = Convert.ToInt32(height),
                    Width = Convert.ToInt32(width),
                    PureBarcode = true
                }
            };
            try
            {
                // An ArgumentException from rendering is rethrown with the padded value and format
                // name; other exceptions pass through unchanged.
                using (Bitmap bitmap = barcodeWriter.Write(barcodeContent))
                    bitmap.Save(ms, ImageFormat.Png);
            }
            catch (ArgumentException)
            {
                throw new ArgumentException(String.Format("Value {0} is not valid for barcodeformat {1}", barcodeContent, barcodeFormat));
            }
            // Rewound so the caller reads the PNG from its first byte.
            ms.Seek(0, SeekOrigin.Begin);
            return ms;
        }

        /// <summary>
        /// Names are matched exactly and case-sensitively, so "qr" or "CODE128" throw.
        /// </summary>
        BarcodeFormat GetBarCodeFormat(string format)
        {
            if (format == "QR")
                return BarcodeFormat.QR_CODE;
            else if (format == "CODE-128")
                return BarcodeFormat.CODE_128;
            else if (format == "CODE-39")
                return BarcodeFormat.CODE_39;
            else if (format == "EAN-13")
                return BarcodeFormat.EAN_13;
            else if (format == "ITF")
                return BarcodeFormat.ITF;
            else if (format == "AZTEC")
                return BarcodeFormat.AZTEC;
            else
                throw new ArgumentOutOfRangeException(nameof(format), "Unsupported barcode format: " + format);
        }


        /// <summary>
        /// Reads the image's format, pixel size and resolution, works out its native size in EMUs,
        /// then adds and fills the image part before the copied drawing XML is edited. The copy's
        /// blip is pointed at the new relationship id, and when a side is unlocked the extents are
        /// recomputed to keep the image's aspect ratio.
        /// </summary>
        private XPathNavigator ReplaceDrawingBlipWithStream(XPathNodeIterator context, Stream imgStream, bool lockW, bool lockH)
        {
            if (context == null)
                throw new ArgumentNullException(nameof(context));
            if (imgStream == null)
                throw new ArgumentNullException(nameof(imgStream));

            string imgRelId = "rel" + Guid.NewGuid().ToString();
            var imgInfo = ImageHelper.GetImageInfo(imgStream);

            ImagePartType destImagePartType = WordOOXMLHelper.GetImagePartTypeFromImageFormat(imgInfo.Format);
            int emuW, emuH; // out
            WordOOXMLHelper.CalculateImageEmus(imgInfo.WidthPx, (float)imgInfo.WidthPpi, imgInfo.HeightPx, (float)imgInfo.HeightPpi, out emuW, out emuH);

            ImagePart ip = WordOOXMLHelper.AddImagePart(_part, destImagePartType, imgRelId);
            // The stream is rewound because GetImageInfo read from it before FeedData copies it.
            imgStream.Seek(0, SeekOrigin.Begin);
            ip.FeedData(imgStream);


            var drawingXml = new XmlDocument();
            if ((context.CurrentPosition > 0) || context.MoveNext())
                drawingXml.LoadXml(context.Current.OuterXml); // make a copy

            XmlNode blpNode = GetOOXmlNode(drawingXml.DocumentElement, "descendant::w:drawing[1]/wp:inline/a:graphic/a:graphicData/pic:pic/pic:blipFill/a:blip/@r:embed");
            blpNode.Value = imgRelId;

            // With both sides locked, the placeholder size stays as is and the image is fitted to
            // it.
            if (!(lockW && lockH))
            {
                XmlNode picExtentNode = GetOOXmlNode(drawingXml.DocumentElement, "descendant::w:drawing[1]/wp:inline/a:graphic/a:graphicData/pic:pic/pic:spPr/a:xfrm/a:ext");
                // The wp:extent node may be missing; then only the picture's own extent is updated
                // below.
                XmlNode inlineExtentNode = GetOOXmlNode(drawingXml.DocumentElement, "descendant::w:drawing[1]/wp:inline/wp:extent");
                var oiWidth = Double.Parse(picExtentNode.Attributes["cx"].Value, CultureInfo.InvariantCulture);
                var oiHeight = Double.Parse(picExtentNode.Attributes["cy"].Value, CultureInfo.InvariantCulture);

                // r1 and r2 are the placeholder-to-image ratios. Example: a 2000000x1000000 EMU
                // box holding a 1000000x1000000 image gives r1=2 and r2=1. Unlocking width gives a
                // 1000000 wide box. Unlocking height gives a 2000000 high box. Unlocking both
                // keeps the box height and gives a 1000000 wide box. Each way the image keeps its
                // aspect ratio.
                var r1 = oiWidth / emuW;
                var r2 = oiHeight / emuH;

                // Width is worked out before height, so with both sides unlocked the height
                // formula uses the new width.
                if (!lockW)
                    oiWidth = r2 * emuW;
                if (!lockH)
                    oiHeight = oiWidth / emuW * emuH;

                // The picture extent and the inline extent get the same rounded values, so the
                // frame and the picture keep the same size.
                picExtentNode.Attributes["cx"].Value = Convert.ToInt32(oiWidth).ToString(CultureInfo.InvariantCulture);
                picExtentNode.Attributes["cy"].Value = Convert.ToInt32(oiHeight).ToString(CultureInfo.InvariantCulture);
                if (inlineExtentNode != null)
                {
                    inlineExtentNode.Attributes["cx"].Value = Convert.ToInt32(oiWidth).ToString(CultureInfo.InvariantCulture);
                    inlineExtentNode.Attributes["cy"].Value = Convert.ToInt32(oiHeight).ToString(CultureInfo.InvariantCulture);
                }
            }



            return drawingXml.DocumentElement.CreateNavigator();
        }


        /// <summary>
        /// Registers the fixed WordprocessingML and DrawingML prefixes that the drawing paths in
        /// this class use, independent of _namespaces, and returns the first match or null.
        /// </summary>
        XmlNode GetOOXmlNode(XmlNode node, string xpathExpression)
        {
            if (node == null)
                throw new ArgumentException("node");
            if (String.IsNullOrWhiteSpace(xpathExpression))
                throw new ArgumentNullException(nameof(xpathExpression));
            var nsMgr = new XmlNamespaceManager(node.OwnerDocument.NameTable);
            nsMgr.AddNamespace("w", "http://schemas.openxmlformats.org/wordprocessingml/2006/main");
            nsMgr.AddNamespace("r", "http://schemas.openxmlformats.org/officeDocument/2006/relationships");
            nsMgr.AddNamespace("pic", "http://schemas.openxmlformats.org/drawingml/2006/picture");
            nsMgr.AddNamespace("wp", "http://schemas.openxmlformats.org/drawingml/2006/wordprocessingDrawing");
            nsMgr.AddNamespace("a", "http://schemas.openxmlformats.org/drawingml/2006/main");
            return node.SelectSingleNode(xpathExpression, nsMgr);
        }

        /// <summary>
        /// An empty context returns the context itself and leaves contextNodeLocalname null. A
        /// concrete NameTable gets lanraVikXsltContext with the caller's position. Otherwise a plain
        /// XmlNamespaceManager is used, which resolves prefixes but not extension functions.
        /// </summary>
        XPathNodeIterator GetNodeSet(XPathNodeIterator context, int position, string expression, out string contextNodeLocalname)
        {
            if (context == null)
                throw new ArgumentNullException(nameof(context));
            if (String.IsNullOrWhiteSpace(expression))
                throw new ArgumentNullException(nameof(expression));

            XPathNodeIterator resultSet = context;
            contextNodeLocalname = null;
            // An iterator that is already positioned is used as is; otherwise MoveNext advances
            // the caller's own iterator to its first node.
            if ((context.CurrentPosition > 0) || context.MoveNext())
            {
                contextNodeLocalname = context.Current.LocalName;

                XPathExpression xpathCompiledExpr = context.Current.Compile(expression);
                var nameTable = context.Current.NameTable as NameTable;

                if (nameTable != null)
                {
                    var xsltContext = new lanraVikXsltContext(nameTable, this);
                    // Prefixes from _namespaces are added before the current node and position are
                    // set on the context.
                    InitializeNamespaceManager(xsltContext);
                    xsltContext.CurrentNode = context;
                    xsltContext.CurrentPosition = position;
                    xpathCompiledExpr.SetContext(xsltContext);
                }
                else
                {
                    var nsMgr = new XmlNamespaceManager(context.Current.NameTable);
                    InitializeNamespaceManager(nsMgr);
                    xpathCompiledExpr.SetContext(nsMgr);
                }

                // The selection runs from the current node, so relative expressions are resolved
                // against it.
                resultSet = context.Current.Select(xpathCompiledExpr);
            }
            return resultSet;
        }

        /// <summary>
        /// Works like GetNodeSet but evaluates the expression, so the result may be a scalar or a
        /// node iterator. An empty context returns the iterator itself as the value.
        /// </summary>
        object GetNodeValue(XPathNodeIterator context, int position, string expression, out string contextNodeLocalname)
        {
            if (context == null)
                throw new ArgumentNullException(nameof(context));
            if (String.IsNullOrWhiteSpace(expression))
                throw new ArgumentNullException(nameof(expression));

            object value = context;
            contextNodeLocalname = null;
            if ((context.CurrentPosition > 0) || context.MoveNext())
            {
                contextNodeLocalname = context.Current.LocalName;

                XPathExpression xpathCompiledExpr = context.Current.Compile(expression);
                var nameTable = context.Current.NameTable as NameTable;

                if (nameTable != null)
                {
                    var xsltContext = new lanraVikXsltContext(nameTable, this);
                    InitializeNamespaceManager(xsltContext);
                    xsltContext.CurrentNode = context;
                    xsltContext.CurrentPosition = position;
                    xpathCompiledExpr.SetContext(xsltContext);
                }
                else
                {
                    var nsMgr = new XmlNamespaceManager(context.Current.NameTable);
                    InitializeNamespaceManager(nsMgr);
                    xpathCompiledExpr.SetContext(nsMgr);
                }

                value = context.Current.Evaluate(xpathCompiledExpr);
            }
            return value;
        }

        /// <summary>
        /// Skips a prefix that is already defined and any URI already bound to some prefix, so
        /// existing bindings are kept and the first pair for a URI, in enumeration order, wins.
        /// Example: {"d": U, "e": U} adds only "d".
        /// </summary>
        void InitializeNamespaceManager(XmlNamespaceManager nsMgr)
        {
            if (nsMgr == null)
                throw new ArgumentNullException(nameof(nsMgr));

            if (_namespaces != null)
            {
                foreach (var pair in _namespaces)
                {
                    var prefix = pair.Key;
                    var uri = pair.Value;

                    if ((!nsMgr.HasNamespace(prefix)) && (nsMgr.LookupPrefix(uri) == null))
                    {
                        nsMgr.AddNamespace(prefix, uri);
                    }
                }
            }
        }

        public void Trace(string message)
        {
            string.Format(CultureInfo.InvariantCulture, "TRACE: {0}", message);
        }

        /// <summary>
        /// Records an Error line with message as its details; with no query result, the result
        /// column shows "-".
        /// </summary>
        public void LogError(XPathNodeIterator context, int position, string elementName, string elementType, string message)
        {
            LogProcessResult(elementName, elementType, ProcessingResultType.Error, null, null, null, message);
        }

        /// <summary>
        /// Returns false, and records nothing, when no log bag was given. The count is the node
        /// count for an iterator, 1 for any other non-null result and 0 for null. A success with no
        /// nodes gets a generated description instead of the given one.
        /// </summary>
        bool LogProcessResult(string elementName, string elementType, ProcessingResultType processingResult, string contextNodeLocalname, string query, object rawQueryResult, string description)
        {
            if (_processingLog != null)
            {
                int cnt = rawQueryResult != null ? 1 : 0;
                string repr;
                var xpathIter = rawQueryResult as XPathNodeIterator;
                if (xpathIter != null)
                    repr = BuildQueryResult(xpathIter, out cnt);
                else if (rawQueryResult != null)
                    repr = rawQueryResult.ToString();
                else
                    repr = "-";

                // Example: a Select that matches nothing logs "The query [x] on context-node with
                // local-name [y] resulted in 0 node(s)". A scalar result such as 0 or an empty
                // string counts as 1, so it keeps the given description.
                string descr = (processingResult == ProcessingResultType.Success && cnt <= 0) ? String.Format(CultureInfo.InvariantCulture, "The query [{0}] on context-node with local-name [{1}] resulted in {2} node(s)", query, contextNodeLocalname, cnt) : description;

                _processingLog.Add(new ProcessingLogLine
                {
                    ElementName = elementName,
                    ElementType = ToReadableElementType(elementType),
                    ProcessingResult = processingResult,
                    QueryResult = repr,
                    ProcessingDetails = descr
                });
                return true;
            }
            return false;
        }

        /// <summary>
        /// Maps the ImportTemplate2 value to the plain name "ImportTemplate" and passes any other
        /// value through unchanged.
        /// </summary>
        private string ToReadableElementType(string elementType)
        {
            //ImportTemplate+2 => ImportTemplate
            if (elementType == lanraVikControlType.ImportTemplate2.ToString())
                return "ImportTemplate";
            return elementType;
        }

        /// <summary>
        /// The count and the first node come from a clone, so the caller's iterator keeps its
        /// position. Outputs read like "1 node, value=[abc]" or "3 node(s), local-name of 1st node:
        /// item". When the count says 1 but no node can be reached, the count is reset to 0.
        /// </summary>
        string BuildQueryResult(XPathNodeIterator nodeIterator, out int nodeCount)
        {
            nodeCount = 0;
            if (nodeIterator == null)
                return "null";
            nodeCount = nodeIterator.Count;

            XPathNodeIterator iter = nodeIterator.Clone();
            bool movedNext = iter.MoveNext();
            if (nodeCount == 1)
            {
                if (movedNext)
                    return String.Format(CultureInfo.InvariantCulture, "1 node, value=[{0}]", LimitString(iter.Current.Value, 30));
                nodeCount = 0;
                return "MoveNext failed :(";
            }
            if (movedNext)
                return String.Format(CultureInfo.InvariantCulture, "{0} node(s), local-name of 1st node: {1}", nodeCount, iter.Current.LocalName);
            return String.Format(CultureInfo.InvariantCulture, "{0} node(s)", nodeCount);
        }

        /// <summary>
        /// Keeps the first maxLength - 10 characters, then " ... ", then the last 5 characters.
        /// With 30, a 40-character value becomes 20 + 5 + 5 = 30 characters; blank input gives the
        /// empty string.
        /// </summary>
        string LimitString(string input, int maxLength)
        {
            if (string.IsNullOrWhiteSpace(input))
                return string.Empty;
            if (input.Length > maxLength)
            {
                return input.Substring(0, maxLength - 10) + " ... " + input.Substring(input.Length - 5, 5);
            }
            return input;
        }

        /// <summary>
        /// Only sets the disposed flag, and on an explicit call also suppresses finalization;
        /// calling it again does nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    GC.SuppressFinalize(this);
                }
                _disposed = true;
            }
        }

        /// <summary>
        /// Explicit interface implementation, so callers reach it only through IDisposable, for
        /// example in a using block.
        /// </summary>
        void IDisposable.Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Set from the first character of a simple query: '*' gives Element, '@' gives Attribute,
        /// and anything else leaves Unspecified.
        /// </summary>
        private enum NodeType
        {
            Unspecified = 0,
            Element = 1,
            Attribute = 2,
        }
    }
}
