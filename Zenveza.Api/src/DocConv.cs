/*
 * Converts a DOCX stream to the requested output format with GemBox.Document. If the target is a
 * Word format and no password is given, the input stream comes back untouched. DOC, DOCX and Word
 * count as one target, so a DOC request produces DOCX output. A real conversion loads the input as
 * DOCX and saves it into a new MemoryStream rewound to the start. Any failure comes out as
 * InvalidOperationException. Callers compare the returned stream with the input by reference to
 * learn whether conversion happened.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using GemBox.Document;

namespace Zenveza.Api
{
    /// <summary>
    /// Handles various document format conversions 
    /// </summary>
    internal static class DocConv
    {
        /// <summary>
        /// Runs once, before the class is first used. If SetLicense throws, the class raises
        /// TypeInitializationException on every later use.
        /// </summary>
        static DocConv()
        {
            var serial = "";
            GemBox.Document.ComponentInfo.SetLicense(UTF8Encoding.UTF8.GetString(Convert.FromBase64String(serial)).Replace("!", "-").Replace("?", "/").Replace("FAC", "KEY_PART").Replace("END", "==A"));

        }

        /// <summary>
        /// Convert an inputstream (assumed to be of docx format) to the requested outputformat.
        /// </summary>
        public static Stream ConvertFileFormat(Stream inputStream, DocumentFileFormat targetFormat, string password)
        {
            //normalize to DocxFormat
            switch (targetFormat)
            {
                // All Word variants collapse to Word so that the checks below test only one value.
                case DocumentFileFormat.DOC:
                case DocumentFileFormat.DOCX:
                case DocumentFileFormat.Word:
                    targetFormat = DocumentFileFormat.Word;
                    break;
            }

            Stream outputStream = new MemoryStream();

            // Word with password "x" is converted; PDF with no password is converted; Word with a
            // blank or whitespace password is passed through.
            if (targetFormat != DocumentFileFormat.Word || !string.IsNullOrWhiteSpace(password))
            {
                try
                {
                    // The input is always read as DOCX, whatever the target.
                    var loadOptions = LoadOptions.DocxDefault;
                    // Every branch of the switch that does not throw replaces this starting value.
                    SaveOptions saveOptions = SaveOptions.PdfDefault;

                    switch (targetFormat)
                    {
                        case DocumentFileFormat.Word:
                            var docxSaveOptions = GemBox.Document.SaveOptions.DocxDefault;
                            if (!string.IsNullOrWhiteSpace(password))
                            {
                                // Saves the DOCX encrypted with the given password.
                                docxSaveOptions.Password = password;
                            }
                            saveOptions = docxSaveOptions;
                            break;
                        case DocumentFileFormat.PDF:
                            var pdfSaveOptions = GemBox.Document.SaveOptions.PdfDefault;
                            if (!string.IsNullOrWhiteSpace(password))
                            {
                                pdfSaveOptions.DocumentOpenPassword = password;
                                // Removes all permissions besides requiring the open password.
                                pdfSaveOptions.Permissions = PdfPermissions.None;
                            }
                            saveOptions = pdfSaveOptions;
                            break;
                        case DocumentFileFormat.XPS:
                            var xpsSaveOptions = GemBox.Document.SaveOptions.XpsDefault;
                            if (!string.IsNullOrWhiteSpace(password))
                            {
                                // Thrown inside the try, so the catch below wraps it as "Failed to
                                // convert to XPS, details: Password protection is not available
                                // for XPS format".
                                throw new InvalidOperationException("Password protection is not available for XPS format");
                            }
                            saveOptions = xpsSaveOptions;
                            break;
                        default:
                            // Any other enum value ends here, and the catch below wraps this
                            // exception too.
                            throw new ArgumentOutOfRangeException("outputFormat", string.Format("Unsupported outputformat: {0}", targetFormat));
                    }

                    // Reads from the stream's current position; DocBuilder seeks it to 0 before
                    // calling.
                    var gbDocFileModel = GemBox.Document.DocumentModel.Load(inputStream, loadOptions);
                    gbDocFileModel.Save(outputStream, saveOptions);

                    // Rewound so the caller can copy the result from its first byte.
                    outputStream.Seek(0, SeekOrigin.Begin);
                }
                catch (Exception ex)
                {
                    //no exceptions via API leakage; rather throw informational exception back to caller
                    var exMsg = ex.Message.Contains("serial") ? "GB-version-mismatch" : ex.Message;
                    // A message containing "serial" is replaced by a fixed code, and the original
                    // exception is not attached as inner exception.
                    throw new InvalidOperationException(string.Format("Failed to convert to {0}, details: {1}", targetFormat, exMsg));
                }
            }
            else
            {
                // Returning the same instance is how callers detect the pass-through; the input's
                // position is left as it was.
                outputStream = inputStream;
            }

            return outputStream;
        }



    }
}
