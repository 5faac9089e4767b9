/*
 * Serves as the base view model for calibration documents over a calibration analysis results
 * file, exposing its summaries, its auto-calibration action and a curve for the host's graph.
 * Applying runs CanApply and then PushCalibration. Both look up the application's instrument again
 * through MainApp.App on each call, and PushCalibration sends every summary's InstrumentResponse
 * to that instrument's driver. DoAutoCal chains the two when the action is Apply. Title and
 * Experiment raise change notices, and derived models set Title and may override the apply steps
 * and the GoToCommand handler.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Prism.Commands;
using CalroVex.CommonComponents.Analysis;
using CalroVex.CommonComponents.ResultsHandler;
using CalroVex.InstrumentSupport;
using CalroVex.InstrumentTriosMercurySDT;
using CalroVex.InstrumentTriosMercurySDT.CalibrationSummarySdt;
using CalroVex.Mercury.General;
using CalroVex.MercuryCommonCalibrationService;
using CalroVex.ThermalCommon;
using CalroVex.ThermalResources.Properties;
using CalroVex.Utils;

namespace CalroVex.Mercury.GeneralUI.CalibrationAnalysisUI
{
	/// <summary>
	///     The view model of a calibration document over a calibration analysis results file.
	/// </summary>
	public abstract class CalibrationAnalysisBaseViewModel : INotifyPropertyChanged
	{
		private string _title;

		private ExperimentCurve _experiment;

		protected CalibrationAnalysisBaseViewModel( IAppDoc doc )
		{
			// Throws InvalidCastException at construction when the document is not an IResultsDoc.
			AnalysisDocument = (IResultsDoc)doc;
			GoToCommand = new DelegateCommand<object>( OnGoToCommand );
		}

		public event PropertyChangedEventHandler PropertyChanged;

		public IResultsDoc AnalysisDocument { get; }

		public DelegateCommand<object> GoToCommand { get; }

		public string Title
		{
			get { return _title; }
			set
			{
				_title = value;
				RaisePropertyChanged( "Title" );
			}
		}

		/// <summary>
		///     The curve that the host's graph window opens.
		/// </summary>
		public ExperimentCurve Experiment
		{
			get { return _experiment; }
			set
			{
				_experiment = value;
				RaisePropertyChanged( "Experiment" );
			}
		}

		/// <summary>
		/// The cast is made on every access, so a results file of another type only fails when the
		/// summaries or the action are first read.
		/// </summary>
		private ResultsFileMercuryCalAnalysis CalibrationResults => (ResultsFileMercuryCalAnalysis)AnalysisDocument.Results;

		public List<ISdtCalData> CalibrationSummaries => CalibrationResults.CalibrationSummaries;

		/// <summary>
		///     The calibration action that the results file asks for.
		/// </summary>
		public AutoCalAction AnalysisMode
		{
			get { return CalibrationResults.AutoCalAction; }
			// The value is written into the results file itself, so the action stays with that
			// file.
			set { CalibrationResults.AutoCalAction = value; }
		}

		/// <summary>
		/// The template's [Title] and [Date] tokens are filled by CommonPrintStringReplace.
		/// </summary>
		public virtual string PrintString => CommonPrintStringReplace( Resources.CalibrationTemplate );

		/// <summary>
		///     The application's instrument when it is an online Mercury instrument, else null.
		/// </summary>
		private static TriosMercuryCommonInstrument OnlineInstrument
		{
			get
			{
				// This is null when MainApp.App is unset, is not an IHasInstrument, or holds an
				// instrument that is not a TriosMercuryCommonInstrument.
				var instrument = ( MainApp.App as IHasInstrument )?.Instrument as TriosMercuryCommonInstrument;
				return instrument != null && instrument.IsOnline ? instrument : null;
			}
		}

		public void RaisePropertyChanged( string propertyName )
		{
			PropertyChanged?.Invoke( this, new PropertyChangedEventArgs( propertyName ) );
		}

		protected string CommonPrintStringReplace( string template )
		{
			// [Date] takes the current time in the current culture's default format; a null Title
			// removes "[Title]", because Replace with a null value deletes the match.
			return template.Replace( "[Title]", Title ).Replace( "[Date]", DateTime.Now.ToString() );
		}

		/// <summary>
		/// The base only requires an online instrument; both out values are set on every path.
		/// </summary>
		public virtual bool CanApply( out MercuryTransformationErrors error, out string reason )
		{
			if ( OnlineInstrument == null )
			{
				error = MercuryTransformationErrors.ValidationError;
				reason = Resources.InstrumentNotConnected;
				return false;
			}

			error = MercuryTransformationErrors.None;
			reason = string.Empty;
			return true;
		}

		/// <summary>
		///     Sends every summary's calibration to the instrument.
		/// </summary>
		public virtual bool PushCalibration()
		{
			// The instrument is read once, so every summary goes to the same instrument even if
			// MainApp.App changes during the loop.
			var instrument = OnlineInstrument;
			if ( instrument == null )
				return false;

			// Summaries are sent in list order; no send reports failure, so the method returns
			// true whenever an instrument was online.
			foreach ( var summary in CalibrationSummaries )
				instrument.TheMercuryInstrument.SendCalibration( summary.InstrumentResponse );
			return true;
		}

		public void DoAutoCal( AutoCalAction action )
		{
			// Only Apply acts. The error and reason are discarded, so a refused apply does nothing
			// and gives no notice, and overrides of either virtual method take effect here.
			if ( action == AutoCalAction.Apply && CanApply( out _, out _ ) )
				PushCalibration();
		}

		/// <summary>
		/// This is empty in the base class, so GoToCommand does nothing unless a derived model
		/// overrides it.
		/// </summary>
		protected virtual void OnGoToCommand( object arg )
		{
		}

		protected void ShowExperiment( string xVariable, string yVariable, Guid procedureGuid, double start, double end, PeakIntegrationBaseline? baseline = null )
		{
			// Limits become {start, end}, and isExothermDown is always false here;
			// ShowOnsetExperiment is the only helper that passes the caller's flag.
			Experiment = new ExperimentCurve( xVariable, yVariable, procedureGuid, new[] { start, end }, baseline, false );
		}

		protected void ShowExperiment( string xVariable, string yVariable, Guid procedureGuid, double start, double end, double third, PeakIntegrationBaseline? baseline )
		{
			Experiment = new ExperimentCurve( xVariable, yVariable, procedureGuid, new[] { start, end, third }, baseline, false );
		}

		protected void ShowOnsetExperiment( string xVariable, string yVariable, Guid procedureGuid, double start, double end, bool isExothermDown )
		{
			Experiment = new ExperimentCurve( xVariable, yVariable, procedureGuid, new[] { start, end }, null, isExothermDown );
		}
	}

	/// <summary>
	///     A curve of a results file, with the limits that the analysis used.
	/// </summary>
	public class ExperimentCurve
	{
		public ExperimentCurve( string xVariable, string yVariable, Guid procedureGuid, double[] limits, PeakIntegrationBaseline? baseline, bool isExothermDown )
		{
			XVariable = xVariable;
			YVariable = yVariable;
			ProcedureGuid = procedureGuid;
			// The caller's array is stored as it is, not copied.
			Limits = limits;
			Baseline = baseline;
			IsExothermDown = isExothermDown;
		}

		public string XVariable { get; }

		public string YVariable { get; }

		public Guid ProcedureGuid { get; }

		public double[] Limits { get; }

		public PeakIntegrationBaseline? Baseline { get; }

		public bool IsExothermDown { get; }
	}
}
