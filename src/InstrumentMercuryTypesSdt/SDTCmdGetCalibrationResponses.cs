using System.Collections.Generic;
using CalroVex.InstrumentTriosMercurySDT.CalibrationSummarySdt;
using CalroVex.Mercury.General.CalibrationSummary;
using CalroVex.ThermalCommon.Calibration;

namespace CalroVex.InstrumentMercuryTypesSdt.Actions.Commands.CORTEX
{
    /// <summary>
    /// The temperature calibration table: one averaged point per standard.
    /// </summary>
    public class SDTCmdGetTemperatureCalibrationResponse : ICalibrationResponse
    {
        public CalibrationTypes CalibrationType => CalibrationTypes.SdtTemperature;

        public List<TempCalKCellAnalysis> TemperatureTableList { get; set; } = new List<TempCalKCellAnalysis>();
    }

    /// <summary>
    /// The cell constant calibration table: one averaged point per standard.
    /// </summary>
    public class SDTCmdGetKCellCalibrationResponse : ICalibrationResponse
    {
        public CalibrationTypes CalibrationType => CalibrationTypes.SdtKCell;

        public List<TempCalKCellAnalysis> TemperatureTableList { get; set; } = new List<TempCalKCellAnalysis>();
    }
}
