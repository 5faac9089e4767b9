using System.Collections.Generic;
using CalroVex.CommonComponents.ResultsHandler;
using CalroVex.InstrumentTriosMercurySDT.CalibrationSummarySdt;
using CalroVex.ThermalCommon;

namespace CalroVex.Mercury.General
{
    /// <summary>
    /// The results of a calibration analysis: its calibration summaries and the calibration
    /// action it asks for as it opens.
    /// </summary>
    public class ResultsFileMercuryCalAnalysis : ResultsFile
    {
        public int InstrumentProtocolVersion { get; set; }

        public List<ISdtCalData> CalibrationSummaries { get; } = new List<ISdtCalData>();

        public AutoCalAction AutoCalAction { get; set; }
    }
}
