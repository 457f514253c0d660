/*
 * Holds the per-build settings that DocBuilder fills in and hands to every template processor
 * hook.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;

namespace Zenveza.Api
{
    internal class BuildOptions
    {
        public System.Xml.XPath.XPathNavigator Data { get; set; }

        public bool ValidatePackage { get; set; }

        public ConcurrentBag<ProcessingLogLine> ProcessingLog { get; set; }

        public CultureInfo RenderCulture { get; set; }

        public Dictionary<string, string> Namespaces { get; set; }
    }
}
