namespace HardwareInfo
{
    using System;
    using System.Collections;
    using System.IO;
    using System.Numerics;
    using System.Runtime.CompilerServices;
    using System.Security.Cryptography;
    using System.Text;
    using System.Xml;

    internal sealed partial class HardwareProbe
    {
        /// <summary>
        /// Данные лицензии: пути проекта (относительно файла), значения лицензии и ключ, которым она проверяется.
        /// </summary>
        internal sealed partial class LicenseData
        {
            public string Delimiter { get; set; } = "";
            public string Company { get; set; } = "";
            public string Company2 { get; set; } = "";
            public string Body { get; set; } = "";
            public string Description { get; set; } = "";
            public string CaptionText { get; set; } = "";
            /// <summary>Значения лицензии: имя -> значение.</summary>
            public Hashtable Values { get; set; } = new Hashtable();
            public HardwareProbe.ByteSource KeyProvider { get; set; }
            /// <summary>Лицензия загружена как подписанная.</summary>
            public bool IsEnabled { get; set; }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static void InitializeStatics()
            {
                InitializeRuntime();
            }

            /// <summary>
            /// Документ лицензии: [Settings] с путями, при includeLicense - [License] со значениями, при includeKey - [KeyProvider].
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public HardwareProbe.ConfigSource BuildReport(bool includeLicense, bool includeKey)
            {
                HardwareProbe.ConfigSource source = new HardwareProbe.ConfigSource();
                HardwareProbe.ReportSection settings = new HardwareProbe.ReportSection((string)ResolveConstant(14404));
                ApplyKeyParameters(settings, nameof(Delimiter), Delimiter, "");
                ApplyKeyParameters(settings, nameof(Company), Company, "");
                ApplyKeyParameters(settings, nameof(Company2), Company2, "");
                ApplyKeyParameters(settings, nameof(Body), Body, "");
                ApplyKeyParameters(settings, nameof(Description), Description, "");
                ApplyKeyParameters(settings, nameof(CaptionText), CaptionText, "");
                AttachProvider(source.GetSink(), settings);
                if (includeLicense)
                {
                    HardwareProbe.ReportSection license = new HardwareProbe.ReportSection((string)ResolveConstant(14424));
                    object entries = GetHashtableEnumerator(Values);
                    while (MoveNextEntry(entries))
                    {
                        ApplyKeyParameters(license, GetEntryKey(entries), GetEntryValue(entries), "");
                    }
                    AttachProvider(source.GetSink(), license);
                }
                if (includeKey && KeyProvider != null && GetRsaProviderOf(KeyProvider) != null)
                {
                    HardwareProbe.ReportSection key = new HardwareProbe.ReportSection((string)ResolveConstant(14442));
                    ApplyKeyParameters(key, ResolveConstant(14468), GetKeyData(KeyProvider), "");
                    AttachProvider(source.GetSink(), key);
                }
                return source;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public byte[] ToCompressedBytes()
            {
                MemoryStream stream = new MemoryStream();
                StreamWriter writer = new StreamWriter(stream);
                WriteTo(BuildReport(true, true), writer);
                writer.Flush();
                return (byte[])RunStreamTransform(new HardwareProbe(), stream, true);
            }

            /// <summary>
            /// Читает то, что пишет BuildReport; отсутствующие секции ничего не меняют.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public void LoadSettings(HardwareProbe.ConfigSource source)
            {
                object sink = ReadData(source);
                HardwareProbe.ReportSection settings = (HardwareProbe.ReportSection)CreateItem(sink, ResolveConstant(14404));
                if (settings != null)
                {
                    Delimiter = settings.GetValue(nameof(Delimiter)) ?? "";
                    Company = settings.GetValue(nameof(Company)) ?? "";
                    Company2 = settings.GetValue(nameof(Company2)) ?? "";
                    Body = settings.GetValue(nameof(Body)) ?? "";
                    Description = settings.GetValue(nameof(Description)) ?? "";
                    CaptionText = settings.GetValue(nameof(CaptionText)) ?? "";
                }
                HardwareProbe.ReportSection license = (HardwareProbe.ReportSection)CreateItem(sink, ResolveConstant(14424));
                if (license != null)
                {
                    foreach (string key in license.Keys())
                    {
                        Values[key] = DecodeValue(license, key);
                    }
                }
                HardwareProbe.ReportSection keySection = (HardwareProbe.ReportSection)CreateItem(sink, ResolveConstant(14442));
                if (keySection != null)
                {
                    KeyProvider = new HardwareProbe.ByteSource((string)DecodeValue(keySection, ResolveConstant(14468)));
                }
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public void ParseLicense(HardwareProbe.ConfigSource source)
            {
                LoadSettings(source);
            }

            /// <summary>Путь внутри папки файла path - относительно неё.</summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal string ResolveRelativePath(string path, string value)
            {
                string folder = ((string)GetParentDirectory(Path.GetFullPath(path))).TrimEnd('\\', '/') + Path.DirectorySeparatorChar;
                if (IsRootedPath(value) && IndexOfText(ToUpperText(value), ToUpperText(folder)) == 0)
                {
                    return (string)SubstringFrom(value, GetTextLength(folder));
                }
                return value;
            }

            /// <summary>Относительный путь - от папки файла path.</summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal string ResolvePath(string path, string value)
            {
                if (IsRootedPath(value))
                {
                    return value;
                }
                return (string)ConcatObjects(GetParentDirectory(Path.GetFullPath(path)), Path.DirectorySeparatorChar, value);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static object GetRsaProviderOf(object source)
            {
                return ((HardwareProbe.ByteSource)source).GetRsaProvider();
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static bool VerifySignature(object rsa, byte[] data, byte[] signature)
            {
                return rsa != null && ((HardwareProbe.EntropySource)rsa).VerifyDataSignature(data, signature);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static object GetTextBytes(object text)
            {
                return System.Convert.FromBase64String((string)text);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static object RunStreamDecrypt(object probe, object stream, bool flag)
            {
                return ((HardwareProbe)probe).DecryptBytes((System.IO.Stream)stream, flag);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static void SetStreamPosition(object stream, long position)
            {
                ((System.IO.Stream)stream).Position = position;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static long GetStreamLength(object stream)
            {
                return ((System.IO.Stream)stream).Length;
            }
        }

        /// <summary>
        /// Открытый ключ RSA, которым проверяются подписи; пустой - нет ключа.
        /// </summary>
        internal sealed partial class ByteSource
        {
            private readonly HardwareProbe.EntropySource rsa;

            [MethodImpl(MethodImplOptions.NoInlining)]
            public ByteSource()
            {
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public ByteSource(string keyXml)
            {
                rsa = new HardwareProbe.EntropySource();
                rsa.FromXmlString(keyXml);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public object GetRsaProvider()
            {
                return rsa;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public object ExportKey()
            {
                return rsa?.ExportParameters(false);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public string GetKeyString()
            {
                return rsa?.ToXmlString(false) ?? "";
            }
        }

        /// <summary>
        /// Целое без знака из байтов старшим вперёд.
        /// </summary>
        internal sealed partial class BigNumber
        {
            private readonly BigInteger value;

            [MethodImpl(MethodImplOptions.NoInlining)]
            private BigNumber(BigInteger value)
            {
                this.value = value;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public BigNumber(byte[] data)
            {
                byte[] littleEndian = new byte[data.Length + 1];
                for (int index = 0; index < data.Length; index++)
                {
                    littleEndian[index] = data[data.Length - 1 - index];
                }
                value = new BigInteger(littleEndian);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public byte[] GetBytes()
            {
                byte[] littleEndian = value.ToByteArray();
                int length = littleEndian.Length;
                while (length > 1 && littleEndian[length - 1] == 0)
                {
                    length--;
                }
                byte[] result = new byte[length];
                for (int index = 0; index < length; index++)
                {
                    result[index] = littleEndian[length - 1 - index];
                }
                return result;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public BigNumber ModPow(BigNumber exponent, BigNumber modulus)
            {
                return new BigNumber(BigInteger.ModPow(value, exponent.value, modulus.value));
            }

            public static bool operator >=(BigNumber left, BigNumber right) => left.value >= right.value;

            public static bool operator <=(BigNumber left, BigNumber right) => left.value <= right.value;
        }

        /// <summary>
        /// CRC-32 (IEEE) над UTF-16 текстом, с состоянием между вызовами до ResetState.
        /// </summary>
        internal static partial class Crc32
        {
            private static readonly uint[] table = CreateTable();
            private static uint state = uint.MaxValue;

            [MethodImpl(MethodImplOptions.NoInlining)]
            private static uint[] CreateTable()
            {
                uint[] result = new uint[256];
                for (uint index = 0; index < 256; index++)
                {
                    uint crc = index;
                    for (int bit = 0; bit < 8; bit++)
                    {
                        crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
                    }
                    result[index] = crc;
                }
                return result;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void ResetState()
            {
                state = uint.MaxValue;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static byte[] ComputeHash(string text)
            {
                foreach (byte value in Encoding.Unicode.GetBytes(text))
                {
                    state = table[(state ^ value) & 0xFF] ^ (state >> 8);
                }
                uint crc = ~state;
                return new[] { (byte)(crc >> 24), (byte)(crc >> 16), (byte)(crc >> 8), (byte)crc };
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object ComputeChecksum(string text)
            {
                ResetState();
                byte[] hash = ComputeHash(text);
                return (uint)(hash[0] << 24 | hash[1] << 16 | hash[2] << 8 | hash[3]);
            }
        }

        internal partial class EntropySource
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            static EntropySource()
            {
                // DigestInfo MD5 (RFC 8017); байт 13 проверяется отдельно и здесь обнулён.
                digestInfoPrefix = new byte[] { 0x30, 0x20, 0x30, 0x0C, 0x06, 0x08, 0x2A, 0x86, 0x48, 0x86, 0xF7, 0x0D, 0x02, 0x00, 0x05, 0x00, 0x04, 0x10 };
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object DecodeString(int id)
            {
                return Resources2.StringTable.GetString(id);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static XmlNodeType ReadNextNode(XmlTextReader reader)
            {
                return reader.Read() ? reader.MoveToContent() : XmlNodeType.None;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static string ReadNodeName(XmlTextReader reader)
            {
                return reader.LocalName;
            }

            /// <summary>Элемент name: значение base64 читается в value, читатель остаётся на его конце.</summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static bool TryReadParameter(XmlTextReader reader, string elementName, string name, ref BigNumber value)
            {
                if (elementName != name)
                {
                    return false;
                }
                value = new BigNumber(System.Convert.FromBase64String(reader.ReadString()));
                return true;
            }

            /// <summary>Корневой элемент раскрывается, у вложенного неизвестного пропускается текст.</summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void SkipNode(XmlTextReader reader)
            {
                if (reader.Depth > 0)
                {
                    reader.ReadString();
                }
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void ReadEndNode(XmlTextReader reader)
            {
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static byte[] PadToLength(byte[] data, int length)
            {
                if (data.Length >= length)
                {
                    return data;
                }
                byte[] result = new byte[length];
                Buffer.BlockCopy(data, 0, result, length - data.Length, data.Length);
                return result;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static bool CompareBytes(byte[] left, int leftOffset, byte[] right, int rightOffset, int count)
            {
                for (int index = 0; index < count; index++)
                {
                    if (left[leftOffset + index] != right[rightOffset + index])
                    {
                        return false;
                    }
                }
                return true;
            }
        }
    }
}
