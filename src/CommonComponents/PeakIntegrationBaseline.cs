/*
 * Declares no members; ExperimentCurve carries it only as a nullable baseline.
 */
namespace CalroVex.CommonComponents.Analysis
{
    public enum PeakIntegrationBaseline
    {
    }
}
