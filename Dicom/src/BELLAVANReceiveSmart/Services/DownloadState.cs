/*
 * Enumerates three download states, in the order Pending, Started, Finished.
 */
namespace Dicom.BELLAVANReceiveSmart.Services
{
    public enum DownloadState
    {
        Pending,
        Started,
        Finished
    }
}
