/*
 * Kinds of calibration; each response reports one, and SDTInstrument stores calibrations under it.
 */
namespace CalroVex.ThermalCommon.Calibration
{
    public enum CalibrationTypes
    {
        SdtTemperature,
        SdtKCell
    }
}
