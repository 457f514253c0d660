namespace Zenveza.Api.ControlInfo
{
    /// <summary>
    /// A placeholder that shows a text (its placeholder text) while it is empty in Word.
    /// </summary>
    public class BaseTextControlInfo : lanraVikControlInfo
    {
        public BaseTextControlInfo(lanraVikControlType controlType, string id) : base(controlType, id) { }

        public string PlaceholderText
        {
            get { return GetProperty("placeholderText"); }
            set { SetProperty("placeholderText", value); }
        }

        public override void InitDefaults()
        {
            base.InitDefaults();
            PlaceholderText = "[" + ControlType + "]";
        }
    }

    /// <summary>
    /// The value of a query, formatted with a format type (see XsltExtensions.FormatString).
    /// </summary>
    public class ValueOfControlInfo : BaseTextControlInfo
    {
        public ValueOfControlInfo(string id) : base(lanraVikControlType.ValueOf, id) { }

        public string FormatType
        {
            get { return GetProperty("formatType"); }
            set { SetProperty("formatType", value); }
        }

        /// <summary>
        /// The .NET format string of the *Custom format types
        /// </summary>
        public string FormatString
        {
            get { return GetProperty("formatString"); }
            set { SetProperty("formatString", value); }
        }

        public override void InitDefaults()
        {
            base.InitDefaults();
            FormatType = "Text";
        }
    }

    /// <summary>
    /// Repeats its content for each node of the query, optionally sorted.
    /// </summary>
    public class ForEachControlInfo : lanraVikControlInfo
    {
        public ForEachControlInfo(string id) : base(lanraVikControlType.ForEach, id) { }

        public string SortSelect
        {
            get { return GetProperty("sortSelect"); }
            set { SetProperty("sortSelect", value); }
        }

        public bool SortSelectSimplePath
        {
            get { return GetFlag("sortSelectSimplePath"); }
            set { SetFlag("sortSelectSimplePath", value); }
        }

        /// <summary>
        /// "ascending" or "descending"
        /// </summary>
        public string SortOrder
        {
            get { return GetProperty("sortOrder"); }
            set { SetProperty("sortOrder", value); }
        }

        /// <summary>
        /// "text" or "number"
        /// </summary>
        public string SortDataType
        {
            get { return GetProperty("sortDataType"); }
            set { SetProperty("sortDataType", value); }
        }

        /// <summary>
        /// "upper-first" or "lower-first"
        /// </summary>
        public string SortCaseOrder
        {
            get { return GetProperty("sortCaseOrder"); }
            set { SetProperty("sortCaseOrder", value); }
        }

        public override void InitDefaults()
        {
            base.InitDefaults();
            SortSelectSimplePath = false;
            SortOrder = "ascending";
            SortDataType = "text";
            SortCaseOrder = "upper-first";
        }
    }

    /// <summary>
    /// Keeps its content when the query's value is true.
    /// </summary>
    public class IfControlInfo : lanraVikControlInfo
    {
        public IfControlInfo(string id) : base(lanraVikControlType.If, id) { }
    }

    /// <summary>
    /// Evaluates its content with the first node of the query as the context.
    /// </summary>
    public class UseContextControlInfo : lanraVikControlInfo
    {
        public UseContextControlInfo(string id) : base(lanraVikControlType.UseContext, id) { }
    }

    /// <summary>
    /// Replaces its picture: inline base64 data from Path, a fixed Uri, or an address from UriPath.
    /// </summary>
    public class ImageOfControlInfo : lanraVikControlInfo
    {
        public ImageOfControlInfo(string id) : base(lanraVikControlType.ImageOf, id) { }

        public string Uri
        {
            get { return GetProperty("uri"); }
            set { SetProperty("uri", value); }
        }

        public string UriPath
        {
            get { return GetProperty("uriPath"); }
            set { SetProperty("uriPath", value); }
        }

        /// <summary>
        /// "1" (or unset) keeps the placeholder's width
        /// </summary>
        public string LockW
        {
            get { return GetProperty("lockW"); }
            set { SetProperty("lockW", value); }
        }

        /// <summary>
        /// "1" (or unset) keeps the placeholder's height
        /// </summary>
        public string LockH
        {
            get { return GetProperty("lockH"); }
            set { SetProperty("lockH", value); }
        }

        public override void InitDefaults()
        {
            base.InitDefaults();
            LockW = "1";
            LockH = "1";
        }
    }

    /// <summary>
    /// Replaces its picture by a barcode of the query's value.
    /// </summary>
    public class BarcodeOfControlInfo : lanraVikControlInfo
    {
        public BarcodeOfControlInfo(string id) : base(lanraVikControlType.BarcodeOf, id) { }

        /// <summary>
        /// QR, CODE-128, CODE-39, EAN-13, ITF or AZTEC
        /// </summary>
        public string Format
        {
            get { return GetProperty("format"); }
            set { SetProperty("format", value); }
        }

        public string DefaultValue
        {
            get { return GetProperty("defaultValue"); }
            set { SetProperty("defaultValue", value); }
        }

        public string PadLeftChar
        {
            get { return GetProperty("padLeftChar"); }
            set { SetProperty("padLeftChar", value); }
        }

        public int PadLeftMaxLength
        {
            get { return GetNumber("padLeftMaxLength"); }
            set { SetNumber("padLeftMaxLength", value); }
        }

        public override void InitDefaults()
        {
            base.InitDefaults();
            Format = "QR";
        }
    }

    /// <summary>
    /// Replaced, when the template is prepared, by the body of the template it names.
    /// </summary>
    public class ImportTemplateControlInfo : BaseTextControlInfo
    {
        public ImportTemplateControlInfo(string id) : base(lanraVikControlType.ImportTemplate, id) { }

        /// <summary>
        /// The template's address, relative to the importing template
        /// </summary>
        public string Template
        {
            get { return GetProperty("template"); }
            set { SetProperty("template", value); }
        }
    }
}
