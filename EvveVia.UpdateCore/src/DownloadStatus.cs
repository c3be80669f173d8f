/*
 * Labels the update stages with fixed integer values, zero through seven.
 */
namespace EvveVia.UpdateCore
{
    public enum DownloadStatus
    {
        MapDownload=0,
        Compare = 1,
        Donwload=2,
        Extract=3,
        Validate=4,
        Backup=5,
        Copy=6,
        DeleteTemp=7
    }
}
