/*
 * Holds the temperature calibration runs per standard and fills its single response object with
 * the per-standard averages of the runs marked ApplyTempOffset. InstrumentResponse returns that
 * same object, so a push made after FillResponseWithAverageApplied sends the new table.
 */
using System.Collections.Generic;
using CalroVex.InstrumentMercuryTypesSdt.Actions.Commands.CORTEX;
using CalroVex.Mercury.General.CalibrationSummary;

namespace CalroVex.InstrumentTriosMercurySDT.CalibrationSummarySdt
{
    /// <summary>
    /// The temperature calibration summary.
    /// </summary>
    public class SdtTempCalData : SdtCalData, ISdtTempCalData
    {
        private readonly SDTCmdGetTemperatureCalibrationResponse _response = new SDTCmdGetTemperatureCalibrationResponse();

        public override ICalibrationResponse InstrumentResponse => _response;

        public Dictionary<string, List<TempCalKCellAnalysis>> TemperatureKCellInputAnalysis { get; set; } = new Dictionary<string, List<TempCalKCellAnalysis>>();

        public List<TempCalKCellAnalysis> FillResponseWithAverageApplied()
        {
            // Example: runs A(measured 100, correct 99) and A(102, 98) give one point, A, with
            // measured 101 and correct 99.
            _response.TemperatureTableList = AverageApplied(TemperatureKCellInputAnalysis, x => x.ApplyTempOffset);
            RaisePropertyChanged(nameof(InstrumentResponse));
            return _response.TemperatureTableList;
        }
    }
}
