// Stand-in for the host application: its app object, which MainApp.App is set to, and a results
// document it has opened.
using CalroVex.CommonComponents.ResultsHandler;
using CalroVex.InstrumentSupport;

namespace CalroVex.Host
{
    public class HostApp : IHasInstrument
    {
        public HostApp(IInstrument instrument)
        {
            Instrument = instrument;
        }

        public IInstrument Instrument { get; }
    }

    public class HostResultsDoc : IResultsDoc, IHasInstrument
    {
        public HostResultsDoc(ResultsFile results, IInstrument instrument)
        {
            Results = results;
            Instrument = instrument;
        }

        public ResultsFile Results { get; }

        public IInstrument Instrument { get; }
    }
}
