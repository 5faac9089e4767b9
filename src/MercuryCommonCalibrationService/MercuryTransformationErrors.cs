/*
 * Codes CanApply reports: None on success, ValidationError without an online instrument.
 */
namespace CalroVex.MercuryCommonCalibrationService
{
    public enum MercuryTransformationErrors
    {
        None,
        DataError,
        CurveFitError,
        ValidationError
    }
}
