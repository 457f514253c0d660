using System;
using System.Collections.Generic;
using System.IO.Compression;
using System.Xml.Linq;
using System.Threading;

using Zenveza.Api.ControlInfo;

namespace Zenveza.Api
{
    /// <summary>
    /// Wraps options passed in LanraVik's docx document
    /// for zenveza (namespaces, control infos, etc).
    /// </summary>
    [Serializable]
    public sealed class TemplateConfig
    {
        private const string PROPERTIES_ELEMENT = "Properties";

        private Dictionary<string, string> _namespaces;

        /// <summary>
        /// Gets or sets the culture. If not set, returns the culture of the thread.
        /// </summary>
        public string Culture { get; set; }

        /// <summary>
        /// Gets or sets the namespaces. Initially, there are no namespaces.
        /// </summary>
        /// <remarks>
        /// Namespaces are used for methods and filters, so that methods and filters can also be
        /// specified additionally by its namespace and not only their pure name.
        /// </remarks>
        public Dictionary<string, string> Namespaces
        {
            get
            {
                return _namespaces;
            }
            set
            {
                // A null assignment becomes an empty dictionary, so IsEmpty and SaveNamespaces can
                // count and enumerate without a null check.
                _namespaces = value ?? new Dictionary<string, string>();
            }
        }


        /// <summary>
        /// Gets additional informations to the controls regarding to advanced features.
        /// </summary>
        public lanraVikControlInfoSet ControlInfoSet { get; private set; }


        /// <summary>
        /// Gets a value indicating whether this <see cref="T:Zenveza.Api.TemplateConfig"/> is empty.
        /// It is empty, only if no namespaces and no control infos are configured.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                // Culture does not count here: a config with only a culture set is still empty.
                return Namespaces.Count == 0 && ControlInfoSet.Count == 0;
            }
        }

        public TemplateConfig()
        {
            // Prefers the UI culture's name and uses the thread's formatting culture only when the
            // UI culture is null.
            Culture = Thread.CurrentThread.CurrentUICulture != null ? Thread.CurrentThread.CurrentUICulture.Name : Thread.CurrentThread.CurrentCulture.Name;
            Namespaces = new Dictionary<string, string>();
            ControlInfoSet = new lanraVikControlInfoSet();
        }

        public TemplateConfig(string culture, Dictionary<string, string> namespaces, lanraVikControlInfoSet controlInfoSet)
            : this()
        {
            // Null arguments keep the defaults from the parameterless constructor rather than
            // clearing them.
            Culture = culture ?? Culture;
            Namespaces = namespaces ?? Namespaces;
            ControlInfoSet = controlInfoSet ?? ControlInfoSet;
        }

        public XElement ToXml()
        {
            // FromXml reads the Namespaces and Properties sections under this same namespace URI,
            // so the two must stay in step.
            XElement xel = new XElement(XNamespace.Get("urn:lanraVik.zenveza.com") + "zenvezaConfig");
            xel.Add(SaveProperties());
            xel.Add(SaveNamespaces());
            xel.Add(SaveControlInfos());
            return xel;
        }

        /// <summary>
        /// Sections absent from the XML keep the defaults set by the parameterless constructor.
        /// </summary>
        public static TemplateConfig FromXml(XElement rootElement)
        {
            TemplateConfig config = new TemplateConfig();

            XNamespace ns = XNamespace.Get("urn:lanraVik.zenveza.com");

            XElement nsElement = rootElement.Element(ns + "Namespaces");
            if (nsElement != null)
            {
                config.Namespaces = LoadNamespaces(nsElement);
            }

            XElement ciElement = rootElement.Element(lanraVikControlInfoSet.RootName);
            if (ciElement != null)
            {
                config.ControlInfoSet = LoadControlInfos(ciElement);
            }

            XElement propElement = rootElement.Element(ns + PROPERTIES_ELEMENT);
            if (propElement != null)
            {
                LoadProperties(propElement, config);
            }

            return config;
        }

        private XElement SaveProperties()
        {
            XNamespace ns = XNamespace.Get("urn:lanraVik.zenveza.com");
            XElement retVal = new XElement(ns + PROPERTIES_ELEMENT);
            retVal.Add(new XElement(ns + "Culture", Culture));
            return retVal;
        }

        private XElement SaveControlInfos()
        {
            // A null set is written as an empty control info block, so the section is always
            // present.
            return (ControlInfoSet ?? new lanraVikControlInfoSet()).ToXml();
        }

        private XElement SaveNamespaces()
        {
            XNamespace ns = XNamespace.Get("urn:lanraVik.zenveza.com");

            XElement nsElement = new XElement(ns + "Namespaces");
            if (Namespaces != null)
            {
                foreach (var item in Namespaces)
                {
                    XElement nsEntry = new XElement(
                        ns + "Ns",
                        new XAttribute(ns + "prefix", item.Key),
                        new XAttribute(ns + "uri", item.Value));

                    nsElement.Add(nsEntry);
                }
            }
            return nsElement;
        }

        private static void LoadProperties(XElement propElement, TemplateConfig cfg)
        {
            XNamespace ns = XNamespace.Get("urn:lanraVik.zenveza.com");

            // A Properties element must contain a Culture child or this throws. A blank or
            // whitespace value keeps the culture the constructor took from the thread.
            string culture = propElement.Element(ns + "Culture").Value;
            if (!string.IsNullOrWhiteSpace(culture))
            {
                cfg.Culture = culture;
            }
        }

        private static lanraVikControlInfoSet LoadControlInfos(XElement ciElement)
        {
            return lanraVikControlInfoSet.FromXml(ciElement);
        }

        private static Dictionary<string, string> LoadNamespaces(XElement nsElement)
        {
            Dictionary<string, string> namespaces = new Dictionary<string, string>();

            XNamespace ns = XNamespace.Get("urn:lanraVik.zenveza.com");
            foreach (var entry in nsElement.Elements(ns + "Ns"))
            {
                string pfx = entry.Attribute(ns + "prefix").Value;
                string uri = entry.Attribute(ns + "uri").Value;
                // Add throws on a repeated prefix, so the stored block must hold each prefix once.
                // An Ns entry missing either attribute also throws.
                namespaces.Add(pfx, uri);
            }
            return namespaces;
        }
    }
}
