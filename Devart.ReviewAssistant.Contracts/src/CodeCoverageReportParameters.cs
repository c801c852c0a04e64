/*
 * Data-contract report parameters that add a Guid-keyed map of revision lists to ReportParameters.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Devart.ReviewAssistant.Contracts
{
    [DataContract]
    public class CodeCoverageReportParameters : ReportParameters
    {
        public CodeCoverageReportParameters()
        {
        }

        /// <summary>
        /// Starts null, because the empty constructor creates no dictionary.
        /// </summary>
        [DataMember]
        public Dictionary<Guid, List<RevisionData>> RepositoriesAndRevisions { get; set; }
    }
}
