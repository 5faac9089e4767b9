using System;
using System.Collections.Generic;
using CalroVex.CommonComponents.General;
using CalroVex.Utils;

namespace CalroVex.CommonComponents.ResultsHandler
{
    /// <summary>
    /// The results of an experiment: its stored scalar values and its procedure zones.
    /// </summary>
    public class ResultsFile
    {
        public ScalarPool ScalarPool { get; } = new ScalarPool();

        /// <summary>
        /// The procedure zones, keyed by their procedure id.
        /// </summary>
        public Dictionary<Guid, ProcedureZone> Zones { get; } = new Dictionary<Guid, ProcedureZone>();

        public ProcedureZone GetZoneFromProcedureId(Guid procedureId)
        {
            return Zones[procedureId];
        }
    }

    public enum ScalarIds
    {
        IsExothermDown
    }

    /// <summary>
    /// The scalar values of a results file.
    /// </summary>
    public class ScalarPool
    {
        public Dictionary<ScalarIds, SuperValue> MainBucket { get; } = new Dictionary<ScalarIds, SuperValue>();
    }

    /// <summary>
    /// One zone of the experiment's procedure, with the comments its segments hold.
    /// </summary>
    public class ProcedureZone
    {
        public List<string> Comments { get; } = new List<string>();

        public string GetComment(int index)
        {
            return Comments[index];
        }
    }

    /// <summary>
    /// A document that shows a results file.
    /// </summary>
    public interface IResultsDoc : IAppDoc
    {
        ResultsFile Results { get; }
    }
}
