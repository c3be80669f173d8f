/*
 * Manages other processes by executable name, matching on the file name without its extension, as
 * Process.GetProcessesByName requires. Callers can wait for a program to exit, force every
 * instance closed, or test whether any executable in a folder is running. They can also start an
 * executable only when no instance of it is already running. WaitAppClosedOrKill chains the wait
 * with the forced close. Kill and ExcuteAp log errors through Logger instead of throwing.
 */
namespace EvveVia.UpdateCore
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Threading;
    
public static class ProcessManager
{
    /// <summary>
    /// Polls until no process with this name remains; a process still open after the wait is
    /// force-closed.
    /// </summary>
    public static void WaitAppClosedOrKill(string exeName, int timeout = 30000)
    {
        if (WaitAppClosed(exeName, timeout))
            return;
        Kill(exeName);
    }
    
    /// <summary>
    /// Returns true as soon as a poll finds no instance, even on the first check. The timeout is in
    /// milliseconds and is tested before each one-second sleep, so the real wait can overrun it by
    /// up to a second; 30000 allows about 31 polls.
    /// </summary>
    public static bool WaitAppClosed(string exeName, int timeout)
    {
        var sw = new Stopwatch();
        sw.Start();
        try
        {
            while (true)
            {
                var process = Process.GetProcessesByName(Path.GetFileNameWithoutExtension(exeName));
                if (process.Count() == 0)
                    return true;
                if (sw.ElapsedMilliseconds > timeout)
                    return false;
                Thread.Sleep(1000);
            }
        }
        finally
        {
            sw.Stop();
        }
    }
    
    public static void Kill(string exeName)
    {
        Logger.Log("Kill(" + exeName + ")");
        while (true)
        {
            // The outer loop queries again after each pass and ends only when no instance remains,
            // which also catches instances that started in the meantime.
            var process = Process.GetProcessesByName(Path.GetFileNameWithoutExtension(exeName));
            if (process.Count() == 0)
                break;
            foreach (var item in process)
            {
                var closeResult = false;
                try
                {
                    // A graceful close is tried first; Kill is used only when no close message was
                    // sent or the attempt threw.
                    closeResult = item.CloseMainWindow();
                }
                catch (Exception ex)
                {
                    Logger.Log(ex);
                    closeResult = false;
                }
                try
                {
                    if (closeResult == false)
                        item.Kill();
                }
                catch (Exception ex)
                {
                    Logger.Log(ex);
                }
                try
                {
                    // Waits without a timeout, so the pass blocks until this instance ends. Each
                    // step has its own catch, so one failing process does not stop the others.
                    item.WaitForExit();
                }
                catch (Exception ex)
                {
                    Logger.Log(ex);
                }
            }
            Thread.Sleep(500);
        }
        Logger.Log("Kill(" + exeName + ") - Done");
    }
    
    public static bool CheckAppExcute(string rootPath, params string[] otherFileName)
    {
        var fileNameWithoutExe = CheckAppExcuteList(rootPath);
        // For example, a root holding A.exe plus an extra name B.exe checks A and B; a missing
        // root folder leaves only the extra names.
        fileNameWithoutExe.AddRange(otherFileName.Select((item) => Path.GetFileNameWithoutExtension(item)));
        foreach (var item in fileNameWithoutExe)
        {
            if (Process.GetProcessesByName(item).Count() > 0)
                return true;
        }
        return false;
    }
    
    private static System.Collections.Generic.List<string> CheckAppExcuteList(string rootPath)
    {
        var result = new System.Collections.Generic.List<string>();
        if (Directory.Exists(rootPath) == true)
        {
            // Only top-level .exe files count; subfolders are not searched.
            var pathList = Directory.GetFiles(rootPath, "*.exe", SearchOption.TopDirectoryOnly);
            result.AddRange(pathList.Select((item) => Path.GetFileNameWithoutExtension(item)));
        }
        return result;
    }
    
    public static bool ExcuteAp(string filePath, bool waitIdle = false, bool needAdminPermission = false)
    {
        try
        {
            Logger.Log("Excute Application.");
            // If an instance is already running, the method returns false without starting
            // another.
            if (Process.GetProcessesByName(Path.GetFileNameWithoutExtension(filePath)).Count() == 0)
            {
                var proc = new Process();
                // Shell execution is required for the runas verb, which requests elevation.
                proc.StartInfo.UseShellExecute = true;
                if (needAdminPermission == true)
                    proc.StartInfo.Verb = "runas";
                proc.StartInfo.CreateNoWindow = false;
                proc.StartInfo.RedirectStandardOutput = false;
                proc.StartInfo.WorkingDirectory = Path.GetDirectoryName(filePath);
                proc.StartInfo.FileName = filePath;
                Logger.Log("Process Start - " + proc.StartInfo.FileName);
                var result = proc.Start();
                if (waitIdle == true)
                {
                    if (result == true)
                    {
                        // Gives the started program ten seconds to become ready for input; if it
                        // does not, it is killed and false is returned.
                        result = proc.WaitForInputIdle(10000);
                        Logger.Log("Process Start - " + result);
                        if (result == false)
                        {
                            Logger.Log("Excute Failed - Kill Application");
                            proc.Kill();
                            proc.WaitForExit();
                        }
                        Logger.Log("Excute Application - " + result);
                    }
                }
                return result;
            }
            Logger.Log("Excute Application - Already Excuted");
            return false;
        }
        catch (Exception ex)
        {
            Logger.Log(ex);
            return false;
        }
    }
}
}
