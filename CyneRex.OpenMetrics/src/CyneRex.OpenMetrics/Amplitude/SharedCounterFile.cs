/*
 * Keeps a four-byte daily send counter in a file under the user's application data folder so that
 * several processes share one quota. Reads and writes map the file into memory under a named mutex
 * derived from the file path. Each write also stamps the file's last write time, which
 * ResetIfStale uses to zero a counter left over from an earlier UTC day. Failures are logged
 * rather than thrown, and a failed read reports int.MaxValue.
 */
using Microsoft.Extensions.Logging;

using System;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Threading;

/// <summary>
/// Синхронизация файла AmplitudeCounter.data между процессами
/// </summary>
internal sealed class SharedCounterFile
{
    private readonly ILogger<MetricsFlushService> logger;
    private readonly string filePath;
    private readonly string mutexName;



    public SharedCounterFile(ILogger<MetricsFlushService> logger)
    {
        this.logger = logger;
        string folder = Path
            .Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                     "CyneRex", "CyneRex.OpenMetrics.Redist",
                     StringResolver.ResolveString(1648622696)
        );
        Directory.CreateDirectory(folder);
        filePath = Path.Combine(folder, "AmplitudeCounter.data");

        // Backslashes are removed because the system reads a backslash in a mutex name as a
        // namespace separator.
        mutexName = filePath.Replace(@"\", string.Empty);
        ResetIfStale();
    }



    /* ----------  CHECK DAILY RESET  ---------- */
    public void ResetIfStale()
    {
        try
        {
            var file = new FileInfo(filePath);

            // With no file yet there is nothing stale; the first write creates it.
            if (!file.Exists)
            {
                return;
            }

            // --- берём «логическую» дату из LastWriteTime ---
            DateTime fileDate = file.LastWriteTimeUtc;

            // --- если день строго другой – просто пишем свежий счётчик ---
            if (fileDate.Date != DateTime.UtcNow.Date)
                SaveCount(0);
        }
        catch (Exception ex)
        {
            logger.LogError(ex.Message);
        }
    }
    public void SaveCount(int value)
    {
        try
        {
            WriteCount(value);
        }
        catch (Exception ex)
        {
            logger.LogError(ex.Message);
        }
    }

    /* ---------- READ ---------- */
    public int LoadCount()
    {
        try
        {
            return ReadCount();
        }
        catch (Exception ex)
        {
            logger.LogError(ex.Message);
        }
        // Returning the maximum makes callers treat the daily limit as reached, so no limited
        // events go out while the file cannot be read.
        return int.MaxValue; // Best feasible solution
    }


    /* ---------- WRITE ---------- */
    private void WriteCount(int value)
    {
        using var mtx = new Mutex(false, mutexName);
        bool owned = false;
        try
        {
            // Waits up to one second; if the wait times out, owned stays false and the release
            // below is skipped.
            owned = mtx.WaitOne(1_000);

            using (var mm = MemoryMappedFile.CreateFromFile(
                              filePath, FileMode.OpenOrCreate, StringResolver.ResolveString(1648622592), 4,
                              MemoryMappedFileAccess.ReadWrite))
            using (var acc = mm.CreateViewAccessor(0, 4))
            {
                // Writes the count as a 32-bit integer at offset zero, filling the whole four-byte
                // view.
                acc.Write(0, value);
            }

            // фиксируем «логическую» дату, пока никто её не перепишет
            File.SetLastWriteTimeUtc(filePath, DateTime.UtcNow);
        }
        finally
        {
            if (owned)
                mtx.ReleaseMutex();
        }
    }
    private int ReadCount()
    {
        using var mtx = new Mutex(false, mutexName);
        bool owned = false;
        try
        {
            owned = mtx.WaitOne(1_000);
            using var mm = MemoryMappedFile.CreateFromFile(
                              filePath, FileMode.OpenOrCreate, StringResolver.ResolveString(1648622592), 4,
                              MemoryMappedFileAccess.ReadWrite);
            using var acc = mm.CreateViewAccessor(0, 4, MemoryMappedFileAccess.Read);
            // Reads the same 32-bit value at offset zero; a freshly created file reads as zero.
            return acc.ReadInt32(0);
        }
        finally
        {
            if (owned)
                mtx.ReleaseMutex();
        }
    }
}
