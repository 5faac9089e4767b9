using CalroVex.CommonComponents.ResultsHandler.InstrumentGeneral;

namespace CalroVex.InstrumentSupport
{
    /// <summary>
    /// An instrument the application knows of.
    /// </summary>
    public interface IInstrument
    {
        bool IsOnline { get; }

        InstrumentType InstrumentType { get; }
    }

    /// <summary>
    /// Something that works with an instrument: the application or a results document.
    /// </summary>
    public interface IHasInstrument
    {
        IInstrument Instrument { get; }
    }
}
