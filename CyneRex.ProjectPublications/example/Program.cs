// Example caller of CyneRex.ProjectPublications (its licensing runtime through InternalsVisibleTo): prints this
// machine's hardware id and system report, writes and reads back an INI document and a licence data file,
// loads the licence file given and reports the licence state, shows the nag window for a moment, then lists,
// creates and uploads bots at the BotStore service named in HardwareInfoExample.exe.config.
//   HardwareInfoExample.exe [work folder] [licence file]
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CyneRex.ProjectPublications;
using HardwareInfo;
using Licensing2;
using MessageBoxApp;
using Microsoft.Win32;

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

        LicenseManager2.AddValidationFailed(() => Console.WriteLine("licence:          ValidationFailed"));
        LicenseManager2.AddActivationCompleted(() => Console.WriteLine("licence:          ActivationCompleted"));
        LicenseManager2.LoadLicenseFile(args.Length > 1 ? args[1] : licensePath);
        Console.WriteLine("licence:          licensed " + LicenseManager2.GetIsLicensed() + ", stored key '" + LicenseManager2.GetStoredLicense() +
            "', this machine's key " + LicenseManager2.License_HardwareID + " (format ok " + LicenseManager2.ValidateKeyFormat(LicenseManager2.License_HardwareID) + ")");

        var nag = new MessageBoxForm { Snag_Caption = "CyneRex", Snag_Text = "This copy of CyneRex is not licensed." };
        var ok = (Button)nag.Controls["panel1"].Controls["button1"];
        var timer = new Timer { Interval = 2000 };
        timer.Tick += (sender, e) => { timer.Stop(); Console.WriteLine("nag window:       OK pressed"); ok.PerformClick(); };
        nag.Shown += (sender, e) => { Console.WriteLine($"nag window:       '{nag.MessageBoxCaption}' - '{nag.MessageBoxText}', gradient {nag.MessageBoxGradientBegin.Name} to {nag.MessageBoxGradientEnd.Name}"); timer.Start(); };
        Application.Run(nag);
        Console.WriteLine("nag window:       closed " + nag.IsDisposed);

        // the login and key that the product keeps in the registry after sign-in
        using (var authInfo = Registry.CurrentUser.CreateSubKey(@"Software\AuthInfo"))
        {
            authInfo.SetValue("Login", "example-user");
            authInfo.SetValue("Key", "example-key");
        }
        var store = BotLoader.Instance;
        var id = int.Parse(store.CreateBotAsync("Example bot", "example.xml", "first version").Result);
        Console.WriteLine("bot store:        created bot " + id + ", uploaded version " + store.UploadBotContentAsync(id, "<bot/>", "second version").Result);
        foreach (var bot in store.GetBotsAsync().Result)
            Console.WriteLine($"bot store:        #{bot.Id} {bot.Name} ({bot.FileName}) version {bot.Version}: {bot.Comment}");
    }
}
