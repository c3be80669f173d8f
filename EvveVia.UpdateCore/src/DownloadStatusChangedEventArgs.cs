/*
 * Carries one DownloadStatus value, set at construction, as event data.
 */
namespace EvveVia.UpdateCore
{
    using System;
    
public class DownloadStatusChangedEventArgs : EventArgs
{
    public DownloadStatusChangedEventArgs(DownloadStatus status)
    {
        this.Status = status;
    }
    
    public DownloadStatus Status { get; private set; }
}
}
