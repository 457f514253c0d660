/*
 * Builds a control info set with one entry of every control type and sets a type-specific property
 * on several of them. It then checks that a TemplateConfig holding a culture, a namespace map and
 * that set reads back from its own XML with the same types, control types and property values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;
using Zenveza.Api;
using Zenveza.Api.ControlInfo;

namespace Zenveza.Api.Tests
{
    public class TemplateConfigTests
    {
        [Fact]
        public void ConfigSurvivesXmlRoundTripWithEveryControlType()
        {
            var set = new lanraVikControlInfoSet();
            foreach (lanraVikControlType type in Enum.GetValues(typeof(lanraVikControlType)))
            {
                // Ids start above Int32.MaxValue: type 0 gets "4000000000", so the round trip must
                // keep ids that don't fit an int.
                var info = lanraVikControlInfoFactory.Create(type, ((int)type + 4000000000L).ToString());
                info.InitDefaults();
                info.Label = type + "1";
                info.Path = "/d:order/item[@id='" + type + "']";
                set.Add(info);
            }
            ((ValueOfControlInfo)set[0]).FormatString = "N2";
            ((ForEachControlInfo)set[1]).SortSelect = "name";
            ((ImageOfControlInfo)set[4]).UriPath = "@src";
            // This cast and the ones above rely on the enum order: ValueOf at 0, ForEach at 1,
            // ImageOf at 4, BarcodeOf at 5, ImportTemplate at 6. Any other order makes a cast
            // throw.
            var barcode = (BarcodeOfControlInfo)set[5];
            barcode.PadLeftMaxLength = 8;
            barcode.PadLeftChar = "0";
            ((ImportTemplateControlInfo)set[6]).Template = "sub/part.docx";
            var config = new TemplateConfig("de-DE", new Dictionary<string, string> { { "d", "urn:orders" } }, set);

            var copy = TemplateConfig.FromXml(config.ToXml());

            Assert.Equal("de-DE", copy.Culture);
            Assert.Equal("urn:orders", copy.Namespaces["d"]);
            Assert.Equal(set.Count, copy.ControlInfoSet.Count);
            for (int i = 0; i < set.Count; i++)
            {
                Assert.Equal(set[i].GetType(), copy.ControlInfoSet[i].GetType());
                Assert.Equal(set[i].ControlType, copy.ControlInfoSet[i].ControlType);
                // Properties are sorted by key, so their content is compared and not their
                // dictionary order.
                Assert.Equal(set[i].Properties.OrderBy(p => p.Key), copy.ControlInfoSet[i].Properties.OrderBy(p => p.Key));
            }
            var barcodeCopy = (BarcodeOfControlInfo)copy.ControlInfoSet[5];
            Assert.Equal(8, barcodeCopy.PadLeftMaxLength);
            // The template path is read back through the "template" entry of Properties.
            Assert.Equal("sub/part.docx", copy.ControlInfoSet[6].Properties["template"]);
            Assert.False(copy.ControlInfoSet[0].SimplePath);
            Assert.Equal("4000000000", copy.ControlInfoSet[0].TagName);
        }
    }
}
