using CalroVex.Mercury.GeneralUI.CalibrationAnalysisUI;
using CalroVex.ThermalResources.Properties;
using CalroVex.Utils;

namespace CalroVex.Mercury.SDTUI.CalibrationDocuments.BaselineCal
{
	/// <summary>
	///     The view model of a baseline calibration document.
	/// </summary>
	public class SdtBaselineCalViewModel : CalibrationAnalysisBaseViewModel
	{
		public SdtBaselineCalViewModel( IAppDoc doc )
			: base( doc )
		{
			Title = Resources.BaselineCalibration;
		}
	}
}
