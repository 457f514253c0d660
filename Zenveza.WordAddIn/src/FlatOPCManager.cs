using System.IO;
using System.Xml.Linq;
using DocumentFormat.OpenXml.Packaging;

namespace Zenveza.WordAddIn
{
    /// <summary>
    /// Converts Word's Flat OPC XML (Document.WordOpenXML) to a .docx package.
    /// </summary>
    internal static class FlatOPCManager
    {
        /// <summary>
        /// Returns a new memory stream holding the package, positioned at its start.
        /// </summary>
        public static Stream ConvertFlatOpcToPackage(XElement flatOpc)
        {
            var stream = new MemoryStream();
            using (WordprocessingDocument.FromFlatOpcDocument(new XDocument(flatOpc), stream, false))
            {
            }
            stream.Seek(0, SeekOrigin.Begin);
            return stream;
        }
    }
}
