using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Management;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using HardwareInfo;
using Xunit;

public sealed class HardwareProbeTests
{
    private static string Hash(string text)
    {
        using var md5 = MD5.Create();
        var hash = md5.ComputeHash(Encoding.Unicode.GetBytes(text));
        return (hash[3].ToString("X2") + hash[11].ToString("X2")).ToUpper();
    }

    private static string Decrypt(byte[] data) => Encoding.UTF8.GetString(new HardwareProbe().DecryptBytes(new MemoryStream(data), true));

    [Fact]
    public void HardwareIdComesFromThisMachinesParts()
    {
        Assert.Matches("^[0-9A-F]{4}(-[0-9A-F]{4}){4}$", HardwareProbe.BclProxies.ComputeUuid());

        var processorId = (string)new ManagementClass("Win32_Processor").GetInstances().Cast<ManagementObject>().First()["ProcessorId"];
        var parts = HardwareProbe.ComposeFlagged(true, false, true, false).Split('-');
        Assert.Equal(processorId, parts[0]);
        Assert.Equal(2, parts.Length);
        Assert.Equal(HardwareProbe.ComposeFlagged(true, false, true, false), HardwareProbe.ComposeOptional(true, false, true, false));

        var digest = HardwareProbe.BuildPrimaryValue(true, true, true, true);
        Assert.Matches("^([0-9A-F]{4}-){4}[0-9A-F]{4}$", digest);
        Assert.StartsWith(Hash(processorId) + "-", digest);
        Assert.StartsWith("0000-", HardwareProbe.BuildSecondaryValue(false, true, true, true));
        Assert.Equal(digest.Substring(0, 15), HardwareProbe.ComposeDigestText(true, true, true, false).Substring(0, 15));

        HardwareProbe.BclProxies.CollectHardwareIds();
        var mac = HardwareProbe.DefaultResolver.ReadFirstMacAddress();
        if (mac.Length == 12)
            Assert.Contains(Hash(mac), HardwareProbe.BclProxies.knownIds.Cast<string>());
        Assert.Equal(Hash(processorId), HardwareProbe.BclProxies.expectedPrefix);
    }

    [Fact]
    public void SystemReportIsSavedEncrypted()
    {
        var report = HardwareProbe.CollectSystemInfo();
        Assert.False(string.IsNullOrEmpty(report.GetSection("cpu").GetValue("ProcessorId")));

        var path = Path.GetTempFileName();
        HardwareProbe.SaveToFile(path);
        var saved = File.ReadAllBytes(path);
        Assert.Contains("[cpu]", Decrypt(saved));
        Assert.Equal(HardwareProbe.FormatHexBytes(saved), new HardwareProbe().ToHexString());
    }

    [Fact]
    public void IniDocumentsKeepSectionsValuesAndInlineComments()
    {
        var text = "; leading comment\r\n\r\n[first]\r\nname = plain value ; note\r\nquoted = \"  spaced  \"\r\nsemi = \"a;b\" ; note\r\n  indented=x\n[second]\nempty =\n";
        var document = new HardwareProbe.ConfigSource(new StringReader(text));

        var first = document.GetSection("first");
        Assert.Equal("plain value", first.GetValue("name"));
        Assert.Equal("note", first.GetComment("name"));
        Assert.Equal("  spaced  ", first.GetValue("quoted"));
        Assert.Equal("a;b", first.GetValue("semi"));
        Assert.Equal("x", first.GetValue("indented"));
        Assert.Equal("", document.GetSection("second").GetValue("empty"));
        Assert.Null(document.GetSection("third"));

        var saved = new StringWriter();
        document.Save(saved);
        var reloaded = new HardwareProbe.ConfigSource(new StringReader(saved.ToString()));
        Assert.Equal("  spaced  ", reloaded.GetSection("first").GetValue("quoted"));
        Assert.Equal("note", reloaded.GetSection("first").GetComment("name"));
        Assert.Equal(new[] { "first", "second" }, reloaded.Sections().Cast<HardwareProbe.ReportSection>().Select(s => s.Name));
    }

    [Fact]
    public void IniReaderEndsAtTheLastValueAndKeepsTheOrderOfKeys()
    {
        var reader = new HardwareProbe.CsvReader(new StringReader("k = a\\  ; note\n  "));
        reader.SetTrimValues(true);
        Assert.True(reader.ReadCell());
        Assert.Equal("a\\", reader.Value());
        Assert.Equal("note", reader.Comment());
        Assert.False(reader.ReadCell());

        var values = new HardwareProbe.OrderedDictionary();
        foreach (var key in new[] { "z", "a", "m", "b", "y" })
            values.Add(key, key);
        values.Remove("missing");
        var entries = new DictionaryEntry[5];
        values.CopyTo(entries, 0);
        Assert.Equal("zamby", string.Concat(entries.Select(e => e.Key)));
    }

    [Fact]
    public void LineWithoutSeparatorIsAParseError()
    {
        var error = Assert.Throws<HardwareProbe.ParseException>(() => new HardwareProbe.ConfigSource(new StringReader("[a]\nkey = 1\nbroken line\n")));
        Assert.Contains("'='", error.Message);
        Assert.Contains("line 3", error.Message);
    }

    [Fact]
    public void EncodingHelpersReadBackWhatTheyWrite()
    {
        var date = new DateTime(2026, 12, 10);
        Assert.Equal(date, HardwareProbe.DecodeDate(HardwareProbe.EncodeDate(date)));

        var key = new byte[] { 1, 2, 3, 4, 5 };
        var encrypted = HardwareProbe.EncryptToBase64("licence text", key);
        Assert.Equal("licence text", HardwareProbe.DecryptToString(encrypted, key));
        Assert.Equal("licence text", HardwareProbe.DecryptFromBase64(encrypted, key));
        Assert.ThrowsAny<CryptographicException>(() => HardwareProbe.DecryptToString(encrypted, new byte[] { 9 }));

        Assert.Equal("abc", Decrypt(Convert.FromBase64String(HardwareProbe.CompressToBase64(Encoding.UTF8.GetBytes("abc")))));
        Assert.Equal("0A1B", Decrypt(Convert.FromBase64String(HardwareProbe.CompressHexChars("0A1B"))));
        Assert.Equal("00ff10", HardwareProbe.FormatHexBytes(new byte[] { 0, 255, 16 }));

        using var sha = SHA256.Create();
        Assert.Equal(sha.ComputeHash(Encoding.Unicode.GetBytes("id")), HardwareProbe.HashUnicode("id"));
        Assert.Equal(sha.ComputeHash(Encoding.Unicode.GetBytes("id").Reverse().ToArray()), HardwareProbe.HashEncoded("id"));
        Assert.Equal(Convert.ToBase64String(HardwareProbe.HashUnicode("id")), HardwareProbe.HashToBase64("id"));
    }
}
