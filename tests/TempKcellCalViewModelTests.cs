/*
 * Tests the SDT temperature and cell-constant calibration document against an in-memory instrument
 * and host. Each test builds TempCalKCellAnalysis runs with Run and Applied and groups them by
 * standard into a temperature or cell-constant summary. Open then opens the document over a
 * results file and keeps that file in _results, so a test can later change its summaries, zones
 * and scalars. Tests toggle run flags and check the averages, the CanApply verdicts, what
 * PushCalibration stores in _sdt.Calibrations, auto-calibration on open and the curve GoTo sets
 * up. _autoCalRequest only takes effect if it is set before Open.
 */
using System;
using System.Linq;
using CalroVex.CommonComponents.General;
using CalroVex.CommonComponents.ResultsHandler;
using CalroVex.Host;
using CalroVex.InstrumentMercurySdt;
using CalroVex.InstrumentMercuryTypesSdt.Actions.Commands.CORTEX;
using CalroVex.InstrumentTriosMercurySDT;
using CalroVex.InstrumentTriosMercurySDT.CalibrationSummarySdt;
using CalroVex.Mercury.General;
using CalroVex.Mercury.SDTUI.CalibrationDocuments.BaselineCal;
using CalroVex.Mercury.SDTUI.CalibrationDocuments.HeatCapacity;
using CalroVex.Mercury.SDTUI.CalibrationDocuments.HeatFlowCal;
using CalroVex.Mercury.SDTUI.CalibrationDocuments.Temperature_KCell;
using CalroVex.MercuryCommonCalibrationService;
using CalroVex.ThermalCommon;
using CalroVex.ThermalCommon.Calibration;
using CalroVex.ThermalResources.Properties;
using CalroVex.Utils;
using Xunit;

namespace CalroVex.Mercury.SDTUI.Tests
{
    /// <summary>
    /// xUnit creates a new instance for each test, so every test starts with a connected instrument
    /// and its own host.
    /// </summary>
    public class TempKcellCalViewModelTests
    {
        /// <summary>
        /// Starts connected; one test sets IsConnected to false to check the refusal reason, and
        /// the push tests read its Calibrations dictionary.
        /// </summary>
        private readonly SDTInstrument _sdt = new SDTInstrument { IsConnected = true };
        private readonly TriosMercurySdtInstrument _instrument;
        /// <summary>
        /// Replaced on every Open, so it always refers to the most recently opened document's
        /// results; Comment writes into it and must follow the Open of the run it describes.
        /// </summary>
        private ResultsFileMercuryCalAnalysis _results;
        /// <summary>
        /// Left unset by most tests; Open copies it into each new results file.
        /// </summary>
        private AutoCalAction _autoCalRequest;

        public TempKcellCalViewModelTests()
        {
            _instrument = new TriosMercurySdtInstrument(_sdt);
            // MainApp.App is static, so each test's constructor replaces the host with one built
            // over that test's instrument.
            MainApp.App = new HostApp(_instrument);
        }

        private static TempCalKCellAnalysis Run(string standard, float measured, float correct = 0, float cellConstant = 1)
        {
            // By default the correct temperature is zero and the cell constant is 1; every run
            // gets its own procedure GUID, which Comment uses as the zone key.
            return new TempCalKCellAnalysis { Standard = standard, Measured = measured, Correct = correct, CellConstant = cellConstant, ResultFileProcedureGuid = Guid.NewGuid() };
        }

        private static TempCalKCellAnalysis Applied(TempCalKCellAnalysis run)
        {
            // Changes and returns the same object, so a test can keep the reference and untick it
            // later.
            run.ApplyTempOffset = true;
            return run;
        }

        /// <summary>
        /// Opens a document, as the host does, over results holding the given summaries.
        /// </summary>
        private SdtTempKcellCalViewModel Open(params ISdtCalData[] summaries)
        {
            _results = new ResultsFileMercuryCalAnalysis { AutoCalAction = _autoCalRequest };
            _results.CalibrationSummaries.AddRange(summaries);
            return new SdtTempKcellCalViewModel(new HostResultsDoc(_results, _instrument));
        }

        private SdtTempKcellCalViewModel OpenTemperature(params TempCalKCellAnalysis[] runs)
        {
            var summary = new SdtTempCalData();
            // Each standard becomes one list keyed by its name, so two Indium runs share one
            // entry.
            foreach (var standard in runs.GroupBy(x => x.Standard))
                summary.TemperatureKCellInputAnalysis[standard.Key] = standard.ToList();
            return Open(summary);
        }

        private SdtTempKcellCalViewModel OpenKCell(params TempCalKCellAnalysis[] runs)
        {
            var summary = new SdtKcellCalData();
            foreach (var standard in runs.GroupBy(x => x.Standard))
                summary.KCellInputAnalysis[standard.Key] = standard.ToList();
            return Open(summary);
        }

        private static string Reason(SdtTempKcellCalViewModel viewModel, out MercuryTransformationErrors error)
        {
            // Requires a refusal and returns its reason text; the error code goes out through
            // error.
            Assert.False(viewModel.CanApply(out error, out var reason));
            return reason;
        }

