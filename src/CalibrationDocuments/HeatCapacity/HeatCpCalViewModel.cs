using CalroVex.Mercury.GeneralUI.CalibrationAnalysisUI;
using CalroVex.ThermalResources.Properties;
using CalroVex.Utils;

namespace CalroVex.Mercury.SDTUI.CalibrationDocuments.HeatCapacity
{
	/// <summary>
	///     The view model of a heat capacity calibration document.
	/// </summary>
	public class HeatCpCalViewModel : CalibrationAnalysisBaseViewModel
	{
		public HeatCpCalViewModel( IAppDoc doc )
			: base( doc )
		{
			Title = Resources.HeatCapacityCalibration;
		}
	}
}
