/*
 * Event data holding a progress count and a total count, both set at construction and not
 * range-checked.
 */
namespace EvveVia.UpdateCore
{
    using System;
    
public class ProgressCountChangedEventArgs : EventArgs
{
    public ProgressCountChangedEventArgs(int progressCount, int totalCount)
    {
        this.ProgressCount = progressCount;
        this.TotalCount = totalCount;
    }
    
    public int ProgressCount { get; private set; }
    
    public int TotalCount { get; private set; }
}
}
