/*
 * Plays the host for the SDT module. It builds an in-memory SDT instrument, marks it connected
 * with its autosampler online, wraps it, and sets MainApp.App so that code looking for the
 * application's instrument finds this one. With no arguments it shows the autosampler options page
 * in a form; pressing OK saves the page, and the node settings are printed once the form closes.
 * With arguments, each "Standard:measured:correct" string becomes one run of a temperature
 * calibration summary. The view model's table is printed, then CanApply is checked, and only if it
 * passes is the calibration pushed and the instrument's stored table printed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
using CalroVex.Host;
using CalroVex.InstrumentMercurySdt;
using CalroVex.InstrumentMercuryTypesSdt.Actions.Commands.CORTEX;
using CalroVex.InstrumentTriosMercurySDT;
using CalroVex.InstrumentTriosMercurySDT.CalibrationSummarySdt;
using CalroVex.Mercury.General;
using CalroVex.Mercury.SDTUI.CalibrationDocuments.Temperature_KCell;
using CalroVex.Mercury.SDTUI.Options;
using CalroVex.ThermalCommon.Calibration;
using CalroVex.Utils;

namespace CalroVex.Mercury.SDTUI.Example
{
    /// <summary>
    /// Plays the host: connects the SDT instrument stand-in, then opens the autosampler options
    /// page, or, given runs as Standard:measured:correct, a temperature calibration document.
    /// </summary>
    internal static class Program
    {
        /// <summary>
        /// Windows Forms needs a single-threaded apartment on the thread that runs its message
        /// loop.
        /// </summary>
        [STAThread]
        private static void Main(string[] args)
        {
            // IsConnected is what TriosMercuryCommonInstrument.IsOnline reports, so without it
            // CanApply refuses and PushCalibration returns false.
            var sdt = new SDTInstrument { IsConnected = true };
            sdt.AutoSampler.IsOnline = true;
            var instrument = new TriosMercurySdtInstrument(sdt);
            // The view model reads MainApp.App as IHasInstrument on every CanApply and
            // PushCalibration call, so this must be set before either one runs.
            MainApp.App = new HostApp(instrument);

            if (args.Length == 0)
                ShowOptions(instrument, sdt);
            else
                OpenTemperatureCalibration(args, instrument, sdt);
        }

        private static void ShowOptions(TriosMercurySdtInstrument instrument, SDTInstrument sdt)
        {
            var page = new SdtAutoSamplerOptions(instrument);
            var form = new Form { Text = "Options", ClientSize = new System.Drawing.Size(460, 190) };
            var ok = new Button { Text = "OK", Dock = DockStyle.Bottom };
            ok.Click += (sender, e) =>
            {
                // The true argument tells the page that every panel before it saved successfully;
                // the result it returns is ignored here.
                page.SaveDataChanges(true);
                form.Close();
            };
            form.Controls.Add(page);
            form.Controls.Add(ok);
            // Blocks until the form closes, so the lines below show the node values after OK, or
            // unchanged ones if the window was closed some other way.
            Application.Run(form);

            Console.WriteLine($"AutoSampler.IsEnabled: {sdt.AutoSampler.IsEnabled}");
            Console.WriteLine($"Cortex.UnloadPansEndOfSequence: {sdt.Cortex.UnloadPansEndOfSequence}");
        }

        private static void OpenTemperatureCalibration(string[] runs, TriosMercurySdtInstrument instrument, SDTInstrument sdt)
        {
            var summary = new SdtTempCalData();
            foreach (var run in runs)
            {
                // A run with fewer than three fields throws IndexOutOfRangeException, and a
                // non-number throws FormatException; the invariant culture makes '.' the decimal
                // point whatever the machine's locale.
                var fields = run.Split(':');
                // Runs with the same standard go into one list, so "A:100:99 A:102:98" gives
                // standard A two runs to average.
                if (!summary.TemperatureKCellInputAnalysis.ContainsKey(fields[0]))
                    summary.TemperatureKCellInputAnalysis[fields[0]] = new List<TempCalKCellAnalysis>();
                summary.TemperatureKCellInputAnalysis[fields[0]].Add(new TempCalKCellAnalysis
                {
                    Standard = fields[0],
                    ResultFileProcedureGuid = Guid.NewGuid(),
                    Measured = float.Parse(fields[1], CultureInfo.InvariantCulture),
                    Correct = float.Parse(fields[2], CultureInfo.InvariantCulture),
                    ApplyTempOffset = true
                });
            }

            var results = new ResultsFileMercuryCalAnalysis();
            results.CalibrationSummaries.Add(summary);
            var viewModel = new SdtTempKcellCalViewModel(new HostResultsDoc(results, instrument));
            PrintTable(viewModel.SelectedInputFilesTempAverageList);

            // The base check fails only when there is no online Mercury instrument, and then
            // reason holds the not-connected message.
            bool canApply = viewModel.CanApply(out var error, out var reason);
            Console.WriteLine($"CanApply: {canApply}, error: {error}, reason: {reason}");
            if (!canApply)
                return;
            Console.WriteLine($"PushCalibration: {viewModel.PushCalibration()}");
            Console.WriteLine("The instrument now holds:");
            // The stored object is the summary's own response, which SendCalibration keyed by its
            // type; the indexer throws if nothing was sent.
            PrintTable(((SDTCmdGetTemperatureCalibrationResponse)sdt.Calibrations[CalibrationTypes.SdtTemperature]).TemperatureTableList);
        }

        private static void PrintTable(List<TempCalKCellAnalysis> table)
        {
            foreach (var point in table)
                Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "  {0}: measured {1:0.###}, correct {2:0.###}", point.Standard, point.Measured, point.Correct));
        }
    }
}