        [Fact]
        public void TemperatureDocumentAveragesTheAppliedRunsAsTheyAreTicked()
        {
            var indium = Applied(Run("Indium", 150, 156.6f));
            var zinc = Run("Zinc", 410, 419.5f);
            var viewModel = OpenTemperature(indium, Applied(Run("Indium", 152, 156.6f)), zinc);

            Assert.Equal(3, viewModel.AllInputFilesList.Count);
            // Zinc is not applied, so only the two Indium runs are averaged: (150 + 152) / 2 =
            // 151.
            var average = Assert.Single(viewModel.SelectedInputFilesTempAverageList);
            Assert.Equal("Indium", average.Standard);
            Assert.Equal(151, average.Measured);
            Assert.Equal(156.6f, average.Correct);
            Assert.True(viewModel.HasTempCal);
            Assert.False(viewModel.HasKCell);

            // The average list is read again after the flags change, so it follows the current
            // ticks: Indium now has only 152, and Zinc joins with 410.
            zinc.ApplyTempOffset = true;
            indium.ApplyTempOffset = false;
            Assert.Equal(new[] { 152f, 410f }, viewModel.SelectedInputFilesTempAverageList.Select(x => x.Measured));

            // PrintString must contain the title in place of its placeholder.
            Assert.Contains(viewModel.Title, viewModel.PrintString);
            Assert.DoesNotContain("[Title]", viewModel.PrintString);
        }

        [Fact]
        public void KCellDocumentAveragesTheTickedRunsAndFollowsTheirStandard()
        {
            var zinc = Run("Zinc", 410, cellConstant: 1.2f);
            var viewModel = OpenKCell(Run("Indium", 150, cellConstant: 1.1f), zinc, Run("Zinc", 411, cellConstant: 1.4f));
            var summary = (ISdtKcellCalData)_results.CalibrationSummaries[0];
            Assert.Equal(3, viewModel.AllInputFilesList.Count);
            // No run has ApplyKCell set yet, so nothing is averaged.
            Assert.Empty(viewModel.SelectedInputFilesKCellAverageList);
            Assert.False(viewModel.HasKCell);

            // Ticking a run sets the summary's SelectedStandard to that run's standard; only this
            // Zinc run at 1.2 is averaged, because the 1.4 run stays unticked.
            zinc.ApplyKCell = true;
            Assert.Equal("Zinc", summary.SelectedStandard);
            Assert.Equal(1.2f, Assert.Single(viewModel.SelectedInputFilesKCellAverageList).CellConstant);
            Assert.True(viewModel.HasKCell);

            zinc.ApplyKCell = false;
            Assert.Empty(viewModel.SelectedInputFilesKCellAverageList);
            Assert.False(viewModel.HasKCell);
        }

        [Fact]
        public void CanApplyRefusesMissingOrInvalidTemperaturePoints()
        {
            // A run that isn't applied counts as no data and gives DataError.
            Assert.Equal(Resources.CalibrationNoData, Reason(OpenTemperature(Run("Indium", 150)), out var error));
            Assert.Equal(MercuryTransformationErrors.DataError, error);

            // A measured value of zero, and a point whose correct value lies 100.5 above measured,
            // are both validation errors.
            Reason(OpenTemperature(Applied(Run("Indium", 0, 5))), out error);
            Assert.Equal(MercuryTransformationErrors.ValidationError, error);
            Reason(OpenTemperature(Applied(Run("Indium", 150, 250.5f))), out error);
            Assert.Equal(MercuryTransformationErrors.ValidationError, error);

            // These three applied standards pass validation but fail the curve fit, while the
            // two-point set below is accepted.
            Reason(OpenTemperature(Applied(Run("Indium", 660, 660)), Applied(Run("Zinc", 420, 420)), Applied(Run("Tin", 410, 410))), out error);
            Assert.Equal(MercuryTransformationErrors.CurveFitError, error);

            var viewModel = OpenTemperature(Applied(Run("Indium", 421, 420)), Applied(Run("Tin", 410, 410)));
            Assert.True(viewModel.CanApply(out error, out var reason));
            Assert.Equal(MercuryTransformationErrors.None, error);

            // Disconnecting puts the instrument reason first; when data is also missing, the two
            // reasons are joined with a space.
            _sdt.IsConnected = false;
            Assert.Equal(Resources.InstrumentNotConnected, Reason(viewModel, out error));
            Assert.Equal(MercuryTransformationErrors.ValidationError, error);
            Assert.Equal($"{Resources.InstrumentNotConnected} {Resources.CalibrationNoData}", Reason(OpenTemperature(Run("Indium", 150)), out error));
        }

        [Fact]
        public void CanApplyRefusesAnInvalidCellConstant()
        {
            // Cell constants of zero and NaN are both rejected as curve-fit errors once the run is
            // ticked.
            var viewModel = OpenKCell(Run("Zinc", 410, cellConstant: 0));
            viewModel.AllInputFilesList[0].ApplyKCell = true;
            Reason(viewModel, out var error);
            Assert.Equal(MercuryTransformationErrors.CurveFitError, error);

            viewModel = OpenKCell(Run("Zinc", 410, cellConstant: float.NaN));
            viewModel.AllInputFilesList[0].ApplyKCell = true;
            Reason(viewModel, out error);
            Assert.Equal(MercuryTransformationErrors.CurveFitError, error);
        }

