/*
 * Declares an enum of pan types that has no members.
 */
namespace CalroVex.InstrumentSupport.TrayAndPans
{
    public enum MercuryPanTypesEnum
    {
    }
}
