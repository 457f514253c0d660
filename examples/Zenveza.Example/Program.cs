using System;
using System.IO;
using Zenveza.Api;

namespace Zenveza.Example
{
    /// <summary>
    /// Builds a template with an XML or JSON data file under the FREE licence and prints the
    /// processing log. The output's extension (.docx, .pdf, .xps, .doc) gives its format.
    /// </summary>
    static class Program
    {
        static int Main(string[] args)
        {
            if (args.Length != 3)
            {
                Console.Error.WriteLine("Usage: Zenveza.Example <template.docx> <data.xml|data.json> <output.docx|.pdf|.xps|.doc>");
                return 2;
            }
            Console.WriteLine(License.ApplyLicense("FREE"));

            // images and imported templates are looked up next to the template
            var template = Path.GetFullPath(args[0]);
            var provider = new ResourceProvider(new Uri(Path.GetDirectoryName(template) + Path.DirectorySeparatorChar), false);
            var dataFormat = Path.GetExtension(args[1]).Equals(".json", StringComparison.OrdinalIgnoreCase) ? DataFormat.Json : DataFormat.Xml;
            var outputFormat = (DocumentFileFormat)Enum.Parse(typeof(DocumentFileFormat), Path.GetExtension(args[2]).TrimStart('.'), true);

            var log = new ProcessingLog();
            try
            {
                using (var builder = DocBuilder.ForTemplate(Path.GetFileName(template), provider))
                using (var data = File.OpenRead(args[1]))
                using (var output = File.Create(args[2]))
                {
                    builder.Build(data, dataFormat, output, log, outputFormat);
                }
            }
            finally
            {
                foreach (var line in log)
                    Console.WriteLine("{0,-8} {1,-12} {2,-14} {3} {4}", line.ProcessingResult, line.ElementType, line.ElementName, line.QueryResult, line.ProcessingDetails);
            }
            Console.WriteLine("Written: " + args[2]);
            return 0;
        }
    }
}
