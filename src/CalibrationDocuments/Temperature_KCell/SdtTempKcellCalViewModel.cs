/*
 * Drives a calibration document that works on an SDT temperature calibration summary or, when none
 * exists, on a K-cell calibration summary. The constructor resolves the instrument service, picks
 * the summary and subscribes to its changes. It then flattens the summary's per-standard input
 * runs into one list, attaching a change handler to each run, and computes the averages and the
 * HasTempCal/HasKCell flags. Those flags later decide which summaries PushCalibration keeps and
 * which checks CanApply runs on the instrument response tables. A one-way multi-value converter at
 * the end turns two bound floats into their difference as text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;
using Prism.Commands;
using CalroVex.MercuryCommonCalibrationService;
using CalroVex.CommonComponents.Analysis;
using CalroVex.CommonComponents.Analysis.Models.Thermal2;
using CalroVex.CommonComponents.General;
using CalroVex.CommonComponents.ResultsHandler;
using CalroVex.CommonComponents.ResultsHandler.InstrumentGeneral;
using CalroVex.InstrumentMercuryTypesSdt.Actions.Commands.CORTEX;
using CalroVex.InstrumentMercurySdt;
using CalroVex.InstrumentSupport;
using CalroVex.Mercury.General;
using CalroVex.Mercury.General.CalibrationSummary;
using CalroVex.Mercury.GeneralUI.CalibrationAnalysisUI;
using CalroVex.ThermalCommon;
using CalroVex.ThermalCommon.Analysis;
using CalroVex.ThermalCommon.Calibration;
using CalroVex.ThermalResources.Properties;
using CalroVex.Utils;
using CalroVex.InstrumentTriosMercurySDT;
using CalroVex.InstrumentTriosMercurySDT.CalibrationSummarySdt;

namespace CalroVex.Mercury.SDTUI.CalibrationDocuments.Temperature_KCell
{
	/// <summary>
	/// The constructor sets at most one of IsTempCalOnly and IsKcellOnly. UpdateAllInputList and
	/// UpdateAverage branch on them, so if neither summary is found, no input runs and no averages
	/// are produced.
	/// </summary>
	public class SdtTempKcellCalViewModel : CalibrationAnalysisBaseViewModel, ISdtTempKcellCalViewModel
	{
		private bool _showSummary = true;

		private ISdtTempCalData _tempCalSummary;

		public ISdtTempCalData TempCalSummary
		{
			get { return _tempCalSummary; }
			set
			{
				_tempCalSummary = value;
				RaisePropertyChanged( "TempCalSummary" );
			}
		}

		private ISdtCalData _selectedSummary;

		public ISdtCalData SelectedSummary
		{
			get { return _selectedSummary; }
			set
			{
				_selectedSummary = value;
				RaisePropertyChanged( "SelectedSummary" );
			}
		}



		/// <summary>
		/// The constructor assigns this only when no temperature summary is found in
		/// CalibrationSummaries.
		/// </summary>
		private ISdtKcellCalData _kCellCalSummary;

		public ISdtKcellCalData KCellCalSummary
		{
			get { return _kCellCalSummary; }
			set
			{
				_kCellCalSummary = value;
			}
		}


		/// <summary>
		/// UpdateHasFlags runs before the notification, so bindings that react to ShowSummary
		/// already see the refreshed HasTempCal and HasKCell.
		/// </summary>
		public bool ShowSummary
		{
			get { return _showSummary; }
			set
			{
				_showSummary = value;
				UpdateHasFlags();
				RaisePropertyChanged( "ShowSummary" );
			}
		}

		private IMercuryInstrument _instrumentService;

		public IMercuryInstrument InstrumentService
		{
			get { return _instrumentService; }
			set
			{
				_instrumentService = value;
				RaisePropertyChanged( "InstrumentService" );
			}
		}

		/// <summary>
		/// Every input run under every standard of the active summary, in dictionary order; empty
		/// when neither summary was found.
		/// </summary>
		private List<TempCalKCellAnalysis> _allInputFilesList;


		public List<TempCalKCellAnalysis> AllInputFilesList
		{
			get { return _allInputFilesList; }
			set
			{
				_allInputFilesList = value;
				RaisePropertyChanged( "AllInputFilesList" );
			}
		}


		/// <summary>
		/// Result of TempCalSummary.FillResponseWithAverageApplied, refreshed by UpdateAverage in
		/// temperature mode.
		/// </summary>
		private List<TempCalKCellAnalysis> _selectedInputFilesTempAverageList;

		public List<TempCalKCellAnalysis> SelectedInputFilesTempAverageList
		{
			get { return _selectedInputFilesTempAverageList; }
			set
			{
				_selectedInputFilesTempAverageList = value;
				RaisePropertyChanged( "SelectedInputFilesTempAverageList" );
			}
		}


		/// <summary>
		/// Result of KCellCalSummary.FillResponseWithAverageApplied, refreshed by UpdateAverage in
		/// K-cell mode.
		/// </summary>
		private List<TempCalKCellAnalysis> _selectedInputFilesKCellAverageList;

		public List<TempCalKCellAnalysis> SelectedInputFilesKCellAverageList
		{
			get { return _selectedInputFilesKCellAverageList; }
			set
			{
				_selectedInputFilesKCellAverageList = value;
				RaisePropertyChanged( "SelectedInputFilesKCellAverageList" );
			}
		}

		public DelegateCommand<object> ShowSummaryCommand { get; set; }

		public DelegateCommand<object> ShowDetailsCommand { get; set; }

		public override string PrintString
		{
			get
			{
				return CommonPrintStringReplace( Resources.TZeroCalibrationTemplate );
			}
		}


		private bool _hasKCell;

		public bool HasKCell
		{
			get { return _hasKCell; }
			set
			{
				_hasKCell = value;
				RaisePropertyChanged( "HasKCell" );
			}
		}


		private bool _hasTempCal;

		public bool HasTempCal
		{
			get { return _hasTempCal; }
			set
			{
				_hasTempCal = value;
				RaisePropertyChanged( "HasTempCal" );
			}
		}


		private bool _isTempCalOnly;

		public bool IsTempCalOnly
		{
			get { return _isTempCalOnly; }
			set
			{
				_isTempCalOnly = value;
				RaisePropertyChanged( "IsTempCalOnly" );
			}
		}


		private bool _isKcellOnly;

		public bool IsKcellOnly
		{
			get { return _isKcellOnly; }
			set
			{
				_isKcellOnly = value;
				RaisePropertyChanged( "IsKcellOnly" );
			}
		}

		public SdtTempKcellCalViewModel( IAppDoc doc )
			: base( doc )
		{
			Title = Resources.WeightCalibration;

			if ( MainApp.App is IHasInstrument )
			{
				var analysisInstrument = ( (IHasInstrument)MainApp.App ).Instrument;

				// Offline, the instrument service comes from the results document's own
				// instrument, and only if that is a TriosMercurySdtInstrument. Online, it comes
				// from the live instrument, and only when its type is TriosMercury; the cast
				// leaves it null for a non-SDT Mercury instrument.
				if ( analysisInstrument.IsOnline == false )
				{
					var resultDoc = doc as IResultsDoc;
					if ( resultDoc != null )
					{
						var resultInstrument = ( (IHasInstrument)resultDoc ).Instrument as TriosMercurySdtInstrument;
						if ( resultInstrument != null ) InstrumentService = resultInstrument.TheMercuryInstrument;
					}
				}

				else
				{
					if ( analysisInstrument.InstrumentType == InstrumentType.TriosMercury )
					{
						var inst = analysisInstrument as TriosMercuryCommonInstrument;
						if ( inst != null ) InstrumentService = inst.TheMercuryInstrument as SDTInstrument;
					}
				}
			}


			// The temperature summary takes precedence, and the K-cell summary is only looked up
			// when it is absent. Both subscriptions keep HasTempCal and HasKCell in step with
			// summary edits.
			TempCalSummary = CalibrationSummaries.FirstOrDefault( x => x.InstrumentResponse.CalibrationType == CalibrationTypes.SdtTemperature ) as ISdtTempCalData;
			if ( TempCalSummary != null )
			{
				TempCalSummary.PropertyChanged += ( sender, args ) =>
				{
					UpdateHasFlags();
				};
				SelectedSummary = TempCalSummary;
				IsTempCalOnly = true;
			}

			else
			{
				KCellCalSummary = CalibrationSummaries.FirstOrDefault( x => x.InstrumentResponse.CalibrationType == CalibrationTypes.SdtKCell ) as ISdtKcellCalData;
				if ( KCellCalSummary != null )
				{
					KCellCalSummary.PropertyChanged += ( sender, args ) =>
				{
					UpdateHasFlags();
				};
					SelectedSummary = KCellCalSummary;
					IsKcellOnly = true;
				}
			}

			// The mode flags must be set before these calls. The input list must exist before
			// UpdateHasFlags, which enumerates it.
			AllInputFilesList = UpdateAllInputList();
			UpdateAverage();
			UpdateHasFlags();

			// Auto-calibration runs once at construction, and AnalysisMode is then reset so later
			// checks see None.
			if ( AnalysisMode == AutoCalAction.None )
				return;

			DoAutoCal( AnalysisMode );
			AnalysisMode = AutoCalAction.None;
		}

		#region Private Methods
		/// <summary>
		/// Walks each standard key and each run in its list, attaches a PropertyChanged handler and
		/// appends the run. The handler is attached only here, so runs added to the summary
		/// afterwards get no handler.
		/// </summary>
		private List<TempCalKCellAnalysis> UpdateAllInputList()
		{
			List<TempCalKCellAnalysis> newInputList = new List<TempCalKCellAnalysis>();
			if ( IsTempCalOnly )
			{
				foreach ( var standard in TempCalSummary.TemperatureKCellInputAnalysis.Keys )
				{
					foreach ( var analysis in TempCalSummary.TemperatureKCellInputAnalysis[standard] )
					{
						// In temperature mode, when a K-cell summary exists, it is given the
						// temperature input dictionary, and a change to ApplyKCell moves its
						// standard to that run's standard. Averages are refreshed on every
						// property change of the run.
						analysis.PropertyChanged += ( sender, args ) =>
						{
							if ( KCellCalSummary != null )
							{
								KCellCalSummary.KCellInputAnalysis = _tempCalSummary.TemperatureKCellInputAnalysis;

								if ( args.PropertyName == nameof( analysis.ApplyKCell ) )
									UpdateKCell( sender as TempCalKCellAnalysis );
							}

							UpdateAverage();
						};
						newInputList.Add( analysis );
					}
				}
			}
			else
			{
				if ( IsKcellOnly )
				{
					foreach ( var standard in KCellCalSummary.KCellInputAnalysis.Keys )
					{
						foreach ( var analysis in KCellCalSummary.KCellInputAnalysis[standard] )
						{
							// Mirror of the temperature handler: the temperature summary is given
							// the K-cell input dictionary, and its average is refreshed when a
							// run's temperature offset flag changes. The K-cell standard and the
							// K-cell average follow every property change.
							analysis.PropertyChanged += ( sender, args ) =>
							{
								if ( TempCalSummary != null )
								{
									TempCalSummary.TemperatureKCellInputAnalysis = _kCellCalSummary.KCellInputAnalysis;

									if ( args.PropertyName == nameof( analysis.ApplyTempOffset ) )
										UpdateAverage();
								}

								UpdateKCell( sender as TempCalKCellAnalysis );
								UpdateAverage();
							};
							newInputList.Add( analysis );
						}
					}
				}
			}


			return newInputList;
		}

		/// <summary>
		/// Acts only when the run has ApplyKCell set, so unchecking leaves the K-cell standard
		/// unchanged. It looks up the first SdtKCell summary in CalibrationSummaries rather than
		/// the KCellCalSummary field.
		/// </summary>
		private void UpdateKCell( TempCalKCellAnalysis analysis )
		{
			//If Kcell is checked, the Kcell analysis follows its standard
			if ( analysis.ApplyKCell )
			{
				if ( CalibrationSummaries.Any( x => x.InstrumentResponse.CalibrationType == CalibrationTypes.SdtKCell ) )
				{
					//Change standard
					var kCell =
						CalibrationSummaries.First(
							x => x.InstrumentResponse.CalibrationType == CalibrationTypes.SdtKCell )
						as ISdtKcellCalData;
					if ( kCell != null )
					{
						kCell.SelectedStandard = analysis.Standard;
					}
				}
			}
		}

		/// <summary>
		/// IsTempCalOnly is set only after TempCalSummary was found in the constructor, so that
		/// branch dereferences it directly. The K-cell branch checks for null itself.
		/// </summary>
		private void UpdateAverage()
		{
			if ( IsTempCalOnly )
			{
				if ( InstrumentService != null && InstrumentService.IsConnected && InstrumentService is SDTInstrument )
				{
					SelectedInputFilesTempAverageList = TempCalSummary.FillResponseWithAverageApplied();
				}
				else
				{
					SelectedInputFilesTempAverageList = TempCalSummary.FillResponseWithAverageApplied();
				}
				
			}
			else
			{
				if ( KCellCalSummary != null )
					SelectedInputFilesKCellAverageList = KCellCalSummary.FillResponseWithAverageApplied();
			}
		}

		/// <summary>
		/// A flag is true when at least one run opted in. An empty list gives false for both, which
		/// makes CanApply fail with CalibrationNoData.
		/// </summary>
		private void UpdateHasFlags()
		{
			HasTempCal = AllInputFilesList.Any( x => x.ApplyTempOffset );
			HasKCell = AllInputFilesList.Any( x => x.ApplyKCell );
		}
		#endregion

		#region Commands

		/// <summary>
		/// Removes the first summary of each type whose flag is false, so base.PushCalibration only
		/// sends calibrations with at least one selected run. For example, HasTempCal true and
		/// HasKCell false drops the K-cell summary and keeps the temperature one.
		/// </summary>
		public override bool PushCalibration()
		{
			if ( HasTempCal == false )
			{
				if ( CalibrationSummaries.Any( x => x.InstrumentResponse.CalibrationType == CalibrationTypes.SdtTemperature ) )
					CalibrationSummaries.Remove( CalibrationSummaries.First( x => x.InstrumentResponse.CalibrationType == CalibrationTypes.SdtTemperature ) );
			}

			if ( HasKCell == false )
			{
				if ( CalibrationSummaries.Any( x => x.InstrumentResponse.CalibrationType == CalibrationTypes.SdtKCell ) )
					CalibrationSummaries.Remove( CalibrationSummaries.First( x => x.InstrumentResponse.CalibrationType == CalibrationTypes.SdtKCell ) );
			}

			return base.PushCalibration();
		}

		/// <summary>
		/// The display parameters come from the comment of the result zone for the run's procedure,
		/// split on commas and parsed with double.Parse in the current culture. Which fields are
		/// read depends on whether a K-cell summary is present.
		/// </summary>
		protected override void OnGoToCommand( object arg )
		{
			if ( !( arg is TempCalKCellAnalysis ) )
				return;
			var input = arg as TempCalKCellAnalysis;

			var mercuryInstrument = ( (IHasInstrument)AnalysisDocument ).Instrument as TriosMercurySdtInstrument;

			if ( mercuryInstrument == null )
				return;
			if ( !( mercuryInstrument.TheMercuryInstrument is SDTInstrument ) )
				return;

			string[] comment = AnalysisDocument.Results.GetZoneFromProcedureId( input.ResultFileProcedureGuid ).GetComment( 0 ).Split( ',' );

			if ( KCellCalSummary == null )
			{
				// In temperature mode, a first field of "Curie" selects raw sample temperature
				// against weight, with the next three fields as numbers. Any other comment is read
				// as two numbers for an onset plot of the temperature difference; for example,
				// "150,170" passes 150 and 170.
				if ( comment[0] == "Curie" )
					ShowExperiment( ThermalVariableConstants.SampleTempRawC, ThermalVariableConstants.Weight, input.ResultFileProcedureGuid, double.Parse( comment[1] ), double.Parse( comment[2] ), double.Parse( comment[3] ), null );
				else
				{
					bool isExothermDown = false;
					// The exotherm direction is read from the scalar pool, inverted, only for
					// protocol versions above 2. Older results keep false.
					if ( ( AnalysisDocument.Results as ResultsFileMercuryCalAnalysis ).InstrumentProtocolVersion > 2 )
					{
						isExothermDown = !AnalysisDocument.Results.ScalarPool.MainBucket[ScalarIds.IsExothermDown].GetBool();
					}
					ShowOnsetExperiment( ThermalVariableConstants.SampleTempRawC, SDTTempCalAnalysisVariables.UncalibratedTemperatureDifference, input.ResultFileProcedureGuid, double.Parse( comment[0] ), double.Parse( comment[1] ), isExothermDown );
				}
			}

			else
			{
				//This is Kcell Cal Analysis
				if ( comment.Length == 3 )
					ShowExperiment( SDTTempCalAnalysisVariables.TemperatureVariable, SDTTempCalAnalysisVariables.UncalibratedHeatFlow, input.ResultFileProcedureGuid, double.Parse( comment[0] ), double.Parse( comment[1] ), (PeakIntegrationBaseline)int.Parse( comment[2] ) );

				if ( comment.Length == 2 )
					ShowExperiment( SDTTempCalAnalysisVariables.TemperatureVariable, SDTTempCalAnalysisVariables.UncalibratedHeatFlow, input.ResultFileProcedureGuid, double.Parse( comment[0] ), double.Parse( comment[1] ) );
			}
		}

		/// <summary>
		///     Performs the Validation of the Cal
		/// </summary>
		public override bool CanApply(out MercuryTransformationErrors error, out string reason)
		{
			// The base check runs first, and its result is returned at the end, so a base failure
			// still propagates when every local check passes. Local checks run in order: no data,
			// K-cell table, then temperature table, and the first failure returns.
			bool res = base.CanApply( out error, out reason );

			if ( !HasTempCal && !HasKCell )
			{
				error = MercuryTransformationErrors.DataError;
				// If the base check also failed, its reason is kept and the no-data text is
				// appended.
				reason = res ? Resources.CalibrationNoData : $"{reason} {Resources.CalibrationNoData}";
				return false;
			}

			// Every cell-constant entry must be non-zero and finite. The first bad entry fails
			// with CurveFitError, while a response of another type fails with DataError.
			if ( HasKCell )
			{
				var kcellResponse = KCellCalSummary.InstrumentResponse as SDTCmdGetKCellCalibrationResponse;

				if ( kcellResponse != null )
				{
					//1. the validation of the KCell CC Table
					//Make sure not 0, if 0 invalid data
					foreach ( var tablePoint in kcellResponse.TemperatureTableList )
					{
						if ( tablePoint.CellConstant.Equals( 0 ) )
						{
							error = MercuryTransformationErrors.CurveFitError;
							reason = $"{Resources.CellConstant} {Resources.BadAnalysis}";
							return false;
						}
						if ( float.IsNaN( tablePoint.CellConstant ) || float.IsInfinity( tablePoint.CellConstant ) )
						{
							error = MercuryTransformationErrors.CurveFitError;
							reason = $"{Resources.CellConstant} {Resources.BadAnalysis}";
							return false;
						}
					}
				}
				else
				{
					error = MercuryTransformationErrors.DataError;
					reason = string.Format( Resources.DataError, Resources.CellConstant );
					return false;
				}
			}
			//2. Temperature Offset validation
			if ( HasTempCal )
			{
				var temperatureResponse = TempCalSummary.InstrumentResponse as
					SDTCmdGetTemperatureCalibrationResponse;

				if ( temperatureResponse != null )
				{
					//1.)Validation of new Temp Cal Offsets (Inputs)

					//If any of the Measured Points are Zero or Infinity
					if ( temperatureResponse.TemperatureTableList.Any( x => float.IsInfinity( x.Measured ) || float.IsNaN( x.Measured ) || x.Measured == 0 || ( Math.Abs( x.Measured - x.Correct ) ) > 100 ) )
					{
						error = MercuryTransformationErrors.ValidationError;
						reason = $"{Resources.TemperatureCalibration} {Resources.OffsetCannotBeZero}";
						return false;
					}

					//2.)Validation of Temperature Offsets (Inputs) - ensure there is a spacing of 10 C between points
					float prevValue = float.NaN;
					// Measured values are sorted descending, and each consecutive gap must exceed
					// 10. For example, 420 then 412 gives 8 and fails, 420 then 410 gives exactly
					// 10 and also fails, and 420 then 400 passes. NaN in prevValue marks the first
					// value, so a table with zero or one point passes.
					foreach ( var value in temperatureResponse.TemperatureTableList.Select( x => x.Measured ).OrderByDescending( x => x ) )
					{
						if ( float.IsNaN( value ) || float.IsInfinity( value ) )
						{
							error = MercuryTransformationErrors.CurveFitError;
							reason = $"{Resources.TemperatureCalibration} {Resources.BadAnalysis}";
							return false;
						}

						if ( float.IsNaN( prevValue ) )
							prevValue = value;
						else
						{
							if ( prevValue - value <= 10 )
							{
								error = MercuryTransformationErrors.CurveFitError;
								reason = $"{Resources.InvalidReferencePoints} {Resources.PointsMustBeGreaterThan}";
								return false;
							}

							prevValue = value;
						}
					}
				}

				else
				{
					error = MercuryTransformationErrors.DataError;
					reason = $"{Resources.TemperatureCalibration} {Resources.DataError}";
					return false;
				}
			}

			return res;
		}
		#endregion
	}

	//Converter used to map measured to offset from the results of Xaml (used for validation)
	internal class TempCalMeasuredToOffset : IMultiValueConverter
	{


		/// <summary>
		/// Returns values[1] minus values[0] as a current-culture string, for example 100.5 and
		/// 102.0 give "1.5". It returns null unless exactly two boxed floats arrive.
		/// </summary>
		public object Convert( object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture )
		{
			if ( values.Length != 2 )
				return null;

			if ( !( values[0] is float ) || !( values[1] is float ) )
				return null;

			return ( (float)values[1] - (float)values[0] ).ToString();
		}

		/// <summary>
		/// Always returns null, so the converter only works in the source-to-target direction.
		/// </summary>
		public object[] ConvertBack( object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture )
		{
			return null;
		}
	}
}
