using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using HardwareInfo;
using Xunit;

public sealed class LicenseDataTests
{
    private readonly string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

    public LicenseDataTests() => Directory.CreateDirectory(folder);

    private static HardwareProbe.LicenseData Sample()
    {
        var license = new HardwareProbe.LicenseData();
        license.Values["Name"] = "Licensee";
        license.Values["HardwareID"] = "1234-5678-9ABC-DEF0-1234";
        return license;
    }

    /// <summary>The signed form LoadLicense reads: the data and a PKCS#1 MD5 signature in a [SignedLicenseContainer].</summary>
    public static byte[] Sign(byte[] data, RSA key, byte[] signedData = null)
    {
        var signature = key.SignData(signedData ?? data, HashAlgorithmName.MD5, RSASignaturePadding.Pkcs1);
        var container = $"[SignedLicenseContainer]\nLicenseString = {Convert.ToBase64String(data)}\nSignature = {Convert.ToBase64String(signature)}\n";
        return new HardwareProbe().EncryptBytes(new MemoryStream(Encoding.UTF8.GetBytes(container)), true);
    }

    private static HardwareProbe.LicenseData Verifier(RSA key) => new HardwareProbe.LicenseData { KeyProvider = new HardwareProbe.ByteSource(key.ToXmlString(false)) };

    [Fact]
    public void SignedLicenseIsCheckedWithTheVerifiersKey()
    {
        using var key = new RSACryptoServiceProvider(1024);
        using var other = new RSACryptoServiceProvider(1024);
        var signed = Sign(Sample().ToCompressedBytes(), key);

        var accepted = new HardwareProbe.LicenseData();
        accepted.LoadLicense(signed, true, Verifier(key));
        Assert.Equal("Licensee", accepted.Values["Name"]);
        Assert.True(accepted.IsEnabled);

        var refused = new HardwareProbe.LicenseData();
        refused.LoadSafely(signed, true, Verifier(other));
        Assert.Empty(refused.Values);
        Assert.Null(refused.KeyProvider.GetRsaProvider());

        var altered = Sample();
        altered.Values["HardwareID"] = "0000-0000-0000-0000-0000";
        var forged = new HardwareProbe.LicenseData();
        forged.LoadSafely(Sign(altered.ToCompressedBytes(), key, Sample().ToCompressedBytes()), true, Verifier(key));
        Assert.Empty(forged.Values);
    }

    [Fact]
    public void LicenseFileIsWrittenAndReadBack()
    {
        var path = Path.Combine(folder, "product.license");
        var license = Sample();
        license.Body = Path.Combine(folder, "data", "bot.xml");
        license.WriteToFile(path, true);

        var loaded = new HardwareProbe.LicenseData();
        loaded.LoadFromFile(path, false, new HardwareProbe.LicenseData());
        Assert.Equal("1234-5678-9ABC-DEF0-1234", loaded.Values["HardwareID"]);
        Assert.Equal(Path.Combine("data", "bot.xml"), loaded.Body);
        Assert.Equal("Licensee", loaded.LoadReaderFromPath(path).GetSection("License").GetValue("Name"));

        license.WriteToFile(path + ".txt", false);
        Assert.Contains("Body = data", File.ReadAllText(path + ".txt"));
        var fields = new HardwareProbe.LicenseData();
        fields.ParseFields(path + ".txt");
        Assert.Equal(license.Body, fields.Body);
    }

    [Fact]
    public void BadFileLeavesAnEmptyKeyProvider()
    {
        var path = Path.Combine(folder, "garbled.license");
        File.WriteAllBytes(path, new byte[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16 });

        var fromFile = new HardwareProbe.LicenseData();
        fromFile.LoadFromFile(path, true, new HardwareProbe.LicenseData());
        var fromBytes = new HardwareProbe.LicenseData();
        fromBytes.LoadSafely(File.ReadAllBytes(path), false, new HardwareProbe.LicenseData());

        foreach (var license in new[] { fromFile, fromBytes })
        {
            Assert.NotNull(license.KeyProvider);
            Assert.Null(license.KeyProvider.GetRsaProvider());
            Assert.Empty(license.Values);
        }
    }
}
