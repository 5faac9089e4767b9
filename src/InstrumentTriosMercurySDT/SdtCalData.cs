using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using CalroVex.Mercury.General.CalibrationSummary;

namespace CalroVex.InstrumentTriosMercurySDT.CalibrationSummarySdt
{
    /// <summary>
    /// What the temperature and the cell constant summaries share: the averaging of the applied
    /// runs and the change notice.
    /// </summary>
    public abstract class SdtCalData : ISdtCalData
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public abstract ICalibrationResponse InstrumentResponse { get; }

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Averages, per standard, the runs for which <paramref name="isApplied"/> holds; a
        /// standard with no applied run is left out.
        /// </summary>
        protected static List<TempCalKCellAnalysis> AverageApplied(Dictionary<string, List<TempCalKCellAnalysis>> inputs, Func<TempCalKCellAnalysis, bool> isApplied)
        {
            var averages = new List<TempCalKCellAnalysis>();
            foreach (var standard in inputs)
            {
                var applied = standard.Value.Where(isApplied).ToList();
                if (applied.Count == 0)
                    continue;
                averages.Add(new TempCalKCellAnalysis
                {
                    Standard = standard.Key,
                    Measured = applied.Average(x => x.Measured),
                    Correct = applied[0].Correct,
                    CellConstant = applied.Average(x => x.CellConstant)
                });
            }

            return averages;
        }
    }
}
