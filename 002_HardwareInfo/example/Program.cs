// Example caller of CyneRex.ProjectPublications' licensing runtime (through InternalsVisibleTo): prints this
// machine's hardware id and system report, writes and reads back an INI document and a licence data file.
//   HardwareInfoExample.exe [work folder]
using System;
using System.IO;
using HardwareInfo;

internal static class Program
{
    private static void Main(string[] args)
    {
        var folder = args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "HardwareInfoExample");
        Directory.CreateDirectory(folder);

        Console.WriteLine("hardware id:      " + HardwareProbe.BclProxies.ComputeUuid());
        Console.WriteLine("digest (all):     " + HardwareProbe.ComposeDigestText(true, true, true, true));
        Console.WriteLine("parts:            " + HardwareProbe.ComposeFlagged(true, true, true, true));
        HardwareProbe.BclProxies.CollectHardwareIds();
        Console.WriteLine("known ids:        " + string.Join(", ", HardwareProbe.BclProxies.knownIds.ToArray()));
        Console.WriteLine("blocked ids:      " + string.Join(", ", HardwareProbe.BclProxies.blockedIds.ToArray()));

        Console.WriteLine("system report:");
        HardwareProbe.CollectSystemInfo().Save(Console.Out);
        Console.WriteLine("report as hex:    " + new HardwareProbe().ToHexString().Substring(0, 32) + "...");
        var reportPath = Path.Combine(folder, "system.report");
        HardwareProbe.SaveToFile(reportPath);
        Console.WriteLine("report saved to   " + reportPath + " (" + new FileInfo(reportPath).Length + " bytes)");

        var iniPath = Path.Combine(folder, "example.ini");
        var ini = new HardwareProbe.ConfigSource();
        var section = new HardwareProbe.ReportSection("example");
        section.SetValue("name", "  padded value  ", "kept with its spaces");
        section.SetValue("date", HardwareProbe.EncodeDate(DateTime.Today), "EncodeDate");
        ini.GetSink().Add(section);
        ini.SetPath(iniPath);
        Console.WriteLine("INI written:");
        Console.Write(File.ReadAllText(iniPath));
        var readBack = new HardwareProbe.ConfigSource(iniPath).GetSection("example");
        Console.WriteLine("read back:        name='" + readBack.GetValue("name") + "', date=" + HardwareProbe.DecodeDate(readBack.GetValue("date")).ToShortDateString());

        var licensePath = Path.Combine(folder, "example.license");
        var license = new HardwareProbe.LicenseData { Body = Path.Combine(folder, "project", "bot.xml") };
        license.Values["Name"] = "Example user";
        license.Values["HardwareID"] = HardwareProbe.BclProxies.ComputeUuid();
        license.WriteToFile(licensePath, true);
        var loaded = new HardwareProbe.LicenseData();
        loaded.LoadFromFile(licensePath, false, new HardwareProbe.LicenseData());
        Console.WriteLine("licence data:     Name=" + loaded.Values["Name"] + ", HardwareID=" + loaded.Values["HardwareID"] + ", Body=" + loaded.Body);
        license.WriteToFile(licensePath + ".txt", false);
        Console.WriteLine("as text:          " + File.ReadAllText(licensePath + ".txt").Replace(Environment.NewLine, " | "));
        var fields = new HardwareProbe.LicenseData();
        fields.ParseFields(licensePath + ".txt");
        Console.WriteLine("paths resolved:   Body=" + fields.Body);
    }
}
