/*
 * Download states for AMPS, from NotReachable through Progress to Success or Failed.
 */
namespace Cytera.AMPS
{
    public enum AMPSDownloadStatus
    {
        NotReachable,
        NoSpace,
        Started,
        Cancelled,
        Success,
        Failed,
        Progress
    }
}
