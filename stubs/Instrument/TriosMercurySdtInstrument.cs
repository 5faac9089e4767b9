// Stand-in for the application's wrappers around a Mercury instrument's driver.
using CalroVex.CommonComponents.ResultsHandler.InstrumentGeneral;
using CalroVex.InstrumentMercurySdt;
using CalroVex.InstrumentSupport;

namespace CalroVex.InstrumentTriosMercurySDT
{
    public class TriosMercuryCommonInstrument : IInstrument
    {
        public TriosMercuryCommonInstrument(IMercuryInstrument mercuryInstrument)
        {
            TheMercuryInstrument = mercuryInstrument;
        }

        public IMercuryInstrument TheMercuryInstrument { get; }

        public bool IsOnline => TheMercuryInstrument.IsConnected;

        public InstrumentType InstrumentType => InstrumentType.TriosMercury;
    }

    public class TriosMercurySdtInstrument : TriosMercuryCommonInstrument
    {
        public TriosMercurySdtInstrument(SDTInstrument sdtInstrument)
            : base(sdtInstrument)
        {
        }
    }
}
