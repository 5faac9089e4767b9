// Stand-in for the SDT instrument's driver interfaces: the instrument and its nodes as the module
// sees them. The device itself is not rebuilt.
using System.ComponentModel;
using CalroVex.InstrumentMercurySdt;
using CalroVex.Mercury.General.CalibrationSummary;

namespace CalroVex.InstrumentSupport
{
    /// <summary>
    /// A node of the instrument, such as its controller or its autosampler.
    /// </summary>
    public interface IMercuryNodeBase : INotifyPropertyChanged
    {
        bool IsOnline { get; }
    }

    public interface IMercuryInstrument
    {
        CortexNode Cortex { get; }

        AutoSamplerNode AutoSampler { get; }

        bool IsConnected { get; }

        void SendCalibration(ICalibrationResponse calibration);
    }
}
