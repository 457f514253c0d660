namespace Zenveza.Api.Types
{
    /// <summary>
    /// Kinds of faults a TemplateProcessingException reports.
    /// </summary>
    public enum FaultType
    {
        Unknown = 0,
        DataFormatInvalid
    }
}
