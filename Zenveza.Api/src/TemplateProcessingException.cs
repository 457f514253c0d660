using System;
using Zenveza.Api.Types;

namespace Zenveza.Api
{
    /// <summary>
    /// Exception that may occur during the reading and processing of the template
    /// </summary>
    public class TemplateProcessingException : Exception
    {
        private const string DEFAULT_MESSAGE = "Template Processing Exception occurred";
        private readonly FaultType _faultType;

        /// <summary>
        /// Default constructor
        /// </summary>
        public TemplateProcessingException() : base(DEFAULT_MESSAGE) { }

        /// <summary>
        /// Constructor with inner-exception
        /// </summary>
        /// <param name="ex">inner exception</param>
        public TemplateProcessingException(Exception ex) : base(DEFAULT_MESSAGE, ex) { }

        /// <summary>
        /// Constructor with message and inner-exception
        /// </summary>
        /// <param name="message">Error message</param>
        /// <param name="innerException">Inner exception</param>
        public TemplateProcessingException(string message, Exception innerException) : base(message, innerException) { }

        /// <summary>
        /// Constructor with fault-type and inner-exception
        /// </summary>
        /// <param name="faultType">Fault type enum</param>
        /// <param name="innerException">Inner exception</param>
        public TemplateProcessingException(FaultType faultType, Exception innerException)
            : base(faultType.ToString(), innerException)
        {
            _faultType = faultType;
        }

        /// <summary>
        /// Fault-type enum
        /// </summary>
        public FaultType FaultType
        {
            get { return this._faultType; }
        }
    }
}
