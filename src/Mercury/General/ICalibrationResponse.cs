using CalroVex.ThermalCommon.Calibration;

namespace CalroVex.Mercury.General.CalibrationSummary
{
    /// <summary>
    /// A calibration as the instrument holds it.
    /// </summary>
    public interface ICalibrationResponse
    {
        CalibrationTypes CalibrationType { get; }
    }
}
