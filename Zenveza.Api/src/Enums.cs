namespace Zenveza.Api
{
    /// <summary>
    /// Output formats of a build. Unknown is the default value (0).
    /// </summary>
    public enum DocumentFileFormat
    {
        Unknown = 0,
        Word,
        DOC,
        DOCX,
        PDF,
        XPS
    }

    /// <summary>
    /// Formats of the data source handed to DocBuilder.
    /// </summary>
    public enum DataFormat
    {
        Xml,
        Json
    }

    /// <summary>
    /// What a loaded resource is: plain data (images and the like) or a prepared Word template.
    /// </summary>
    public enum ResourceType
    {
        Data,
        OoxmlDocumentTemplate
    }

    /// <summary>
    /// Outcome of one processing step, as written to the ProcessingLog.
    /// </summary>
    public enum ProcessingResultType
    {
        Success,
        Error
    }

    /// <summary>
    /// Placeholder types. The name of each is the element name the flattened template uses.
    /// </summary>
    public enum lanraVikControlType
    {
        ValueOf,
        ForEach,
        If,
        UseContext,
        ImageOf,
        BarcodeOf,
        ImportTemplate,
        ImportTemplate2,
        Image,
        Parent,
        Repeater,
        Barcode,
        Signature,
        Helper,
        Hyperlink
    }

    /// <summary>
    /// Resolves a resource uri relative to the template being processed.
    /// </summary>
    internal delegate System.Uri ResolveResourceUriEventHandler(object sender, ResolveResourceUriEventArgs e);

    /// <summary>
    /// Resolves a resource uri (as given in the template) to an absolute uri.
    /// </summary>
    internal delegate System.Uri ResolveResource(string resourceUri);
}
