using System.Collections.Generic;
using System.ComponentModel;
using CalroVex.Mercury.General.CalibrationSummary;

namespace CalroVex.InstrumentTriosMercurySDT.CalibrationSummarySdt
{
    /// <summary>
    /// A calibration summary: the runs of a calibration and the response it sends.
    /// </summary>
    public interface ISdtCalData : INotifyPropertyChanged
    {
        ICalibrationResponse InstrumentResponse { get; }
    }

    public interface ISdtTempCalData : ISdtCalData
    {
        /// <summary>
        /// The runs, keyed by standard.
        /// </summary>
        Dictionary<string, List<TempCalKCellAnalysis>> TemperatureKCellInputAnalysis { get; set; }

        /// <summary>
        /// Averages the runs applied to the temperature calibration into the response's table.
        /// </summary>
        List<TempCalKCellAnalysis> FillResponseWithAverageApplied();
    }

    public interface ISdtKcellCalData : ISdtCalData
    {
        /// <summary>
        /// The runs, keyed by standard.
        /// </summary>
        Dictionary<string, List<TempCalKCellAnalysis>> KCellInputAnalysis { get; set; }

        string SelectedStandard { get; set; }

        /// <summary>
        /// Averages the runs applied to the cell constant calibration into the response's table.
        /// </summary>
        List<TempCalKCellAnalysis> FillResponseWithAverageApplied();
    }
}
