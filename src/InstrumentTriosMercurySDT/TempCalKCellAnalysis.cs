using System;
using System.ComponentModel;

namespace CalroVex.InstrumentTriosMercurySDT.CalibrationSummarySdt
{
    /// <summary>
    /// One calibration run on a standard, or the average of the applied runs of one standard.
    /// </summary>
    public class TempCalKCellAnalysis : INotifyPropertyChanged
    {
        private bool _applyTempOffset;
        private bool _applyKCell;

        public event PropertyChangedEventHandler PropertyChanged;

        public string Standard { get; set; }

        public Guid ResultFileProcedureGuid { get; set; }

        public float Measured { get; set; }

        public float Correct { get; set; }

        public float CellConstant { get; set; }

        /// <summary>
        /// Whether the run's temperature is used in the temperature calibration.
        /// </summary>
        public bool ApplyTempOffset
        {
            get { return _applyTempOffset; }
            set
            {
                _applyTempOffset = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ApplyTempOffset)));
            }
        }

        /// <summary>
        /// Whether the run's cell constant is used in the cell constant calibration.
        /// </summary>
        public bool ApplyKCell
        {
            get { return _applyKCell; }
            set
            {
                _applyKCell = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ApplyKCell)));
            }
        }
    }
}
