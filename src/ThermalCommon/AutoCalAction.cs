namespace CalroVex.ThermalCommon
{
    /// <summary>
    /// What a results file asks to be done with its calibration as it opens.
    /// </summary>
    public enum AutoCalAction
    {
        None,
        Apply
    }
}
