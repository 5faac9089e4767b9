namespace CalroVex.CommonComponents.Analysis.Models.Thermal2
{
    /// <summary>
    /// Names of the variables of a results file.
    /// </summary>
    public static class ThermalVariableConstants
    {
        public const string SampleTempRawC = "SampleTempRawC";
        public const string Weight = "Weight";
    }
}
