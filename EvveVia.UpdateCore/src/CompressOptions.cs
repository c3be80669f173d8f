/*
 * Holds the settings for compressing one source folder: source, target and extracted paths, root
 * names, a map file path, an install flag and three ignore lists.
 */
namespace EvveVia.UpdateCore
{
    using System.Collections.Generic;
    using EvveVia;
    using EvveVia.Configurations;
    
public class CompressOptions
{
    /// <summary>
    /// Starts all three ignore lists empty, then seeds the name list with Thumbs.db and the
    /// extension list with .vshost.exe, so later AddRange calls keep these defaults.
    /// </summary>
    public CompressOptions()
    {
        this.IgnoreFileIfExists = new System.Collections.Generic.List<string>();
        this.IgnoreFileExt = new System.Collections.Generic.List<string>();
        this.IgnoreFileNames = new System.Collections.Generic.List<string>();
        this.IgnoreFileNames.Add("Thumbs.db");
        this.IgnoreFileExt.Add(".vshost.exe");
    }
    
    public string SourceDirectory { get; set; }
    
    public string TargetDirectory { get; set; }
    
    public string ExtractedFileDirectory { get; set; }
    
    public string ExtractedZipFileDirectory { get; set; }
    
    public string LocalRoot { get; set; }
    
    public string ServerRoot { get; set; }
    
    public string MapFilePath { get; set; }
    
    public bool LazeInstall { get; set; }
    
    public System.Collections.Generic.List<string> IgnoreFileIfExists { get; set; }
    
    public System.Collections.Generic.List<string> IgnoreFileExt { get; set; }
    
    public System.Collections.Generic.List<string> IgnoreFileNames { get; set; }
}
}
