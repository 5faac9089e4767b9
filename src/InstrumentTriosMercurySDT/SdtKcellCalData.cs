/*
 * Holds the cell constant runs per standard, along with the chosen standard.
 * FillResponseWithAverageApplied averages the runs marked ApplyKCell into the one response object
 * that InstrumentResponse always returns. It then raises a change notice for InstrumentResponse so
 * that bound views refresh.
 */
using System.Collections.Generic;
using CalroVex.InstrumentMercuryTypesSdt.Actions.Commands.CORTEX;
using CalroVex.Mercury.General.CalibrationSummary;

namespace CalroVex.InstrumentTriosMercurySDT.CalibrationSummarySdt
{
    /// <summary>
    /// The cell constant (K-cell) calibration summary.
    /// </summary>
    public class SdtKcellCalData : SdtCalData, ISdtKcellCalData
    {
        private readonly SDTCmdGetKCellCalibrationResponse _response = new SDTCmdGetKCellCalibrationResponse();
        private string _selectedStandard;

        public override ICalibrationResponse InstrumentResponse => _response;

        public Dictionary<string, List<TempCalKCellAnalysis>> KCellInputAnalysis { get; set; } = new Dictionary<string, List<TempCalKCellAnalysis>>();

        /// <summary>
        /// The standard that the cell constant calibration follows.
        /// </summary>
        public string SelectedStandard
        {
            get { return _selectedStandard; }
            set
            {
                _selectedStandard = value;
                // The notice is raised on every set, even when the value is unchanged.
                RaisePropertyChanged(nameof(SelectedStandard));
            }
        }

        public List<TempCalKCellAnalysis> FillResponseWithAverageApplied()
        {
            // This replaces the table with a new list. A standard with no ApplyKCell run drops
            // out, and each point takes its Correct value from the standard's first applied run.
            _response.TemperatureTableList = AverageApplied(KCellInputAnalysis, x => x.ApplyKCell);
            RaisePropertyChanged(nameof(InstrumentResponse));
            return _response.TemperatureTableList;
        }
    }
}
