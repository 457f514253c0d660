/*
 * Turns a template's control infos into one XML element and back. ToXml writes each info's type,
 * then every entry of its Properties as an attribute. FromXml parses the type and builds the
 * matching info through the factory. It then copies every other attribute back into Properties, so
 * a property survives the round trip only as a string keyed by the attribute's local name.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace Zenveza.Api.ControlInfo
{
    /// <summary>
    /// The control infos of a template. In XML each info is a ControlInfo element with its type and
    /// one attribute per property:
    /// &lt;ControlInfos&gt;&lt;ControlInfo type="ValueOf" id="…" label="ValueOf1" path="…"/&gt;&lt;/ControlInfos&gt;
    /// </summary>
    [Serializable]
    public class lanraVikControlInfoSet : List<lanraVikControlInfo>
    {
        /// <summary>
        /// Both element names live in this namespace, and FromXml reads only ControlInfo children
        /// within it, so elements in any other namespace are skipped.
        /// </summary>
        private static readonly XNamespace Ns = XNamespace.Get("urn:lanraVik.zenveza.com");
        private static readonly XName InfoName = Ns + "ControlInfo";

        public static readonly XName RootName = Ns + "ControlInfos";

        public XElement ToXml()
        {
            var root = new XElement(RootName);
            foreach (var info in this)
            {
                var element = new XElement(InfoName, new XAttribute("type", info.ControlType));
                foreach (var property in info.Properties)
                    element.Add(new XAttribute(property.Key, property.Value));
                root.Add(element);
            }
            return root;
        }

        public static lanraVikControlInfoSet FromXml(XElement rootElement)
        {
            var set = new lanraVikControlInfoSet();
            foreach (var element in rootElement.Elements(InfoName))
            {
                // Enum.Parse throws for a name that is not a member of the enum, which stops the
                // whole read.
                var type = (lanraVikControlType)Enum.Parse(typeof(lanraVikControlType), element.Attribute("type").Value);
                // No id is passed here; an id attribute, if present, is copied into Properties
                // with the rest below.
                var info = lanraVikControlInfoFactory.Create(type, null);
                foreach (var attribute in element.Attributes())
                {
                    if (attribute.Name != "type")
                        info.Properties[attribute.Name.LocalName] = attribute.Value;
                }
                set.Add(info);
            }
            return set;
        }
    }
}
