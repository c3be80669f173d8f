/*
 * Chooses whether a report is printed, saved as an XPS file, or both.
 */
using RalvaLia.Model;

namespace RalvaLia.Report
{
    public enum ReportModes
    {
        OnlyPrint,
        OnlyCreateXpsFile,
        PrintAndCreateXpsFile,
    }
}
