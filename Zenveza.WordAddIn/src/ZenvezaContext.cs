/*
 * Holds the add-in's license flag and runs a test generation of an open Word document. The
 * document is saved into memory, and that copy is served to DocBuilder through a resource provider
 * rooted at the document's folder. The result is built from XML or JSON data and opened read-only
 * in Word. Build errors are shown in a message box and reported as false. A failure to open the
 * result is shown but still returns true.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Microsoft.Office.Interop.Word;
using Application = Microsoft.Office.Interop.Word.Application;
using Document = Microsoft.Office.Interop.Word.Document;
using Zenveza.Api;
using Zenveza.WordAddIn.Controls;

namespace Zenveza.WordAddIn
{
    public static class ZenvezaContext
    {
        /// <summary>
        /// Set only by ApplyLicense, and only after License.ApplyLicense returns; if that call
        /// throws, the flag keeps its previous value.
        /// </summary>
        public static bool IsLicenseApplied;

        public static string GetLicenseDescription()
        {
            return License.LicenseDescription;
        }

        public static void ApplyLicense(string licenseText)
        {
            License.ApplyLicense(licenseText);
            IsLicenseApplied = true;
        }

        public static bool TestTemplate(Application application, Document doc, string dataXml, string dataJson, bool showProcessingLog, DocumentFileFormat outputFormat, string password)
        {
            if (application == null)
            {
                throw new ArgumentNullException("application");
            }

            if (doc == null)
            {
                throw new ArgumentNullException("doc");
            }

            // Only one data source is used: XML wins when both are supplied, and JSON is read only
            // when dataXml is null.
            if (dataXml == null && dataJson == null)
            {
                throw new ArgumentNullException("dataXml", "Either dataXml or dataJson must be supplied");
            }

            string templateName = doc.Name;

            frmProgressIndicator progress = new frmProgressIndicator { CanCancel = false, Caption = "Result - " + templateName, AutoIncrementDuration = TimeSpan.FromMilliseconds(100) };
            progress.Title = "Generating document...";
            progress.Show();
            try
            {
                // Save the template in memory, because the file may be locked by the Word process
                MemoryStream templateContent = new MemoryStream();
                WordUtil.SaveDocument(doc, templateContent);
                templateContent.Seek(0, SeekOrigin.Begin);

                string error = null;
                // Stays null when no log is requested; it is then passed to Build as null and
                // never shown.
                ProcessingLog log = showProcessingLog ? new ProcessingLog() : null;

                // Determine the base URL
                Uri baseUri;
                // When the escaped full name parses as an absolute URI, the base keeps everything
                // up to and including the last slash or backslash, so the trailing separator marks
                // it as a folder.
                if (Uri.IsWellFormedUriString(Uri.EscapeUriString(doc.FullName), UriKind.Absolute))
                {
                    int lastSeparatorIndex = doc.FullName.LastIndexOfAny(new[] { '/', '\\' });
                    baseUri = new Uri(doc.FullName.Substring(0, lastSeparatorIndex + 1), UriKind.Absolute);
                }
                else
                {
                    string directory = Path.GetDirectoryName(doc.FullName);
                    // A document that was never saved has no folder in its name, so the process's
                    // current directory becomes the base.
                    if (string.IsNullOrWhiteSpace(directory))
                    {
                        directory = Environment.CurrentDirectory;
                    }

                    baseUri = new Uri(directory, UriKind.Absolute);
                }

                MappedStreamResourceProvider resourceProvider = new MappedStreamResourceProvider(baseUri);
                // Requests for the template's own path are served from the in-memory copy instead
                // of the file on disk. A document never saved (e.g. "Document1") is served as a
                // .docx in the base folder.
                Uri templateUri = new Uri(resourceProvider.BaseUri, Path.HasExtension(doc.FullName) ? doc.FullName : doc.FullName + ".docx");
                // Mapping must happen before DocBuilder is created with templateUri, so the
                // builder reads the in-memory snapshot for that address.
                resourceProvider.MapStream(templateUri, templateContent);

                MemoryStream resultStream = new MemoryStream();
                try
                {
                    byte[] resultFormatted;
                    using (DocBuilder builder = new DocBuilder(templateUri.AbsoluteUri, resourceProvider))
                    {
                        // The chosen text is encoded as UTF-8 bytes, and the DataFormat passed to
                        // Build follows the same choice.
                        bool isXmlData = dataXml != null;
                        using (Stream dataStream = new MemoryStream(Encoding.UTF8.GetBytes(isXmlData ? dataXml : dataJson)))
                        {
                            builder.Build(dataStream, isXmlData ? DataFormat.Xml : DataFormat.Json, resultStream, log, outputFormat, password);
                        }
                    }
                    // The progress window is closed here so it is gone before the result opens;
                    // the catch and finally blocks call Close again on their own paths.
                    progress.Close();
                    resultFormatted = resultStream.ToArray();

                    // Errors here are shown but do not set error, so a built result that fails to
                    // open still makes the method return true.
                    try
                    {
                        WordUtil.OpenDocument(resultFormatted, application, "Result - " + templateName, outputFormat, asReadonly: true);
                    }
                    catch (Exception exc)
                    {
                        MiscUtil.ShowError("Failed to open the resulting document. Details: " + exc.Message);
                    }

                    if (showProcessingLog)
                    {
                        ShowProcessingLog(log, templateName);
                    }
                }
                catch (Exception exc)
                {
                    progress.Close();
                    error = exc.Message;
                    // Only the first inner exception's message is added; deeper causes are not
                    // included.
                    if (exc.InnerException != null)
                    {
                        error += "\n\n" + exc.InnerException.Message;
                    }
                }

                if (error != null)
                {
                    MessageBox.Show(error, "Failed to generate document", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
            }
            finally
            {
                progress.Close();
            }

            return true;
        }


        /// <summary>
        /// ShowDialog is modal, so TestTemplate does not return until the user closes the log
        /// window.
        /// </summary>
        private static void ShowProcessingLog(ProcessingLog processingLog, string templateName)
        {
            new frmProcessingLog { TemplateName = templateName, ProcessingLog = processingLog }.ShowDialog();
        }
    }
}
