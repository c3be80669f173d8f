/*
 * Builds a distribution from a base folder laid out in four fixed subfolders: local sources,
 * server-compressed files, extracted output and zipped output. CreaateBaseFolder makes that layout
 * plus one source folder per SubRoot for files to be placed into. CreateDistFiles then picks a
 * fresh time-named output folder and runs Compressor.CompressDir for each SubRoot with its own
 * CompressOptions. It then writes a combined MapFilesXml and copies it, along with each map file,
 * into the zipped output folder.
 */
namespace EvveVia.UpdateCore
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using EvveVia;
    using EvveVia.Configurations;
    
public class DistributeCreator
{
    /// <summary>
    /// Because of params, passing no roots leaves SubNames as an empty array, so both methods skip
    /// their per-root loops.
    /// </summary>
    public DistributeCreator(string baseDir, params SubRoot[] sub)
    {
        this.BaseDir = baseDir;
        this.SourceBaseDir = Path.Combine(baseDir, "1.로컬원본파일");
        this.TargetBaseDir = Path.Combine(baseDir, "2.서버압축파일");
        this.ExtractedBaseDir = Path.Combine(baseDir, "3.배포파일_원본");
        this.ExtractedZipBaseDir = Path.Combine(baseDir, "4.배포파일_압축");
        this.SubNames = sub;
    }
    
    public string BaseDir { get; private set; }
    
    public string SourceBaseDir { get; private set; }
    
    public string TargetBaseDir { get; private set; }
    
    public string ExtractedBaseDir { get; private set; }
    
    public string ExtractedZipBaseDir { get; private set; }
    
    public SubRoot[] SubNames { get; private set; }
    
    public void CreaateBaseFolder()
    {
        Directory.CreateDirectory(this.SourceBaseDir);
        Directory.CreateDirectory(this.TargetBaseDir);
        Directory.CreateDirectory(this.ExtractedBaseDir);
        Directory.CreateDirectory(this.ExtractedZipBaseDir);
        foreach (var item in this.SubNames)
        {
            Directory.CreateDirectory(Path.Combine(this.SourceBaseDir, item.SubName));
        }
    }
    
    public void CreateDistFiles()
    {
        // Output folders are named after the current local time to the minute. If that name
        // already exists in either output base, a counter is appended: a second run in the same
        // minute gets "<stamp>.1" and a third gets "<stamp>.2".
        var nowTime = DateTime.Now.ToString("yyyy.MM.dd HHmm");
        var extractedFileDir = string.Empty;
        var extractedZipFileDir = string.Empty;
        var cNowTime = nowTime;
        var i = 0;
        while (true)
        {
            if (!Directory.Exists(Path.Combine(this.ExtractedBaseDir, cNowTime)) && !Directory.Exists(Path.Combine(this.ExtractedZipBaseDir, cNowTime)))
                break;
            i++;
            cNowTime = nowTime + "." + i;
        }
        
        extractedFileDir = Path.Combine(this.ExtractedBaseDir, cNowTime);
        extractedZipFileDir = Path.Combine(this.ExtractedZipBaseDir, cNowTime);
        Directory.CreateDirectory(extractedFileDir);
        Directory.CreateDirectory(extractedZipFileDir);
        
        var mapFilePathList = new System.Collections.Generic.List<string>();
        foreach (var item in this.SubNames)
        {
            // Each root gets fresh options, so ignore entries from one root do not leak into
            // another; ServerRoot reuses the root's SubName.
            var cOpt = new CompressOptions();
            cOpt.SourceDirectory = Path.Combine(this.SourceBaseDir, item.SubName);
            cOpt.TargetDirectory = Path.Combine(this.TargetBaseDir, item.SubName);
            cOpt.ExtractedFileDirectory = Path.Combine(extractedFileDir, item.SubName);
            cOpt.ExtractedZipFileDirectory = Path.Combine(extractedZipFileDir, item.SubName);
            cOpt.LocalRoot = item.LocalRoot;
            cOpt.ServerRoot = item.SubName;
            cOpt.MapFilePath = Path.Combine(this.TargetBaseDir, item.MapFileName);
            cOpt.LazeInstall = item.LazeInstall;
            // Null lists on a SubRoot become empty arrays because List.AddRange throws on null.
            cOpt.IgnoreFileIfExists.AddRange(item.IgnoreFileIfExists ?? new string[0]);
            cOpt.IgnoreFileExt.AddRange(item.IgnoreFileExt ?? new string[0]);
            cOpt.IgnoreFileNames.AddRange(item.IgnoreFileNames ?? new string[0]);
            Compressor.CompressDir(cOpt, false);
            mapFilePathList.Add(cOpt.MapFilePath);
        }
        
        {
            var mFile = new MapFilesXml();
            mFile.CreateMapFile(mapFilePathList);
            var xmlFilePath = Path.Combine(this.TargetBaseDir, MapFilesXml.MapFileName);
            XmlBaseSettings<MapFilesXml>.Save(mFile, xmlFilePath, false);
            // The output folder was just created and these copies do not overwrite, so they fail
            // only if two paths share a file name.
            File.Copy(xmlFilePath, Path.Combine(extractedZipFileDir, Path.GetFileName(xmlFilePath)));
            foreach (var item in mapFilePathList)
            {
                File.Copy(item, Path.Combine(extractedZipFileDir, Path.GetFileName(item)));
            }
        }
    }
}
}
