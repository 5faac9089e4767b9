namespace CalroVex.Mercury.SDTUI.CalibrationDocuments.Temperature_KCell
{
	/// <summary>
	///     The view model of a temperature / K-cell calibration document.
	/// </summary>
	public interface ISdtTempKcellCalViewModel
	{
	}
}
