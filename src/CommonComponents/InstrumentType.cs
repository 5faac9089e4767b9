/*
 * Instrument family an IInstrument reports; TriosMercury is its only member.
 */
namespace CalroVex.CommonComponents.ResultsHandler.InstrumentGeneral
{
    public enum InstrumentType
    {
        TriosMercury
    }
}
