// Stand-in for Office's shared library (Microsoft.Office.Core) and OLE's stdole.IPictureDisp: the members the
// add-in calls. Custom XML parts are the .docx package's own; GetImageMso gives a blank bitmap, as there is no
// icon library here.
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using DocumentFormat.OpenXml.Packaging;

namespace stdole
{
    /// <summary>An OLE picture. Handle is 64 bits wide here: under Mono a bitmap handle is a pointer.</summary>
    public interface IPictureDisp
    {
        long Handle { get; }
        int hPal { get; }
        /// <summary>1 for a bitmap.</summary>
        short Type { get; }
    }
}

namespace Microsoft.Office.Core
{
    public enum RibbonControlSize { RibbonControlSizeRegular = 0, RibbonControlSizeLarge = 1 }

    public class CommandBars
    {
        public stdole.IPictureDisp GetImageMso(string IdMso, int Width, int Height) => new Picture(new Bitmap(Width, Height));

        private sealed class Picture : stdole.IPictureDisp
        {
            public Picture(Bitmap bitmap) { Handle = bitmap.GetHbitmap().ToInt64(); }
            public long Handle { get; }
            public int hPal => 0;
            public short Type => 1;
        }
    }

    public class CustomXMLParts : IEnumerable
    {
        private readonly MainDocumentPart _main;
        private readonly List<CustomXMLPart> _parts;

        internal CustomXMLParts(MainDocumentPart main, IEnumerable<CustomXMLPart> parts)
        {
            _main = main;
            _parts = parts?.ToList() ?? main.CustomXmlParts.Select(p => new CustomXMLPart(main, p)).ToList();
        }

        public CustomXMLParts SelectByNamespace(string NamespaceURI) => new CustomXMLParts(_main, _parts.Where(p => p.NamespaceURI == NamespaceURI));

        /// <summary>
        /// The string is written out as the part's content without any check that it is well-formed
        /// XML, and SchemaCollection is ignored; Office refuses XML that is not well formed.
        /// </summary>
        public CustomXMLPart Add(string XML = "", object SchemaCollection = null)
        {
            var part = _main.AddCustomXmlPart(CustomXmlPartType.CustomXml);
            using (var writer = new StreamWriter(part.GetStream(FileMode.Create)))
            {
                writer.Write(XML);
            }
            var result = new CustomXMLPart(_main, part);
            _parts.Add(result);
            return result;
        }

        public IEnumerator GetEnumerator() => _parts.GetEnumerator();
    }

    public class CustomXMLPart
    {
        private readonly MainDocumentPart _main;
        private readonly CustomXmlPart _part;

        internal CustomXMLPart(MainDocumentPart main, CustomXmlPart part) { _main = main; _part = part; }

        public string XML
        {
            get
            {
                using (var reader = new StreamReader(_part.GetStream(FileMode.Open, FileAccess.Read)))
                {
                    return reader.ReadToEnd();
                }
            }
        }

        internal string NamespaceURI
        {
            get
            {
                try { return XElement.Parse(XML).Name.NamespaceName; }
                catch (System.Xml.XmlException) { return ""; }
            }
        }

        public void Delete() => _main.DeletePart(_part);
    }
}
