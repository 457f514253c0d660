// Part of the stand-in for GemBox.Document (see GemBox.Document.cs).
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using PdfSharpCore.Drawing;
using PdfSharpCore.Fonts;
using PdfSharpCore.Pdf;

namespace GemBox.Document
{
    /// <summary>
    /// Writes the paragraphs' text as A4 pages of DejaVu Sans, wrapped at the margins.
    /// </summary>
    internal static class PdfOutput
    {
        private const double Margin = 72, Leading = 14;

        private class DejaVuFontResolver : IFontResolver
        {
            public string DefaultFontName => "DejaVu Sans";
            /// <summary>
            /// The font is read from one fixed path, so File.ReadAllBytes throws where that file is
            /// absent. GemBox.Document uses the fonts the document names.
            /// </summary>
            public byte[] GetFont(string faceName) => File.ReadAllBytes("/usr/share/fonts/truetype/dejavu/DejaVuSans.ttf");
            /// <summary>
            /// Every family and style resolves to this one face, so bold and italic text is drawn
            /// as regular.
            /// </summary>
            public FontResolverInfo ResolveTypeface(string familyName, bool isBold, bool isItalic) => new FontResolverInfo("DejaVuSans");
        }

        static PdfOutput()
        {
            GlobalFontSettings.FontResolver = new DejaVuFontResolver();
        }

        public static void Write(IEnumerable<string> paragraphs, PdfSaveOptions options, Stream stream)
        {
            using (var pdf = new PdfDocument())
            {
                var font = new XFont("DejaVu Sans", 11);
                var page = pdf.AddPage();
                var gfx = XGraphics.FromPdfPage(page);
                var y = Margin;
                foreach (var paragraph in paragraphs)
                    foreach (var line in Wrap(gfx, font, paragraph, page.Width - 2 * Margin))
                    {
                        if (y + Leading > page.Height - Margin)
                        {
                            gfx.Dispose();
                            page = pdf.AddPage();
                            gfx = XGraphics.FromPdfPage(page);
                            y = Margin;
                        }
                        gfx.DrawString(line, font, XBrushes.Black, Margin, y, XStringFormats.TopLeft);
                        y += Leading;
                    }
                gfx.Dispose();

                if (!string.IsNullOrEmpty(options.DocumentOpenPassword))
                {
                    var security = pdf.SecuritySettings;
                    security.UserPassword = options.DocumentOpenPassword;
                    var owner = new byte[24];
                    using (var rng = RandomNumberGenerator.Create())
                        rng.GetBytes(owner);
                    security.OwnerPassword = Convert.ToBase64String(owner);
                    if (options.Permissions == PdfPermissions.None)
                        security.PermitAccessibilityExtractContent = security.PermitAnnotations = security.PermitAssembleDocument = security.PermitExtractContent =
                            security.PermitFormsFill = security.PermitFullQualityPrint = security.PermitModifyDocument = security.PermitPrint = false;
                }
                pdf.Save(stream, false);
            }
        }

        private static IEnumerable<string> Wrap(XGraphics gfx, XFont font, string text, double width)
        {
            var line = "";
            foreach (var word in text.Split(' '))
            {
                var longer = line.Length == 0 ? word : line + " " + word;
                if (line.Length > 0 && gfx.MeasureString(longer, font).Width > width)
                {
                    yield return line;
                    line = word;
                }
                else
                    line = longer;
            }
            yield return line;
        }
    }
}
