// Stand-in for the SDT instrument and its driver: holds in memory what the device would hold, its
// nodes' settings and the calibrations sent to it, and reports every change of a node.
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using CalroVex.InstrumentSupport;
using CalroVex.Mercury.General.CalibrationSummary;
using CalroVex.ThermalCommon.Calibration;

namespace CalroVex.InstrumentMercurySdt
{
    public class SDTInstrument : IMercuryInstrument
    {
        public CortexNode Cortex { get; } = new CortexNode();

        public AutoSamplerNode AutoSampler { get; } = new AutoSamplerNode();

        public bool IsConnected { get; set; }

        /// <summary>
        /// The last calibration sent, per calibration type.
        /// </summary>
        public Dictionary<CalibrationTypes, ICalibrationResponse> Calibrations { get; } = new Dictionary<CalibrationTypes, ICalibrationResponse>();

        public void SendCalibration(ICalibrationResponse calibration)
        {
            Calibrations[calibration.CalibrationType] = calibration;
        }
    }

    public abstract class MercuryNode : IMercuryNodeBase
    {
        private bool _isOnline;

        public event PropertyChangedEventHandler PropertyChanged;

        public bool IsOnline
        {
            get { return _isOnline; }
            set { Set(ref _isOnline, value); }
        }

        protected void Set<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// The instrument's controller.
    /// </summary>
    public class CortexNode : MercuryNode
    {
        private bool _unloadPansEndOfSequence;
        private bool _instrumentIsBusy;

        public bool UnloadPansEndOfSequence
        {
            get { return _unloadPansEndOfSequence; }
            set { Set(ref _unloadPansEndOfSequence, value); }
        }

        public bool InstrumentIsBusy
        {
            get { return _instrumentIsBusy; }
            set { Set(ref _instrumentIsBusy, value); }
        }
    }

    public class AutoSamplerNode : MercuryNode
    {
        private bool _isEnabled;

        public bool IsEnabled
        {
            get { return _isEnabled; }
            set { Set(ref _isEnabled, value); }
        }
    }
}
