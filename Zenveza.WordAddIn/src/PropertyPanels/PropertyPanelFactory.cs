/*
 * Creates the editing panel for a control type, with one panel class for each supported type.
 */
using Zenveza.Api;
using System;

namespace Zenveza.WordAddIn.PropertyPanels
{
    public static class PropertyPanelFactory
    {
        public static BasePropertyPanel CreatePropertyPanel(lanraVikControlType controlType)
        {
            BasePropertyPanel panel = null;

            switch (controlType)
            {
                case lanraVikControlType.ValueOf: panel = new ValueOfPanel(); break;
                case lanraVikControlType.BarcodeOf: panel = new BarcodeOfPanel(); break;
                case lanraVikControlType.If: panel = new IfPanel(); break;
                case lanraVikControlType.ForEach: panel = new ForEachPanel(); break;
                case lanraVikControlType.UseContext: panel = new UseContextPanel(); break;
                case lanraVikControlType.ImportTemplate: panel = new ImportTemplatePanel(); break;
                case lanraVikControlType.ImageOf: panel = new ImageOfPanel(); break;
                // A type with no case here raises ArgumentOutOfRangeException naming controlType
                // instead of returning null.
                default: throw new ArgumentOutOfRangeException("controlType", "Unsupported controltype'" + controlType.ToString() + "'");
            }

            // The panel comes back without data; assigning its ControlInfo is what loads values
            // into it.
            return panel;
        }
    }
}
