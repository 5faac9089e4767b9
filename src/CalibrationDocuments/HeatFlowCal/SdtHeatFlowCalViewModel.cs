using CalroVex.Mercury.GeneralUI.CalibrationAnalysisUI;
using CalroVex.ThermalResources.Properties;
using CalroVex.Utils;

namespace CalroVex.Mercury.SDTUI.CalibrationDocuments.HeatFlowCal
{
	/// <summary>
	///     The view model of a heat flow calibration document.
	/// </summary>
	public class SdtHeatFlowCalViewModel : CalibrationAnalysisBaseViewModel
	{
		public SdtHeatFlowCalViewModel( IAppDoc doc )
			: base( doc )
		{
			Title = Resources.HeatFlowCalibration;
		}
	}
}
