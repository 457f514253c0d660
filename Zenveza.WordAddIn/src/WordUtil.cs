/*
 * Wraps the Word interop and VSTO calls the add-in needs: detecting the running Word version,
 * inserting Zenveza placeholder content controls and keeping their title, tag, colour and
 * placeholder text in step with their control-info records, converting Office icons to images,
 * reading SDT ids from Open XML, saving a document as a package stream and opening returned file
 * data from a temp folder. Insertion runs InsertZenvezaControl, which picks the Word control type
 * and a unique label, then InsertContentControl, which clears or keeps the selection and checks
 * the enclosing control, then UpdateContentControl, and only then is the new record added to the
 * active template config.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Microsoft.Office.Interop.Word;
using Zenveza.Api;
using Zenveza.Api.ControlInfo;
using Zenveza.WordAddIn.Properties;
using MSWord = Microsoft.Office.Interop.Word;
using OOXMLSdtShorthand = DocumentFormat.OpenXml.Wordprocessing;
using OOXMLTypeShorthand = DocumentFormat.OpenXml;
using stdole;
using VstoWord = Microsoft.Office.Tools.Word;

namespace Zenveza.WordAddIn
{
    /// <summary>
    /// Utility class for all Word-specific operations
    /// </summary>
    internal static class WordUtil
    {
        /// <summary>
        /// Once set by Version() it is never cleared, so later calls return it without reading
        /// Application.Version again.
        /// </summary>
        private static WordVersion ? _wordVersion = null;

        /// <summary>
        /// Gets the Office version
        /// </summary>
        /// <returns></returns>
        public static WordVersion Version()
        {
            if (_wordVersion != null)
            {
                return _wordVersion.Value;
            }

            WordVersion result = WordVersion.V2003OrBelow;

            decimal version;

            // Parsed with the invariant culture, so "15.0" becomes 15.0m and maps to V2013
            // whatever the user's locale. If parsing fails, V2003OrBelow is kept and cached.
            if (decimal.TryParse(Globals.ThisAddIn.Application.Version, NumberStyles.Any, CultureInfo.InvariantCulture, out version))
            {
                if (version >= 16.0m)
                {
                    result = WordVersion.V2016OrAbove;
                }
                else if (version >= 15.0m && version < 16.0m)
                {
                    result = WordVersion.V2013;
                }
                else if (version >= 14.0m && version < 15.0m)
                {
                    result = WordVersion.V2010;
                }
                else if (version >= 12.0m && version < 14.0m)
                {
                    result = WordVersion.V2007;
                }
                else
                {
                    result = WordVersion.V2003OrBelow;
                }
            }

            _wordVersion = result;

            return _wordVersion.Value;
        }

        /// <summary>
        /// Returns the content control enclosing the selection's range, or null when the selection
        /// or its range is null or the COM call throws.
        /// </summary>
        public static ContentControl GetParentCC(Selection selection)
        {
            try
            {
                return selection != null && selection.Range != null ? selection.Range.ParentContentControl : null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        public static bool IsDocumentEditable(Document doc)
        {
            if (doc == null)
            {
                return false;
            }

            try
            {
                // The compatibility-mode check only applies when Version() compares at or above
                // V2010; a document in Word 2003 compatibility mode then counts as not editable.
                // Any COM exception also yields false.
                return !doc.ReadOnly &&
                    (Version() < WordVersion.V2010 || doc.CompatibilityMode > (int)WdCompatibilityMode.wdWord2003) &&
                    !doc.DisableFeatures;
            }
            catch
            {
                return false;
            }
        }

        public static void InsertZenvezaControl(Document doc, TemplateConfig tplConfig, lanraVikControlType ccType)
        {
            // The label must be unique within the active template config, while the starting
            // number below comes from the tplConfig argument.
            TemplateConfig activeTplConfig = Globals.ThisAddIn.ActiveTemplateConfig;

            var controlType = WdContentControlType.wdContentControlRichText;
            bool hasContent = false;

            // ForEach, If and UseContext keep the selection as their content and stay unlocked.
            // ImageOf, BarcodeOf and Signature become picture controls. All other types are
            // locked rich-text controls.
            switch (ccType)
            {
                case lanraVikControlType.ForEach:
                case lanraVikControlType.If:
                case lanraVikControlType.UseContext:
                    hasContent = true;
                    break;

                case lanraVikControlType.ImageOf:
                case lanraVikControlType.BarcodeOf:
                case lanraVikControlType.Signature:
                    controlType = WdContentControlType.wdContentControlPicture;
                    break;
            }

            // Example: with two ValueOf records in tplConfig the first candidate is "ValueOf3"; if
            // that label already exists (case-insensitively) in the active config, "ValueOf4" is
            // tried, and so on.
            var existingCcCount = tplConfig.ControlInfoSet.Count(ci => ci.ControlType == ccType);

            string label = null;

            var i = 1;

            do
            {
                label = string.Format(CultureInfo.InvariantCulture, "{0}{1}", ccType, existingCcCount + i);

                i++;
            }
            while (activeTplConfig.ControlInfoSet.Exists(cc => cc.Label.Equals(label, StringComparison.OrdinalIgnoreCase)));

            // insert the content control for this new section

            ContentControl cc = InsertContentControl(doc, label, controlType, hasContent, ccType);

            // Null when insertion was refused under the enclosing control or failed; in that case
            // no record is created.
            if (cc !=null)
            {
                // add its meta data structure to our Zenveza template info set
                var ci = lanraVikControlInfoFactory.Create(ccType, cc.ID);

                // Defaults are applied before the label is set so they cannot overwrite it.
                ci.InitDefaults();

                ci.Label = label;

                // Writes title, tag and placeholder text from the record onto the new Word control
                // before the record joins the set.
                UpdateContentControl(cc, ci);

                activeTplConfig.ControlInfoSet.Add(ci);
            }
        }

        /// <summary>
        /// Inserts the appropriate content control at the current selection and adds it to the document.
        /// </summary>
        /// <param name="doc">The containing document.</param>
        /// <param name="label"></param>
        /// <param name="ccType">Type of the cc.</param>
        /// <param name="hasContent"></param>
        public static ContentControl InsertContentControl(Document doc, string label, WdContentControlType controlType, bool hasContent, lanraVikControlType ccType)
        {
            // take care of the selection for content controls that need content

            CreateSafeCCRange(doc, hasContent);

            var tplConfig = Globals.ThisAddIn.ActiveTemplateConfig;

            // Get the ContentControl that contains the current selection

            var parentCC = GetParentCC(doc.Application.Selection);

            // Insertion is refused inside controls whose record type forbids children; an
            // untracked enclosing control allows it.
            if (parentCC != null && !IsChildContentControlAllowed(parentCC, tplConfig.ControlInfoSet))
            {
                MiscUtil.ShowError("It's not allowed to insert this placeholder here.");

                return null;
            }

            // generate ID
            var id = Guid.NewGuid().ToString("D", CultureInfo.InvariantCulture);

            VstoWord.ContentControlBase vstoCC = null;

            try
            {
                using (VstoWord.Document vstoDoc = Globals.Factory.GetVstoObject(doc))
                {
                    switch (controlType)
                    {
                        case WdContentControlType.wdContentControlRichText:
                            
                            // This name-only overload adds the control at the current selection.
                            var ccRichText = vstoDoc.Controls.AddRichTextContentControl(id);
                            
                            ccRichText.Title = label;
                            // Types that wrap content keep it editable; all others lock their
                            // contents so the user cannot type inside the placeholder.
                            ccRichText.LockContents = !hasContent;

                            vstoCC = ccRichText;
                            
                            break;

                        case WdContentControlType.wdContentControlPicture:
                            var ccPicture = vstoDoc.Controls.AddPictureContentControl(id);

                            ccPicture.Title = label;
                            // Hides Word's insert-picture icon so the assigned placeholder image
                            // is what shows.
                            ccPicture.ShowInsertPictureIcon = false;
                            // BarcodeOf gets the barcode image. ImageOf and Signature get the
                            // generic placeholder image.
                            ccPicture.Image = ccType == lanraVikControlType.BarcodeOf ? Resources.barcode : Resources.ImageOfPlaceholder;

                            vstoCC = ccPicture;
                            break;

                        default:
                            // Only rich-text and picture controls are supported. This exception is
                            // caught below, shown and turned into a null result.
                            throw new ArgumentOutOfRangeException("controlType", "Unsupported content control type: " + controlType);
                    }
                }
            }
            catch (Exception ex)
            {
                // Every failure, including an unsupported type, is shown and returns null.
                MiscUtil.ShowError(ex);
                return null;
            }

            // Every path that reaches here assigned vstoCC, so the underlying interop control is
            // returned.
            return vstoCC.InnerObject;
        }

        private static void CreateSafeCCRange(Document doc, bool hasContent)
        {
            if (!hasContent)
            {
                // Optional Unit and Count are passed as Missing, so Delete removes exactly the
                // selected text.
                if (doc.Application.Selection.End > doc.Application.Selection.Start)
                {
                    object missing = Missing.Value;
                    doc.Application.Selection.Delete(ref missing, ref missing); // deletes selection
                }
            }
        }

        /// <summary>
        /// Returns the intersection of two ranges: from the later start to the earlier end.
        /// Example: 5..20 and 10..30 give 10..20; 0..5 and 5..9 give an empty range at 5; disjoint
        /// ranges give null. Either argument being null throws.
        /// </summary>
        private static Range GetOverlappingRange(Range rangeLeft, Range rangeRight)
        {
            if (rangeLeft == null)
            {
                throw new ArgumentNullException("rangeLeft");
            }

            if (rangeRight == null)
            {
                throw new ArgumentNullException("rangeRight");
            }

            var maxStart = Math.Max(rangeLeft.Start, rangeRight.Start);
            var minEnd = Math.Min(rangeLeft.End, rangeRight.End);

            if (maxStart <= minEnd)
            {
                return rangeLeft.Document.Range(maxStart, minEnd);
            }
            else
            {
                return null;
            }
        }

        private static bool IsChildContentControlAllowed(ContentControl parentCC, lanraVikControlInfoSet ciSet)
        {
            // The enclosing control's Tag is matched to a record Id; SingleOrDefault throws if two
            // records share that Id.
            var ci = ciSet.SingleOrDefault(_ci => _ci.Id == parentCC.Tag);

            if (ci != null)
            {
                // no child content controls allowed in certain cases

                switch (ci.ControlType)
                {
                    case lanraVikControlType.ValueOf:
                    case lanraVikControlType.BarcodeOf:
                    case lanraVikControlType.ImportTemplate:
                    case lanraVikControlType.Helper:
                    case lanraVikControlType.Hyperlink:
                    case lanraVikControlType.Signature:
                        return false;

                    default:
                        break;
                }
            }

            return true;
        }

        public static void UpdateContentControl(ThisAddIn addIn, Document doc, string contentControlId, lanraVikControlInfo contentControlInfo)
        {
            if (doc == null)
            {
                throw new ArgumentNullException("doc");
            }

            if (string.IsNullOrWhiteSpace(contentControlId))
            {
                throw new ArgumentNullException("contentControlId");
            }

            if (contentControlInfo == null)
            {
                throw new ArgumentNullException("contentControlInfo");
            }

            // search for content controls in the active selection or the document main story

            IEnumerable<ContentControl> allContentControls = null;

            // Without an active selection the whole document's controls are searched; otherwise
            // only the story of the selection, so controls in headers or footers are found when
            // the selection is there.
            if (addIn.ActiveSelection == null)
            {
                allContentControls = doc.ContentControls.OfType<ContentControl>();
            }
            else
            {
                WdStoryType storyType = addIn.ActiveSelection.StoryType;

                allContentControls = doc.StoryRanges[storyType].ContentControls.OfType<ContentControl>();
            }

            // Throws if two controls share the ID; a missing control raises
            // ArgumentOutOfRangeException below.
            var selectedCC = allContentControls.SingleOrDefault(cc => cc.ID == contentControlId);

            if (selectedCC == null)
            {
                throw new ArgumentOutOfRangeException("contentControlId", "No content control found with ID '" + contentControlId + "'");
            }

            UpdateContentControl(selectedCC, contentControlInfo);
        }

        public static void UpdateContentControl(ContentControl contentControl, lanraVikControlInfo contentControlInfo)
        {
            if (contentControl == null)
            {
                throw new ArgumentNullException("contentControl");
            }

            if (contentControlInfo == null)
            {
                throw new ArgumentNullException("contentControlInfo");
            }

            WordVersion ver = Version();

            // Colour is only applied on Word 2013 and later, and any failure setting it is ignored
            // so the title and tag are still written.
            if (ver == WordVersion.V2013 || ver == WordVersion.V2016OrAbove)
            {
                try
                {
                    contentControl.Color = WdColor.wdColorOrange;
                }
                catch (Exception ex)
                {
                }
            }

            contentControl.Title = contentControlInfo.Label;
            contentControl.Tag = contentControlInfo.TagName;

            if (contentControlInfo is BaseTextControlInfo)
            {
                var baseTextControlInfo = (BaseTextControlInfo)contentControlInfo;

                // Only text-type records carry placeholder text; other controls keep whatever
                // placeholder they already have.
                contentControl.SetPlaceholderText(Text: baseTextControlInfo.PlaceholderText);
            }
        }

        public static Image GetImage(Application app, string imageMso, int width, int height)
        {
            // Gets the built-in Office icon as an OLE picture; the pixel-by-pixel conversion is
            // tried first and the handle-based ConvertImg is the fallback when it throws.
            IPictureDisp nativeImage = app.CommandBars.GetImageMso(imageMso, width, height);

            Image img = null;

            try
            {
                img = IPictureDispConverter.ConvertPixelByPixel(nativeImage);
            }
            catch
            {
                img = ConvertImg(nativeImage);
            }

            return img;
        }

        public static Image ConvertImg(IPictureDisp image)
        {
            Image newImage = null;

            // Type 1 is the OLE bitmap picture type; any other type gives null.
            if (image.Type == 1)
            {
                newImage = Image.FromHbitmap(new IntPtr(image.Handle), new IntPtr(image.hPal));
            }

            return newImage;
        }

        public static string GetZenvezaIdForCC(this OOXMLSdtShorthand.SdtElement elementCurrent)
        {
            if (elementCurrent == null)
            {
                return null;
            }

            // Single throws if the element has no sdtPr or no id child, or more than one.
            var sdtProperties = elementCurrent.ChildElements.OfType<OOXMLSdtShorthand.SdtProperties>().Single();
            var sdtId = sdtProperties.ChildElements.OfType<OOXMLSdtShorthand.SdtId>().Single();

            long longIdValue = sdtId.Val.Value;

            // Adding 2^32 restores the unsigned reading of a negative value. Example: -1 becomes
            // 4294967295 and -2 becomes 4294967294; non-negative values pass through unchanged.
            if (longIdValue < 0) // value is signed, but in reality unsigned - we have a (byte) cast problem here
            {
                long integerOverflow = (long)uint.MaxValue + 1; // can't use simple int here
                longIdValue = longIdValue + integerOverflow;
            }

            return longIdValue.ToString(CultureInfo.InvariantCulture);
        }

        public static void SaveDocument(Document doc, Stream targetStream)
        {
            if (doc == null)
            {
                throw new ArgumentNullException("doc");
            }

            if (targetStream == null)
            {
                throw new ArgumentNullException("targetStream");
            }

            if (!targetStream.CanWrite)
            {
                throw new ArgumentException("targetStream cannot be written to", "targetStream");
            }

            // WordOpenXML is the document as flat OPC XML; whitespace is preserved so text runs
            // keep their spaces while it is converted back to a package.
            using (Stream packageStream = FlatOPCManager.ConvertFlatOpcToPackage(XElement.Parse(doc.WordOpenXML, LoadOptions.PreserveWhitespace)))
            {
                // The converted stream is rewound before copying; the target is written from its
                // own current position.
                packageStream.Seek(0, SeekOrigin.Begin);
                packageStream.CopyTo(targetStream);
            }
        }

        public static Document OpenDocument(byte[] fileData, Application wordApp, string filename, DocumentFileFormat format, bool asReadonly)
        {
            // Runs first so an unknown format throws before any folder or file is touched.
            string fileExtentionForFormat = GetFileExtentionForFormat(format);

            var outputPath = Path.Combine(Path.GetTempPath(), "Zenveza Word AddIn");

            DirectoryInfo di = new DirectoryInfo(outputPath);

            if (!di.Exists)
            {
                di.Create();
            }

            // An empty name becomes a new GUID; a name already ending in the format's extension
            // loses it, so "Report.docx" becomes "Report" and the extension is not doubled.
            if (string.IsNullOrWhiteSpace(filename))
            {
                filename = Guid.NewGuid().ToString();
            }
            else if (filename.EndsWith(fileExtentionForFormat, StringComparison.OrdinalIgnoreCase))
            {
                filename = filename.Substring(0, filename.Length - fileExtentionForFormat.Length);
            }

            string filePath = null;

            bool pathIsFree = true;
            var suffixNumber = 0;

            string candidateName = filename;

            // An existing file is deleted so its name can be reused; if deletion fails, for
            // example because the file is still open, "Report(1)", "Report(2)" and so on are tried
            // until a path is free or deletable.
            do
            {
                pathIsFree = true;

                filePath = Path.Combine(outputPath, candidateName + fileExtentionForFormat);

                if (File.Exists(filePath))
                {
                    try
                    {
                        File.Delete(filePath);
                    }
                    catch (Exception ex)
                    {
                        pathIsFree = false;
                        suffixNumber++;

                        candidateName = string.Format(CultureInfo.InvariantCulture, "{0}({1})", filename, suffixNumber);
                    }
                }
            }
            while (!pathIsFree);

            try
            {
                FileUtil.WriteFile(filePath, fileData);
            }
            catch (Exception ex)
            {
                // A write failure is shown to the user and reported as null, like the non-Word
                // formats.
                MiscUtil.ShowError("Unexpected error while opening test-result: {0}", ex.Message);

                return null;
            }

            // DOC and DOCX both map to ".docx" and open inside Word; PDF and XPS are handed to the
            // system viewer.
            if (fileExtentionForFormat.Equals(".docx", StringComparison.OrdinalIgnoreCase))
            {
                Documents wordDocs = wordApp.Documents;
                object fileName = filePath;
                object confirmConversionsMissing = Missing.Value;
                // Positional arguments for Documents.Open: ReadOnly is asReadonly, AddToRecentFiles
                // is false, and Revert is true, so an already-open copy of this path is reloaded
                // from disk.
                object isReadOnly = asReadonly;
                object addToRecentFiles = false;
                object passwordDocumentMissing = Missing.Value;
                object passwordTemplateMissing = Missing.Value;
                object revert = true;
                object writePasswordDocumentMissing = Missing.Value;
                object writePasswordTemplateMissing = Missing.Value;
                object formatMissing = Missing.Value;
                object encodingMissing = Missing.Value;
                object visibleMissing = Missing.Value;
                object openAndRepairMissing = Missing.Value;
                object documentDirectionMissing = Missing.Value;
                object noEncodingDialogMissing = Missing.Value;
                object xmlTransformMissing = Missing.Value;

                return wordDocs.Open(ref fileName, ref confirmConversionsMissing, ref isReadOnly, ref addToRecentFiles, ref passwordDocumentMissing, ref passwordTemplateMissing, ref revert, ref writePasswordDocumentMissing, ref writePasswordTemplateMissing, ref formatMissing, ref encodingMissing, ref visibleMissing, ref openAndRepairMissing, ref documentDirectionMissing, ref noEncodingDialogMissing, ref xmlTransformMissing);
            }
            
            // The file is opened outside Word, so no Document exists to return and null is
            // returned.
            OpenFileUsingSystem(filePath);

            return null;
        }

        /// <summary>
        /// Always returns true; OpenDocument ignores the result.
        /// </summary>
        private static bool OpenFileUsingSystem(string filename)
        {
            MiscUtil.OpenBrowser(filename, false);

            return true;
        }

        public static string GetFileExtentionForFormat(DocumentFileFormat format)
        {
            switch (format)
            {
                // DOC shares the ".docx" extension, so its data is saved and opened as a .docx
                // file.
                case DocumentFileFormat.DOC:
                case DocumentFileFormat.DOCX:
                    return ".docx";

                case DocumentFileFormat.PDF:
                    return ".pdf";

                case DocumentFileFormat.XPS:
                    return ".xps";

                default:
                    throw new ArgumentOutOfRangeException("format", "Format unknown for determining file extension");
            }
        }
    }
}
