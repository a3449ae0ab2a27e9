using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.ServiceModel;
using System.Threading.Tasks;
using System.Windows.Forms;
using CyneRex.ProjectPublications;
using CyneRex.ProjectPublications.SmartSoapClients;
using HardwareInfo;
using Licensing2;
using MessageBoxApp;
using Microsoft.Win32;
using Xunit;

public sealed class LicenseManagerTests
{
    private readonly List<string> events = new List<string>();

    private void Listen()
    {
        LicenseManager2.AddValidationFailed(() => events.Add("failed"));
        LicenseManager2.AddActivationCompleted(() => events.Add("activated"));
        LicenseManager2.AddStatusChanged(() => events.Add("status"));
    }

    [Fact]
    public void LicenceFileIsCheckedAgainstTheProductKeyAndThisMachine()
    {
        Listen();
        using var foreignKey = new RSACryptoServiceProvider(1024);
        var license = new HardwareProbe.LicenseData();
        license.Values["HardwareID"] = LicenseManager2.BuildLicenseString(true, true, true, true);
        var path = Path.GetTempFileName();
        File.WriteAllBytes(path, LicenseDataTests.Sign(license.ToCompressedBytes(), foreignKey));

        LicenseManager2.LoadLicenseFile(path);

        Assert.False(LicenseManager2.GetIsLicensed());
        Assert.Equal(new[] { "failed", "status" }, events);
        Assert.Equal(license.Values["HardwareID"], LicenseManager2.License_HardwareID);
        Assert.True(LicenseManager2.ValidateKeyFormat(LicenseManager2.License_HardwareID));
        Assert.False(LicenseManager2.ValidateKeyFormat("1234-5678"));
        Assert.True(LicenseManager2.CompareKeys("abcd-0000-0000-0000-0000", "ABCD-0000-0000-0000-0000"));
        Assert.Equal("", LicenseManager2.GetStoredLicense());
    }

    [Fact]
    public void MissingOrGarbledLicenceIsRefused()
    {
        var garbled = Path.GetTempFileName();
        File.WriteAllBytes(garbled, new byte[] { 7, 7, 7 });
        var failures = LicenseManager2.GetFailureCount();
        Listen();
        LicenseManager2.ProtectBuffer(null);
        LicenseManager2.LoadLicenseFile(garbled);
        Assert.Throws<FileNotFoundException>(() => LicenseManager2.LoadLicenseFile(garbled + ".missing"));

        Assert.False(LicenseManager2.GetIsLicensed());
        Assert.Equal(2, events.FindAll(e => e == "failed").Count);
        Assert.Equal(failures + 2, LicenseManager2.GetFailureCount());
    }

    [Fact]
    public void NagWindowShowsItsTextOnTheGradientAndOkClosesIt()
    {
        var form = new MessageBoxForm { Snag_Caption = "CyneRex", Snag_Text = "Not licensed" };
        form.Show();
        Application.DoEvents();
        Assert.Equal("CyneRex", form.Controls["panel1"].Controls["label1"].Text);
        Assert.Equal("Not licensed", form.MessageBoxText);

        var panel = form.Controls["panel1"];
        using var bitmap = new Bitmap(panel.Width, panel.Height);
        using (var graphics = Graphics.FromImage(bitmap))
            panel.GetType().GetMethod("OnPaint", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(panel, new object[] { new PaintEventArgs(graphics, panel.ClientRectangle) });
        Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(0, panel.Height / 2).ToArgb());
        Assert.Equal(Color.FromArgb(157, 211, 252).ToArgb(), bitmap.GetPixel(panel.Width - 1, panel.Height / 2).ToArgb());

        ((Button)panel.Controls["button1"]).PerformClick();
        Application.DoEvents();
        Assert.True(form.IsDisposed);
    }

    [Fact]
    public async Task BotsAreListedCreatedAndUploadedWithTheRegistryLogin()
    {
        using (var auth = Registry.CurrentUser.CreateSubKey(@"Software\AuthInfo"))
        {
            auth.SetValue("Login", "tester");
            auth.SetValue("Key", "secret");
        }
        var host = Stubs.BotStore.Start(18733, new Dictionary<string, string> { ["tester"] = "secret" });
        try
        {
            var id = int.Parse(await BotLoader.Instance.CreateBotAsync("Bot", "bot.xml", "created"));
            Assert.Equal("2", await BotLoader.Instance.UploadBotContentAsync(id, "<bot/>", "updated"));
            var bot = Assert.Single(await BotLoader.Instance.GetBotsAsync());
            Assert.Equal((id, "Bot", "bot.xml", 2, "updated"), (bot.Id, bot.Name, bot.FileName, bot.Version, bot.Comment));

            await Assert.ThrowsAsync<FaultException>(() => new SmartBotStoreSoapClient().GetBotListAsync("tester", "wrong"));
        }
        finally
        {
            host.Close();
        }
    }
}
