namespace CalroVex.ThermalCommon.Analysis
{
    /// <summary>
    /// Names of the variables of an SDT temperature calibration's results.
    /// </summary>
    public static class SDTTempCalAnalysisVariables
    {
        public const string UncalibratedTemperatureDifference = "UncalibratedTemperatureDifference";
        public const string TemperatureVariable = "Temperature";
        public const string UncalibratedHeatFlow = "UncalibratedHeatFlow";
    }
}
