namespace HardwareInfo
{
    using System;
    using System.Collections;
    using System.Drawing;
    using System.IO;
    using System.IO.Compression;
    using System.Management;
    using System.Runtime.CompilerServices;
    using System.Security.Cryptography;
    using System.Text;

    internal sealed partial class HardwareProbe
    {
        // Кэш геттеров оборудования: флаг "уже прочитано" и значение.
        private static bool ScratchFlag01, ScratchFlag02, ScratchFlag03, ScratchFlag04, ScratchFlag05, ScratchFlag06, ScratchFlag07, ScratchFlag08;
        private static string ScratchText01 = "", ScratchText02 = "", ScratchText03 = "", ScratchText04 = "", ScratchText05 = "", ScratchText06 = "", ScratchText07 = "", ScratchText08 = "";

        // Части идентификатора оборудования под теми именами, которыми их зовут Compose*/Build*:
        // процессор, диск, сетевой адаптер, серийный номер носителя.
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetDependentObject() { return GetHardwareId(); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetStoredValue() { return GetHardwareId(); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetPendingValue() { return ReadDeviceName(); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetDefaultHandler() { return ReadDeviceName(); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ReadBoardSerial() { return ReadDeviceName(); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetCachedValue() { return GetDriveSerial(); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetNestedValue() { return GetDriveSerial(); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object BuildCompositeId() { return GetDriveSerial(); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetProvidedValue() { return GetProductUuid(); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetResolvedValue() { return GetProductUuid(); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetDataSource() { return GetProductUuid(); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetSecondaryValue() { return GetProductUuid(); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetLinkedResult() { return GetComponentId(); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetLinkedObject() { return CollectSystemInfo(); }

        internal static partial class DefaultResolver
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static string ReadFirstMacAddress() { return GetDriveSerial(); }
        }

        /// <summary>
        /// Отчёт о системе: INI из CollectSystemInfo, зашифрованный ключом рантайма.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal byte[] BuildSystemReport()
        {
            return (byte[])ProcessCustomObject(CollectSystemInfo());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ProcessCustomObject(object source)
        {
            StringWriter writer = new StringWriter();
            ((ConfigSource)source).Save(writer);
            return new HardwareProbe().EncryptBytes(new MemoryStream((byte[])EncodeText(Encoding.UTF8, writer.ToString())), true);
        }

        /// <summary>
        /// Байты, зашифрованные ключом рантайма, десятичными тройками цифр.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ToFormattedString(object data)
        {
            byte[] encrypted = new HardwareProbe().EncryptBytes(new MemoryStream((byte[])data), true);
            StringBuilder text = new StringBuilder();
            for (int index = 0; index < encrypted.Length; index++)
            {
                text.Append(encrypted[index].ToString("000"));
            }
            return text.ToString();
        }

        // Шифрование рантайма: AES с ключом и IV из ключа (SHA-256 и MD5), при compressed - с Deflate.
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal byte[] EncryptBytes(Stream input, bool compressed)
        {
            return Transform(input, (byte[])EncodeText(GetUnicodeEncoding(), BoxInteger(14490)), compressed, true);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal byte[] DecryptBytes(Stream input, bool compressed)
        {
            return Transform(input, (byte[])EncodeText(GetUnicodeEncoding(), BoxInteger(14490)), compressed, false);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal byte[] EncryptStreamWithKey(Stream input, byte[] key, bool compressed)
        {
            return Transform(input, key, compressed, true);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal byte[] Decrypt(Stream input, byte[] key, bool compressed)
        {
            return Transform(input, key, compressed, false);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static byte[] Transform(Stream input, byte[] key, bool compressed, bool encrypt)
        {
            MemoryStream data = new MemoryStream();
            input.Position = 0L;
            input.CopyTo(data);
            using (Aes aes = Aes.Create())
            {
                aes.Key = (byte[])ComputeHashBytes(CreateSha256(), key);
                aes.IV = Resources2.StringTable.ComputeHash(key);
                if (encrypt)
                {
                    byte[] plain = compressed ? Deflate(data.ToArray(), CompressionMode.Compress) : data.ToArray();
                    return aes.CreateEncryptor().TransformFinalBlock(plain, 0, plain.Length);
                }
                byte[] decrypted = aes.CreateDecryptor().TransformFinalBlock(data.ToArray(), 0, (int)data.Length);
                return compressed ? Deflate(decrypted, CompressionMode.Decompress) : decrypted;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static byte[] Deflate(byte[] data, CompressionMode mode)
        {
            MemoryStream result = new MemoryStream();
            if (mode == CompressionMode.Compress)
            {
                using (DeflateStream deflate = new DeflateStream(result, mode, true))
                {
                    deflate.Write(data, 0, data.Length);
                }
            }
            else
            {
                using (DeflateStream deflate = new DeflateStream(new MemoryStream(data), mode))
                {
                    deflate.CopyTo(result);
                }
            }
            return result.ToArray();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object BoxInteger(int id) { return Resources2.StringTable.GetString(id); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetCollectionEnumerator(object collection) { return ((ManagementObjectCollection)collection).GetEnumerator(); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool MoveNextManagementObject(object enumerator) { return ((ManagementObjectCollection.ManagementObjectEnumerator)enumerator).MoveNext(); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetCurrentObject(object enumerator) { return ((ManagementObjectCollection.ManagementObjectEnumerator)enumerator).Current; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetManagementProperty(object managementObject, object propertyName) { return ((ManagementBaseObject)managementObject)[(string)propertyName]; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetManagementInstances(object managementClass) { return ((ManagementClass)managementClass).GetInstances(); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetSearchResults(object searcher) { return ((ManagementObjectSearcher)searcher).Get(); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetSearcherResults(object searcher) { return ((ManagementObjectSearcher)searcher).Get(); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetObjectProperties(object managementObject) { return ((ManagementBaseObject)managementObject).Properties; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetPropertyData(object properties, object propertyName) { return ((PropertyDataCollection)properties)[(string)propertyName]; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetPropertyValue(object propertyData) { return ((PropertyData)propertyData).Value; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool AreStringsDifferent(object left, object right) { return (string)left != (string)right; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool AreStringsEqual(object left, object right) { return (string)left == (string)right; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object TrimString(object text) { return ((string)text).Trim(); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ReplaceText(object text, object oldValue, object newValue) { return ((string)text).Replace((string)oldValue, (string)newValue); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ToUpperCase(object text) { return ((string)text).ToUpper(); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int IndexOfSubstring(object text, object value) { return ((string)text).IndexOf((string)value); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object SplitByChars(object text, object separators) { return ((string)text).Split((char[])separators); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetStringLength(object text) { return ((string)text).Length; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static char GetCharAt(object text, int index) { return ((string)text)[index]; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ConcatTwoStrings(object first, object second) { return (string)first + (string)second; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ConcatThreeStrings(object first, object second, object third) { return (string)first + (string)second + (string)third; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static char IntToChar(int value) { return Convert.ToChar(value); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static byte IntToByte(int value) { return Convert.ToByte(value); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static byte CharToByte(char value) { return Convert.ToByte(value); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static byte ParseByte(object text) { return Convert.ToByte((string)text); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int AddToList(object list, object item) { return ((ArrayList)list).Add(item); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetListEnumerator(object list) { return ((ArrayList)list).GetEnumerator(); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool MoveNextEnumerator(object enumerator) { return ((IEnumerator)enumerator).MoveNext(); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetEnumeratorCurrent(object enumerator) { return ((IEnumerator)enumerator).Current; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void DisposeObject(object disposable) { ((IDisposable)disposable).Dispose(); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetUnicodeEncoding() { return Encoding.Unicode; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object EncodeText(object encoding, object text) { return ((Encoding)encoding).GetBytes((string)text); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object CreateSha256() { return SHA256.Create(); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ComputeHashBytes(object algorithm, object data) { return ((HashAlgorithm)algorithm).ComputeHash((byte[])data); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ProcessBytes(object data) { return Resources2.StringTable.ComputeHash((byte[])data); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ReverseArray(object array) { Array.Reverse((Array)array); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetMachineKeyStore(bool value) { RSACryptoServiceProvider.UseMachineKeyStore = value; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void WriteStream(object stream, object buffer, int offset, int count) { ((Stream)stream).Write((byte[])buffer, offset, count); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ConvertBytesToText(object data) { return Convert.ToBase64String((byte[])data); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object EncodeToBase64(object data) { return Convert.ToBase64String((byte[])data); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object DecodeFromBase64(object text) { return Convert.FromBase64String((string)text); }

        internal partial class BclProxies
        {
            internal static bool isInitialized;
            internal static bool Initialized;
            internal static bool FallbackEnabled;
            internal static bool IsTrialMode;
            internal static bool Aborted;
            internal static string CachedIdentifier;
            /// <summary>Хеши процессора и сетевого адаптера этой машины.</summary>
            internal static string expectedPrefix;
            internal static string expectedChecksum;
            /// <summary>Хеши MAC-адресов этой машины.</summary>
            internal static ArrayList knownIds;
            /// <summary>Хеши дисков и носителей этой машины.</summary>
            internal static ArrayList blockedIds;

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object ColorToHex(Color color)
            {
                return ColorTranslator.ToHtml(Color.FromArgb(color.R, color.G, color.B));
            }
        }
    }
}