        [Fact]
        public void PushCalibrationSendsOnlyTheAppliedCalibrations()
        {
            // The cell-constant summary has no ticked runs, so only the temperature calibration is
            // sent and the empty summary is removed from the results.
            var kCell = new SdtKcellCalData();
            var temperature = new SdtTempCalData();
            temperature.TemperatureKCellInputAnalysis["Indium"] = new[] { Applied(Run("Indium", 150, 156.6f)) }.ToList();
            var viewModel = Open(temperature, kCell);

            Assert.True(viewModel.PushCalibration());
            Assert.Equal(CalibrationTypes.SdtTemperature, Assert.Single(_sdt.Calibrations).Key);
            // The table sent to the instrument carries the single applied run's measured value,
            // 150.
            var table = ((SDTCmdGetTemperatureCalibrationResponse)_sdt.Calibrations[CalibrationTypes.SdtTemperature]).TemperatureTableList;
            Assert.Equal(150, Assert.Single(table).Measured);
            Assert.DoesNotContain(kCell, _results.CalibrationSummaries);
        }

        [Fact]
        public void AnAutoCalibrationRequestIsCarriedOutOnceAsTheDocumentOpens()
        {
            // Set before opening, so the new results file asks for an apply; opening pushes the
            // calibration and resets both the view model's mode and the file's request to None, so
            // it is not repeated.
            _autoCalRequest = AutoCalAction.Apply;
            var viewModel = OpenTemperature(Applied(Run("Indium", 150, 156.6f)));

            Assert.True(_sdt.Calibrations.ContainsKey(CalibrationTypes.SdtTemperature));
            Assert.Equal(AutoCalAction.None, viewModel.AnalysisMode);
            Assert.Equal(AutoCalAction.None, _results.AutoCalAction);
        }

        private void Comment(TempCalKCellAnalysis run, string comment)
        {
            // Stores a zone holding the comment under the run's procedure GUID in the current
            // _results, replacing any earlier zone for that run.
            var zone = new ProcedureZone();
            zone.Comments.Add(comment);
            _results.Zones[run.ResultFileProcedureGuid] = zone;
        }

        [Fact]
        public void GoToOpensTheCurveThatTheRunsZoneCommentDescribes()
        {
            var curie = Applied(Run("Nickel", 358, 358));
            var onset = Applied(Run("Indium", 150, 156.6f));
            var viewModel = OpenTemperature(curie, onset);
            // A comment that starts with "Curie" gives three limits; a plain comment gives two.
            Comment(curie, "Curie,340,380,358");
            Comment(onset, "140,170");

            // The Curie comment plots Weight with limits 340, 380 and 358 for that run's
            // procedure.
            viewModel.GoToCommand.Execute(curie);
            Assert.Equal("Weight", viewModel.Experiment.YVariable);
            Assert.Equal(new[] { 340d, 380d, 358d }, viewModel.Experiment.Limits);
            Assert.Equal(curie.ResultFileProcedureGuid, viewModel.Experiment.ProcedureGuid);

            // With the scalar false, the experiment is not exotherm-down, but after
            // InstrumentProtocolVersion is set to 3 it reports exotherm-down despite the scalar.
            _results.ScalarPool.MainBucket[ScalarIds.IsExothermDown] = new SuperValue(false);
            viewModel.GoToCommand.Execute(onset);
            Assert.Equal(new[] { 140d, 170d }, viewModel.Experiment.Limits);
            Assert.False(viewModel.Experiment.IsExothermDown);
            _results.InstrumentProtocolVersion = 3;
            viewModel.GoToCommand.Execute(onset);
            Assert.True(viewModel.Experiment.IsExothermDown);

            var run = Run("Zinc", 410);
            var kCellViewModel = OpenKCell(run);
            Comment(run, "400,430");
            kCellViewModel.GoToCommand.Execute(run);
            // In a cell-constant document a two-number comment leaves Baseline null, and a third
            // number, 2, sets it.
            Assert.Null(kCellViewModel.Experiment.Baseline);
            Comment(run, "400,430,2");
            kCellViewModel.GoToCommand.Execute(run);
            Assert.Equal(2, (int)kCellViewModel.Experiment.Baseline);
        }

        [Fact]
        public void TheSimpleDocumentsOpenWithTheirTitles()
        {
            // These documents open over an empty results file and only their titles are checked.
            var doc = new HostResultsDoc(new ResultsFileMercuryCalAnalysis(), _instrument);
            Assert.Equal(Resources.BaselineCalibration, new SdtBaselineCalViewModel(doc).Title);
            Assert.Equal(Resources.HeatCapacityCalibration, new HeatCpCalViewModel(doc).Title);
            Assert.Equal(Resources.HeatFlowCalibration, new SdtHeatFlowCalViewModel(doc).Title);
        }
    }
}
