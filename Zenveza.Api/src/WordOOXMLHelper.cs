/*
 * Prepares Word templates held in memory. It finds a custom XML part whose root element is in a
 * fixed namespace, reads a TemplateConfig from it, and splices referenced sub-templates into the
 * headers, footers and body in place of import-template content controls. It can also flatten
 * content controls through an embedded XSLT. Merging a sub-template copies its images, hyperlink
 * relationships and styles into the host, rewriting ids and suffixing style ids so the cloned
 * content resolves in the host without name clashes. Smaller helpers for image parts, EMU and
 * pixel sizing, line-feed splitting and id renumbering each work on one part and save that part's
 * root after changing it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Xsl;
using System.Xml.XPath;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;

namespace Zenveza.Api
{
    /// <summary>
    /// Helper class for OpenXML.
    /// </summary>
    static class WordOOXMLHelper
    {
        /// <summary>
        /// Adds image part with the specified partId.
        /// </summary>
        /// <param name="imgType">Type of the image part.</param>
        /// <param name="partId">Id of the part. Cannot be null or empty. Must be unique in scope of containing document.</param>
        /// <returns>Image part.</returns>
        public static ImagePart AddImagePart(OpenXmlPart part, ImagePartType imgType, string partId)
        {
            if (part == null)
            {
                throw new ArgumentNullException("part");
            }

            // A null, empty or whitespace partId lets the container assign the relationship id
            // itself; any other value is passed through unchanged.
            bool isPartIdSpecified = !String.IsNullOrWhiteSpace(partId);
            // Only main document, header and footer parts can receive an image part here, and each
            // branch casts to its own type to call that type's AddImagePart overloads.
            if (part is MainDocumentPart)
            {
                MainDocumentPart mainDocumentPart = part as MainDocumentPart;
                return isPartIdSpecified ?
                    mainDocumentPart.AddImagePart(imgType, partId) :
                    mainDocumentPart.AddImagePart(imgType);
            }
            else if (part is HeaderPart)
            {
                HeaderPart headerPart = part as HeaderPart;
                return isPartIdSpecified ?
                    headerPart.AddImagePart(imgType, partId) :
                    headerPart.AddImagePart(imgType);
            }
            else if (part is FooterPart)
            {
                FooterPart footerPart = part as FooterPart;
                return isPartIdSpecified ?
                    footerPart.AddImagePart(imgType, partId) :
                    footerPart.AddImagePart(imgType);
            }
            else
            {
                // Any other part kind, such as a styles or footnotes part, ends here with an
                // exception instead of returning null.
                throw new InvalidOperationException("Unsupported part, ImagePart could not be added.");
            }
        }

        /// <summary>
        /// Gets image part type from image format.
        /// </summary>
        /// <param name="imageFormat">Image format.</param>
        /// <returns>Image part type.</returns>
        public static ImagePartType GetImagePartTypeFromImageFormat(ImageFormat imageFormat)
        {
            // Only Bmp, Gif, Jpeg and Png map to an ImagePartType; any other format, for example
            // Tiff or Emf, reaches the throw below.
            if (imageFormat.Equals(ImageFormat.Bmp))
            {
                return ImagePartType.Bmp;
            }
            else if (imageFormat.Equals(ImageFormat.Gif))
            {
                return ImagePartType.Gif;
            }
            else if (imageFormat.Equals(ImageFormat.Jpeg))
            {
                return ImagePartType.Jpeg;
            }
            else if (imageFormat.Equals(ImageFormat.Png))
            {
                return ImagePartType.Png;
            }
            else
            {
                throw new ArgumentOutOfRangeException("Image format not supported: " + imageFormat.ToString());
            }
        }


        /// <summary>
        /// Calculates the size of the image which has to be specified for inline and anchor DrawingProperties.
        /// </summary>
        /// <param name="widthPix">The width of an image.</param>
        /// <param name="horResPixPerInch">The horizontal resolution of an image.</param>
        /// <param name="heightPix">The height of an image.</param>
        /// <param name="vertResPixPerInch">The vertical resolution of an image.</param>
        /// <param name="widthInEmu">The width of an image expressed in English Metric Units (EMU).</param>
        /// <param name="heightInEmu">The height of an image expressed in English Metric Units (EMU).</param>
        /// <remarks>1px = 9525 EMUs</remarks>
        public static void CalculateImageEmus(
            int widthPix, float horResPixPerInch,
            int heightPix, float vertResPixPerInch,
            out int widthInEmu, out int heightInEmu)
        {
            // Horizontal
            float imageWidth = widthPix / horResPixPerInch;
            // Vertical
            float imageHeight = heightPix / vertResPixPerInch;

            // 914400 is the number of EMUs per inch, so pixels divided by pixels-per-inch gives
            // inches and then EMUs. For example, 192 px at 96 dpi is 2 inches, or 1828800 EMU. The
            // cast truncates toward zero, and the resolution must be non-zero for the result to
            // mean anything.
            widthInEmu = (int)(imageWidth * 914400);
            heightInEmu = (int)(imageHeight * 914400);
        }

        /// <summary>
        /// Calculates size in px for images in inline and anchor DrawingProperties if the size is known in EMU.
        /// </summary>
        /// <param name="widthEmu">The width of the drawing on the page expressed in English Metric Units (EMU).</param>
        /// <param name="horResPixPerInch">The horizontal resolution of the image.</param>
        /// <param name="heightEmu">The height of the drawing on the page expressed in English Metric Units (EMU).</param>
        /// <param name="vertResPixPerInch">The vertical resolution of the image.</param>
        /// <param name="widthInPx">The width of the image expressed in pixels.</param>
        /// <param name="heightInPx">The height of the image expressed in pixels.</param>
        public static void CalculateImagePx(
            int widthEmu, float horResPixPerInch,
            int heightEmu, float vertResPixPerInch,
            out int widthInPx, out int heightInPx)
        {
            // This is the inverse of CalculateImageEmus: EMUs divided by 914400 give inches, and
            // inches times DPI give truncated pixels. For example, 914400 EMU at 72 dpi is 72 px,
            // and 457200 EMU at 96 dpi is 48 px.
            float imageWidth = widthEmu / (float)914400;
            float imageHeight = heightEmu / (float)914400;

            widthInPx = (int)(imageWidth * horResPixPerInch);
            heightInPx = (int)(imageHeight * vertResPixPerInch);
        }

        /// <summary>
        /// Imports parts of type DrawingsPart. Expects it is imported within the same document.
        /// </summary>
        public static bool ImportDrawingParts(OpenXmlPart partFrom, WordprocessingDocument docTo, OpenXmlPart partTo)
        {
            // Set to true once any blip with an embed id has been remapped; it also decides
            // whether the source root is saved.
            bool result = false;

            // Maps each source relationship id to its new id in partTo, so several drawings
            // showing the same picture share one copied part instead of adding it once per
            // drawing.
            var mapRelationIds = new Dictionary<string, string>();
            foreach (var drw in partFrom.RootElement.Descendants<Drawing>())
            {
                // Only inline drawings that have a graphic, and anchored drawings, are handled,
                // and only the first Blip inside each one is rewritten.
                if ((drw.Inline != null && drw.Inline.Graphic != null) || drw.Anchor != null)
                {
                    var blip = drw.Descendants<DocumentFormat.OpenXml.Drawing.Blip>().FirstOrDefault();
                    if (blip != null && !String.IsNullOrEmpty(blip.Embed))
                    {
                        result = true;
                        string newRelId = null;
                        if (!mapRelationIds.ContainsKey(blip.Embed))
                        {
                            var part = partFrom.GetPartById(blip.Embed);
                            
                            // A GUID-based id does not clash with ids already used in partTo, and
                            // invariant formatting keeps it culture-independent: Img followed by
                            // the hyphenated 36-character GUID.
                            newRelId = FormattableString.Invariant($"Img{Guid.NewGuid():D}");
                            
                            // Note: WordprocessingDocument not implementing AddPart(OpenXmlPart, string) (explicit implementation)
                            // i.e. sadly .AddPart(Part) exists on OpenXmlPartContainer (explicit implementation)
                            // so we call this method OpenXmlPartContainer.AddPart
                            // while we set partTo as OpenXmlPart anyway to make the code working for other OpenXmlPartContainer as well (then override is performed properly)
                            ((OpenXmlPartContainer)partTo).AddPart(
                                part,
                                newRelId);
                            
                            mapRelationIds.Add(blip.Embed, newRelId);
                        }
                        else
                        {
                            newRelId = mapRelationIds[blip.Embed];
                        }

                        // The source tree is rewritten in place so that elements cloned from it
                        // afterwards already reference the copy in partTo.
                        blip.Embed = newRelId;
                    }
                }
            }

            if (result)
            {
                // Saving writes the rewritten embed ids back to the source part's stream; nothing
                // is saved when no blip was found.
                partFrom.RootElement.Save();
            }

            return result;
        }

        /// <summary>
        /// Imports parts of type HyperlinkRelationship.
        /// </summary>
        public static bool ImportHyperlinkParts(OpenXmlPart partFrom, WordprocessingDocument docTo, OpenXmlPart partTo)
        {
            bool result = false;

            // Each hyperlink gets its own new relationship in partTo, even when several links
            // share one source id. A link whose id matches no relationship in partFrom keeps its
            // old id.
            foreach (Hyperlink link in partFrom.RootElement.Descendants<Hyperlink>())
            {
                if (link.Id != null && link.Id.HasValue)
                {
                    var hyperlinkPartSrc = partFrom.HyperlinkRelationships.Where((HyperlinkRelationship l) => l.Id == link.Id.Value).FirstOrDefault();

                    if (hyperlinkPartSrc != null)
                    {
                        result = true;
                        // The new relationship keeps the target Uri and the external flag, while
                        // partTo chooses the id; that id is written into the link so cloned
                        // content points at it.
                        var hyperlinkPartDest = partTo.AddHyperlinkRelationship(
                            hyperlinkPartSrc.Uri,
                            hyperlinkPartSrc.IsExternal);
                        link.Id.Value = hyperlinkPartDest.Id;
                    }
                }
            }

            if (result)
            {
                partFrom.RootElement.Save();
                partTo.RootElement.Save();
            }

            return result;
        }

        /// <summary>
        /// Fixes CRLFs.
        /// </summary>
        public static void FixCrLf(OpenXmlPart part)
        {
            // Splits every Text holding line feeds into alternating Text and Break siblings. For
            // example, a, line feed, b, line feed, c becomes Text a, Break, Text b, Break, Text c.
            // Only the line feed is split on, so a carriage return before it stays in the text.
            foreach (Text txt in (part.RootElement).Descendants<Text>())
            {
                if (txt.Text != null && txt.Text.Contains("\n"))
                {
                    var lines = txt.Text.Split(new string[] { "\n" }, StringSplitOptions.None);
                    if (lines.Length > 0)
                    {
                        txt.Text = lines[0];
                        Text lastText = txt;
                        for (int i = 1; i < lines.Length; i++)
                        {
                            var br = new Break();
                            // Insert the break.
                            br = lastText.InsertAfterSelf(br);
                            // Cloning the previous Text keeps its attributes, such as space
                            // preservation, on every new line. The clones hold no line feed, so
                            // they never need splitting again.
                            var clonedTxt = (Text)lastText.Clone();
                            clonedTxt.Text = lines[i];
                            // Insert the new Text
                            br.InsertAfterSelf(clonedTxt);
                            lastText = clonedTxt;
                        }
                    }
                    else
                    {
                        txt.InsertBeforeSelf(new Break());
                        txt.Remove();
                    }
                }
            }
            // The part is saved even when no text changed.
            part.RootElement.Save();
        }

        /// <summary>
        /// Makes DocProperties unique
        /// </summary>
        public static void MakeUnique_Pictures_NonVisualDrawingProperties(OpenXmlPart part)
        {
            // Ids are reassigned 0, 1, 2 and so on in document order, discarding the old values,
            // so duplicates from repeated template content disappear within this part. Ids are not
            // coordinated with other parts.
            uint newIdVal = 0;
            foreach (DocumentFormat.OpenXml.Drawing.Pictures.NonVisualDrawingProperties prop in part.RootElement.Descendants<DocumentFormat.OpenXml.Drawing.Pictures.NonVisualDrawingProperties>())
            {
                prop.Id = new UInt32Value(newIdVal);
                newIdVal++;
            }
            part.RootElement.Save();
        }

        /// <summary>
        /// Makes DocProperties unique
        /// E.g. required if multiple usage of Word-Template is used (like in OrderTemplates)
        /// </summary>
        public static void MakeUnique_DocProperties(OpenXmlPart part)
        {
            // Uses the same numbering as the picture properties, applied to the drawing
            // DocProperties elements. For example, three drawings end with ids 0, 1 and 2 whatever
            // their earlier values were.
            uint newIdVal = 0;
            foreach (DocumentFormat.OpenXml.Drawing.Wordprocessing.DocProperties prop in part.RootElement.Descendants<DocumentFormat.OpenXml.Drawing.Wordprocessing.DocProperties>())
            {
                prop.Id = new UInt32Value(newIdVal);
                newIdVal++;
            }
            part.RootElement.Save();
        }

        /// <summary>
        /// Makes Bookmark ids unique. A start is paired with the next end in the part that still
        /// carries its id, so nested, overlapping or multi-paragraph bookmarks keep their own ends.
        /// </summary>
        public static void MakeUnique_Bookmarks(OpenXmlPart part)
        {
            // Counter for the next new id; it advances only when a start finds its end, so the new
            // ids stay dense.
            var newIdVal = 0;
            // Ends already given a new id. Without this set, two starts sharing an old id would
            // both claim the first matching end.
            var renumberedEnds = new HashSet<BookmarkEnd>();
            foreach (BookmarkStart bookmarkStart in part.RootElement.Descendants<BookmarkStart>())
            {
                BookmarkEnd bookmarkEnd = null;
                // Searches forward in document order: first the siblings after the start, then the
                // siblings after each ancestor in turn, checking each candidate node and its
                // descendants. For example, a start in one paragraph whose end sits in a later
                // paragraph is found among that paragraph's following siblings.
                foreach (var node in new OpenXmlElement[] { bookmarkStart }.Concat(bookmarkStart.Ancestors()).SelectMany(e => e.ElementsAfter()))
                {
                    // Matches on the old id text, which ends not yet renumbered still carry. Ends
                    // already renumbered are skipped even when their new id coincides; for
                    // example, after an end becomes 0, a later start whose old id is also 0 must
                    // not pick it.
                    bookmarkEnd = new[] { node }.Concat(node.Descendants()).OfType<BookmarkEnd>()
                        .FirstOrDefault(end => end.Id?.Value == bookmarkStart.Id?.Value && !renumberedEnds.Contains(end));
                    if (bookmarkEnd != null)
                    {
                        break;
                    }
                }

                // A start with no matching end keeps its old id and consumes no new number.
                if (bookmarkEnd != null)
                {
                    var idStr = newIdVal.ToString(CultureInfo.InvariantCulture);
                    bookmarkStart.Id = idStr;
                    bookmarkEnd.Id = idStr;
                    renumberedEnds.Add(bookmarkEnd);
                    newIdVal++;
                }
            }

            part.RootElement.Save();
        }

        /// <summary>
        /// Check if the memoryStream content is a valid Template file
        /// </summary>
        /// <param name="memoryStream"></param>
        /// <returns></returns>
        internal static bool IsTemplate(MemoryStream memoryStream)
        {
            // Any failure to open the stream as a WordprocessingML package is reported as false.
            // The document is opened read-only and disposed at once.
            try
            {
                using (WordprocessingDocument doc = WordprocessingDocument.Open(memoryStream, false))
                {
                    return true;
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Opens the template stream for editing. When the configuration part is present, it merges
        /// referenced sub-templates and optionally flattens content controls, saving only if either
        /// step changed something. Returns the parsed TemplateConfig, which is null when the part
        /// is missing, together with whether the part was found.
        /// </summary>
        public static async Task<(TemplateConfig, bool)> PrepareTemplate(MemoryStream template, Uri absoluteTemplateUri, ResourceProvider resourceProvider, bool flatten)
        {
            TemplateConfig tplConfig = null;
            bool isFdCC = false;
            using (WordprocessingDocument doc = WordprocessingDocument.Open(template, true))
            {
                bool modified = false;
                //// Lookup for the Custom XML Part containing V3 data
                var customXmlPart = GetLanraVikCustomXmlPart(doc);
                isFdCC = customXmlPart != null;

                if (isFdCC)
                {
                    var tplConfigXml = GetOpenXmlPartContent(customXmlPart).Root;
                    tplConfig = TemplateConfig.FromXml(tplConfigXml);
                    // Merging runs before flattening, so content controls brought in by
                    // sub-templates are flattened as well.
                    if (await MergeReferencedTemplates(doc, tplConfig, absoluteTemplateUri, resourceProvider).ConfigureAwait(false))
                    {
                        modified = true;
                    }
                    // Flatten with a TemplateConfig always returns true, so when flatten is set
                    // the configuration part is always removed.
                    if (flatten && Flatten(doc, tplConfig))
                    {
                        modified = true;

                        // after the template would have been flatten the original customXmlPart is no longer useful
                        doc.MainDocumentPart.DeletePart(customXmlPart);
                    }
                }
                if (modified)
                {
                    doc.Save();
                }
            }

            // The stream is rewound after the package is closed, so the caller reads the updated
            // package from its start.
            template.Seek(0, SeekOrigin.Begin);
            return (tplConfig, isFdCC);
        }

        /// <summary>
        /// Returns the first custom XML part of content type application/xml whose root element is
        /// in the namespace compared below, or null if there is none. Only the root's namespace is
        /// read, not the whole part.
        /// </summary>
        private static CustomXmlPart GetLanraVikCustomXmlPart(WordprocessingDocument doc)
        {
            foreach (var part in doc.MainDocumentPart.CustomXmlParts.Where((CustomXmlPart p) => p.ContentType == "application/xml"))
            {
                using (var s = part.GetStream(FileMode.Open, FileAccess.Read))
                using (var partReader = XmlReader.Create(s, new XmlReaderSettings { CloseInput = true }))
                {
                    partReader.MoveToContent();
                    bool isLanraVikPart = partReader.NamespaceURI.Equals("urn:lanraVik.zenveza.com");
                    partReader.Close();
                    if (isLanraVikPart)
                    {
                        return part;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Loads the whole part stream into an XDocument; here it reads the configuration part,
        /// whose root feeds TemplateConfig.FromXml.
        /// </summary>
        private static XDocument GetOpenXmlPartContent(this OpenXmlPart part)
        {
            using (var s = part.GetStream(FileMode.Open, FileAccess.Read))
            {
                var content = XDocument.Load(s, LoadOptions.None);
                s.Close();
                return content;
            }
        }

        #region Sub-Template I/O
        // 1) We lookup for 'Import Template' content control(ICC)
        // 2.a) We get the parent tableCell, tableRow, block-container SDT of the ICC for template import
        // 2.b) We get the block SDT(Body) of the ICC for template import if the ICC is not in one of the authorized block container SDT
        // 3) Based on the resource-uri of the next template and the current package-metadata we load the next template.
        // 4) We resolve style name conflicts while the next template content is appended.
        // 5) We clone each 'root container' element of the template in the current position.
        private static async Task<bool> MergeReferencedTemplates(WordprocessingDocument doc, TemplateConfig tplConfig, Uri absoluteTemplateUri, ResourceProvider resourceProvider)
        {
            // Headers and footers are merged before the main body. Each list is copied first so
            // the loop runs over a fixed set of parts.
            bool modified = false;

            IList<HeaderPart> headerPartList = doc.MainDocumentPart.HeaderParts.ToList();
            for (int i = 0; i < headerPartList.Count; i++)
            {
                OpenXmlPart openXmlPart = headerPartList[i];
                if (await MergeReferencedTemplates_OpenXmlPart(doc, openXmlPart, tplConfig, absoluteTemplateUri, resourceProvider).ConfigureAwait(false))
                {
                    modified = true;
                }
            }

            IList<FooterPart> footerPartList = doc.MainDocumentPart.FooterParts.ToList();
            for (int i = 0; i < footerPartList.Count; i++)
            {
                OpenXmlPart openXmlPart = footerPartList[i];
                if (await MergeReferencedTemplates_OpenXmlPart(doc, openXmlPart, tplConfig, absoluteTemplateUri, resourceProvider).ConfigureAwait(false))
                {
                    modified = true;
                }
            }

            if (await MergeReferencedTemplates_OpenXmlPart(doc, doc.MainDocumentPart, tplConfig, absoluteTemplateUri, resourceProvider).ConfigureAwait(false))
            {
                modified = true;
            }

            return modified;
        }


        /// <summary>
        /// Replaces every import-template content control in one part with the body content of the
        /// template it references, and returns true if any control was replaced.
        /// </summary>
        private static async Task<bool> MergeReferencedTemplates_OpenXmlPart(WordprocessingDocument doc, OpenXmlPart part, TemplateConfig tplConfig, Uri absoluteTemplateUri, ResourceProvider resourceProvider)
        {
            bool modified = false;
            // ToList takes a snapshot, so inserting and removing elements inside the loop does not
            // change which controls are visited. Controls arriving with an imported sub-template
            // are therefore not processed in this pass.
            foreach (var contentControl in part.RootElement.Descendants<SdtElement>().ToList())
            {
                // Every SDT needs properties with an SdtId, or First throws. The signed id is
                // normalised by FixWordElementId to match the ids stored in the configuration.
                var idAsString = FixWordElementId(contentControl.ChildElements.OfType<SdtProperties>().First().ChildElements.OfType<SdtId>().First().Val.Value);
                // Only a configuration entry with the same id and the ImportTemplate type triggers
                // an import; all other controls are left untouched.
                var fdControl = tplConfig.ControlInfoSet.Where((ControlInfo.lanraVikControlInfo ci) => ci.Id == idAsString).Where((ControlInfo.lanraVikControlInfo ci) => ci.ControlType == lanraVikControlType.ImportTemplate).FirstOrDefault();
                if (fdControl != null)
                {
                    // Finds the anchor: the element after which sub-template content goes, whose
                    // parent is one of the container types in IsRootElement.
                    OpenXmlElement openXmlElement = contentControl;
                    bool isRootElement = false;

                    // We replace the content of the content control (ie. block or inline)
                    if (openXmlElement.Parent is Paragraph || openXmlElement.Parent is Table)
                    {
                        // A control directly inside a paragraph or table makes that paragraph or
                        // table the anchor, without checking its parent.
                        openXmlElement = openXmlElement.Parent;
                        isRootElement = true;
                    }
                    else
                    {
                        do
                        {
                            // Climbs until the parent is a container type. Reaching the top of the
                            // tree without finding one makes IsRootElement throw
                            // ArgumentNullException.
                            isRootElement = IsRootElement(openXmlElement.Parent);
                            if (!isRootElement)
                            {
                                openXmlElement = openXmlElement.Parent;
                            }
                        }
                        while (!isRootElement && openXmlElement != null);
                    }

                    OpenXmlElement container = null;
                    if (isRootElement)
                    {
                        // When the anchor sits directly in a table row, a new TableCell after it
                        // receives all the clones instead. Clearing the anchor makes the copy loop
                        // below append into that cell.
                        if (openXmlElement.Parent is TableRow)
                        {
                            container = openXmlElement.InsertAfterSelf(new TableCell());
                            openXmlElement = null;
                        }
                    }
                    else
                    {
                        throw new InvalidOperationException("Cannot find a valid position in the document to import the template (" + fdControl.Label + ").");
                    }

                    // The control's template property holds the href. A relative href resolves
                    // against absoluteTemplateUri, while an absolute one replaces it.
                    string resourceHref = fdControl.Properties["template"];
                    Uri resourceUri = new Uri(absoluteTemplateUri, new Uri(resourceHref, UriKind.RelativeOrAbsolute));

                    ResourceStream subTemplate = await resourceProvider.GetResourceAsync(resourceUri, null, false).ConfigureAwait(false);
                    using (var templateMs = await subTemplate.CreateStreamAsync().ConfigureAwait(false))
                    using (var wordTemplate = WordprocessingDocument.Open(templateMs, true, new OpenSettings { AutoSave = false }))
                    {
                        // Images and hyperlinks are copied into the host part, and their ids are
                        // rewritten in the sub-template tree before cloning, so the clones already
                        // point at relationships of part.
                        ImportDrawingParts(wordTemplate.MainDocumentPart, doc, part);
                        ImportHyperlinkParts(wordTemplate.MainDocumentPart, doc, part);

                        // The control label without spaces becomes the style suffix. For example,
                        // the label Order Lines gives OrderLines, so style Heading1 from that
                        // sub-template becomes Heading1OrderLines in both the styles part and the
                        // cloned content.
                        var stylePostFix = fdControl.Label.Replace(" ", "");

                        ImportStyles(wordTemplate, doc, stylePostFix);
                        // A sub-template that is itself a document template has its own content
                        // controls flattened before its content is copied.
                        if (subTemplate.ResourceType == ResourceType.OoxmlDocumentTemplate)
                        {
                            Flatten(wordTemplate);
                        }

                        // Section properties are skipped so the sub-template's page setup does not
                        // enter the host. Each clone is placed after the one inserted before it,
                        // which keeps the source order.
                        foreach (var element in (wordTemplate.MainDocumentPart.RootElement.GetFirstChild<Body>()).ChildElements.Where((OpenXmlElement ce) => !(ce is SectionProperties)))
                        {
                            var elementClone = element.CloneNode(true);
                            PostfixStyleRefs(elementClone, stylePostFix);

                            if (container != null)
                            {
                                container.AppendChild(elementClone);
                            }
                            else
                            {
                                openXmlElement = openXmlElement.InsertAfterSelf(elementClone);
                            }
                        }
                    }


                    // The control is removed only after its content has been placed, since the
                    // control may itself be the anchor the clones were inserted after.
                    contentControl.Remove();

                    modified = true;
                    container = null;
                }
            }

            if (modified)
            {
                part.RootElement.Save();
            }

            return modified;
        }

        /// <summary>
        /// Appends the suffix to every table, paragraph and run style reference under the element,
        /// matching the renamed ids that MergeStyles writes into the host styles.
        /// </summary>
        private static void PostfixStyleRefs(OpenXmlElement elementClone, string stylePostfix)
        {
            foreach (var tableStyleId in elementClone.Descendants().OfType<TableStyle>())
            {
                tableStyleId.Val = tableStyleId.Val + stylePostfix;
            }

            foreach (var paraStylId in elementClone.Descendants().OfType<ParagraphStyleId>())
            {
                paraStylId.Val = paraStylId.Val + stylePostfix;
            }

            foreach (var charStyleId in elementClone.Descendants().OfType<RunStyle>())
            {
                charStyleId.Val = charStyleId.Val + stylePostfix;
            }
        }

        private static void ImportStyles(WordprocessingDocument docFrom, WordprocessingDocument docTo, string styleToPostfix)
        {
            MergeStyles(LoadStylesDefinition(docFrom), docTo, styleToPostfix);
        }

        /// <summary>
        /// Reads the styles-with-effects part when present, otherwise the plain style definitions
        /// part. SaveStylesDefinition makes the same choice, so load and save stay paired.
        /// </summary>
        private static XDocument LoadStylesDefinition(WordprocessingDocument doc)
        {
            var stream = doc.MainDocumentPart.StylesWithEffectsPart != null ? doc.MainDocumentPart.StylesWithEffectsPart.GetStream(FileMode.Open, FileAccess.Read) : doc.MainDocumentPart.StyleDefinitionsPart.GetStream(FileMode.Open, FileAccess.Read);
            XmlReaderSettings xmlSettings = new XmlReaderSettings { CloseInput = true };
            using (var xmlReader = XmlReader.Create(stream, xmlSettings))
            {
                return XDocument.Load(xmlReader);
            }
        }

        private static void SaveStylesDefinition(WordprocessingDocument doc, XDocument stylesDef)
        {
            var stream = doc.MainDocumentPart.StylesWithEffectsPart != null ? doc.MainDocumentPart.StylesWithEffectsPart.GetStream(FileMode.Open, FileAccess.Write) : doc.MainDocumentPart.StyleDefinitionsPart.GetStream(FileMode.Open, FileAccess.Write);
            XmlWriterSettings xmlSettings = new XmlWriterSettings { CloseOutput = true };
            using (var xmlWriter = XmlWriter.Create(stream, xmlSettings))
            {
                stylesDef.WriteTo(xmlWriter);
            }
        }

        /// <summary>
        /// Every source style is renamed and appended to the target styles even if a style of that
        /// name already exists there. For example, Normal from a sub-template with suffix X is
        /// added as NormalX beside the host's Normal.
        /// </summary>
        private static void MergeStyles(XDocument stylesDefFrom, WordprocessingDocument docTo, string styleToPostfix)
        {
            XNamespace wns = XNamespace.Get(@"http://schemas.openxmlformats.org/wordprocessingml/2006/main");
            XDocument stylesDefTo = LoadStylesDefinition(docTo);
            foreach (var styleElement in stylesDefFrom.Descendants(wns + "style"))
            {
                var styleIdAttrb = styleElement.Attribute(wns + "styleId");
                styleIdAttrb.Value = styleIdAttrb.Value + styleToPostfix;
                var styleNameElt = styleElement.Element(wns + "name");
                // The display name is replaced by the suffixed id, so it no longer matches the
                // source name but stays unique.
                if (styleNameElt != null) { styleNameElt.Attribute(wns + "val").Value = styleIdAttrb.Value; }

                stylesDefTo.Root.Add(styleElement);
            }
            // The whole target styles document is written back in one step.
            SaveStylesDefinition(docTo, stylesDefTo);
        }


        /// <summary>
        /// Turns an SdtId value into the unsigned text form used for ids in the configuration by
        /// adding 2^32 to negative values. For example, -1 becomes 4294967295 and -2147483648
        /// becomes 2147483648, while 5 stays 5.
        /// </summary>
        public static string FixWordElementId(long id)
        {
            long fixedId = id;
            if (id < 0)
            {
                const long MIN_OVERFLOW = 4294967296;
                fixedId = id + MIN_OVERFLOW;
            }
            return fixedId.ToString(CultureInfo.InvariantCulture);
        }

        #endregion
        #region Flatten


        /// <summary>
        /// Lists the container types whose children may serve as import anchors. The match is on
        /// the exact runtime type, so derived types do not count.
        /// </summary>
        private static bool IsRootElement(OpenXmlElement element)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }
            var rootType = new[] {
                    typeof(Body),
                    typeof(Header),
                    typeof(Footer),
                    typeof(TableCell),
                    typeof(TableRow),
                    typeof(SdtContentRun),
                    typeof(SdtContentBlock)
                };

            return rootType.Any((Type rt) => element.GetType() == rt);
        }

        /// <summary>
        /// Flattens headers, footers and then the body through the shared XSLT, passing the control
        /// metadata as a navigator. It always returns true.
        /// </summary>
        internal static bool Flatten(WordprocessingDocument doc, TemplateConfig tplConfig)
        {
            // this navigator is immutable totally okay for sharing , no lock is needed.
            XPathNavigator ccMetaData = tplConfig.ControlInfoSet.ToXml().CreateNavigator();

            IList<HeaderPart> headerPartList = doc.MainDocumentPart.HeaderParts.ToList();
            for (int i = 0; i < headerPartList.Count; i++)
            {
                OpenXmlPart openXmlPart = headerPartList[i];
                Flatten_OpenXmlPart(doc, openXmlPart, ccMetaData);
            }

            IList<FooterPart> footerPartList = doc.MainDocumentPart.FooterParts.ToList();
            for (int i = 0; i < footerPartList.Count; i++)
            {
                OpenXmlPart openXmlPart = footerPartList[i];
                Flatten_OpenXmlPart(doc, openXmlPart, ccMetaData);
            }

            Flatten_OpenXmlPart(doc, doc.MainDocumentPart, ccMetaData);
            return true;
        }

        /// <summary>
        /// Flattens a package using its own configuration part and then deletes that part. The
        /// package must carry that part, since its content is read directly.
        /// </summary>
        private static bool Flatten(WordprocessingDocument doc)
        {
            var customXmlPart = GetLanraVikCustomXmlPart(doc);
            var tplConfigXml = GetOpenXmlPartContent(customXmlPart).Root;
            var tplConfig = TemplateConfig.FromXml(tplConfigXml);
            var flattened = Flatten(doc, tplConfig);

            // after the template would have been flatten the original customXmlPart is no longer useful
            doc.MainDocumentPart.DeletePart(customXmlPart);

            return flattened;
        }

        /// <summary>
        /// Holds the compiled flatten stylesheet, built once on first use and shared by all calls;
        /// the lock object guards its creation.
        /// </summary>
        private static XslCompiledTransform _cachedFlattenCC = null;
        private static readonly object _cachedFlattenCCLock = new object();

        private static void Flatten_OpenXmlPart(WordprocessingDocument doc, OpenXmlPart part, XPathNavigator ccMetaData)
        {
            // The resolver uses the process's default credentials for any document or import the
            // stylesheet loads during the transform.
            XmlResolver xmlResolver = new XmlUrlResolver();
            xmlResolver.Credentials = CredentialCache.DefaultCredentials;
            XsltArgumentList args = new XsltArgumentList();
            // The stylesheet receives the control metadata as the ccData parameter, in the empty
            // namespace.
            args.AddParam("ccData", String.Empty, ccMetaData);

            MemoryStream memorystream = null;
            XmlReader reader = null;
            try
            {
                using (memorystream = new MemoryStream())
                {
                    using (Stream stream = part.GetStream(FileMode.Open, FileAccess.Read))
                    using (reader = XmlReader.Create(stream))
                    {
                        var settings = new XmlWriterSettings();
                        var writer = XmlWriter.Create(memorystream, settings);
                        // The transform streams the part's XML through the stylesheet into memory.
                        // The output replaces the part only after the transform finishes, so a
                        // failing transform leaves the part as it was.
                        FlattenCC.Transform(reader, args, writer, xmlResolver);
                        writer.Flush();
                    }
                    memorystream.Seek(0, SeekOrigin.Begin);
                    // FeedData replaces the part's content with the transformed XML.
                    part.FeedData(memorystream);                    
                }
                // Reload makes the cached root tree re-read the new content. Without it, the tree
                // would still hold the old XML, and a later Save would overwrite the transform's
                // result.
                part.RootElement.Reload();
            }
            catch (Exception ex)
            {
                // Nested exceptions are unwrapped to the innermost one, for example an error
                // raised inside the stylesheet and wrapped by the transform, so callers see its
                // message. An exception with no inner one is rethrown unchanged.
                if (ex.InnerException != null)
                {
                    Exception innermost = ex;
                    while (innermost.InnerException != null)
                    {
                        innermost = innermost.InnerException;
                    }
                    throw innermost;
                }
                throw;
            }
        }

        private static XslCompiledTransform FlattenCC
        {
            get
            {
                if (_cachedFlattenCC == null)
                {
                    lock (_cachedFlattenCCLock)
                    {
                        if (_cachedFlattenCC == null)
                        {
                            lock (_cachedFlattenCCLock)
                            {
                                // The stylesheet is an embedded resource of this assembly.
                                // XsltSettings(true, true) enables the document function and
                                // embedded scripts, and a null resolver is used while loading.
                                var xslt = new XPathDocument(typeof(WordOOXMLHelper).Assembly.GetManifestResourceStream("Zenveza.Api.FlattenCC.xslt"));
                                var transform = new XslCompiledTransform(false);
                                var settings = new XsltSettings(true, true);
                                transform.Load(xslt, settings, null);
                                _cachedFlattenCC = transform;
                            }
                        }
                    }
                }

                return _cachedFlattenCC;
            }
        }
        #endregion
    }
}
