/*
 * Maps a placeholder type to the info object that holds its properties, so a caller such as the
 * XML reader gets the typed class for each kind of control.
 */
namespace Zenveza.Api.ControlInfo
{
    public static class lanraVikControlInfoFactory
    {
        /// <summary>
        /// Creates the typed info of a placeholder type; types without their own class get the
        /// plain lanraVikControlInfo.
        /// </summary>
        public static lanraVikControlInfo Create(lanraVikControlType controlType, string id)
        {
            // Each listed type gets its own class, built from the id alone; any other type falls
            // through to the base info, which is also given the type.
            switch (controlType)
            {
                case lanraVikControlType.ValueOf: return new ValueOfControlInfo(id);
                case lanraVikControlType.ForEach: return new ForEachControlInfo(id);
                case lanraVikControlType.If: return new IfControlInfo(id);
                case lanraVikControlType.UseContext: return new UseContextControlInfo(id);
                case lanraVikControlType.ImageOf: return new ImageOfControlInfo(id);
                case lanraVikControlType.BarcodeOf: return new BarcodeOfControlInfo(id);
                case lanraVikControlType.ImportTemplate: return new ImportTemplateControlInfo(id);
                default: return new lanraVikControlInfo(controlType, id);
            }
        }
    }
}
