/*
 * Defines one entry per processed template element, recording outcome, query result and details,
 * and a list type collecting these entries.
 */
using System.Collections.Generic;

namespace Zenveza.Api
{
    public class ProcessingLogLine
    {
        public string ElementName { get; set; }
        public string ElementType { get; set; }
        public ProcessingResultType ProcessingResult { get; set; }
        public string QueryResult { get; set; }
        public string ProcessingDetails { get; set; }
    }

    public class ProcessingLog : List<ProcessingLogLine>
    {
    }
}
