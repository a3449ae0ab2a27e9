namespace HardwareInfo
{
    using System.IO;
    using System.Runtime.CompilerServices;
    using System.Security.Cryptography;
    using System.Text;

    internal sealed partial class HardwareProbe
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static byte[] HashUnicode(string text)
        {
            byte[] data = (byte[])EncodeText(Encoding.Unicode, text);
            HashAlgorithm hashAlgorithm;
            try
            {
                hashAlgorithm = new SHA256CryptoServiceProvider();
            }
            catch
            {
                hashAlgorithm = (HashAlgorithm)CreateSha256();
            }

            return (byte[])ComputeHashBytes(hashAlgorithm, data);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static byte[] HashEncoded(string text)
        {
            byte[] data = ((Encoding)GetUnicodeEncoding()).GetBytes(text);
            ReverseArray(data);
            HashAlgorithm hashAlgorithm;
            try
            {
                hashAlgorithm = new SHA256CryptoServiceProvider();
            }
            catch
            {
                hashAlgorithm = (HashAlgorithm)CreateSha256();
            }

            return (byte[])ComputeHashBytes(hashAlgorithm, data);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string HashToBase64(string text)
        {
            byte[] data = (byte[])EncodeText(GetUnicodeEncoding(), text);
            HashAlgorithm hashAlgorithm;
            try
            {
                hashAlgorithm = new SHA256CryptoServiceProvider();
            }
            catch
            {
                hashAlgorithm = SHA256.Create();
            }

            byte[] hash = (byte[])ComputeHashBytes(hashAlgorithm, data);
            return System.Convert.ToBase64String(hash);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SaveToFile(string path)
        {
            ConfigSource source = (ConfigSource)GetLinkedObject();
            byte[] data = (byte[])ProcessCustomObject(source);
            FileStream fileStream = new FileStream(path, FileMode.Create, FileAccess.ReadWrite);
            try
            {
                WriteStream(fileStream, data, 0, data.Length);
            }
            finally
            {
                fileStream.Close();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string ComposeFlagged(bool includeFirst, bool includeSecond, bool includeThird, bool includeFourth)
        {
            string result = "";
            if (includeFirst)
            {
                result = (string)GetDependentObject();
            }

            if (includeSecond)
            {
                if (result.Length > 0)
                {
                    result += Hashing.Sha1Hasher.GetString(990);
                }
                result = (string)ConcatTwoStrings(result, GetDefaultHandler());
            }

            if (includeThird)
            {
                if (GetStringLength(result) > 0)
                {
                    result = (string)ConcatTwoStrings(result, BoxInteger(990));
                }
                result = (string)ConcatTwoStrings(result, GetNestedValue());
            }

            if (includeFourth)
            {
                if (GetStringLength(result) > 0)
                {
                    result = (string)ConcatTwoStrings(result, Hashing.Sha1Hasher.GetString(990));
                }
                result = (string)ConcatTwoStrings(result, GetProvidedValue());
            }

            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string ComposeOptional(bool includeFirst, bool includeSecond, bool includeThird, bool includeFourth)
        {
            string result = "";
            if (includeFirst)
            {
                result = (string)GetStoredValue();
            }

            if (includeSecond)
            {
                if (GetStringLength(result) > 0)
                {
                    result = (string)ConcatTwoStrings(result, BoxInteger(990));
                }
                result += (string)GetDefaultHandler();
            }

            if (includeThird)
            {
                if (GetStringLength(result) > 0)
                {
                    result += (string)BoxInteger(990);
                }
                result = (string)ConcatTwoStrings(result, GetNestedValue());
            }

            if (includeFourth)
            {
                if (GetStringLength(result) > 0)
                {
                    result = (string)ConcatTwoStrings(result, BoxInteger(990));
                }
                result = (string)ConcatTwoStrings(result, GetProvidedValue());
            }

            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string ComposeVariant(bool includeFirst, bool includeSecond, bool includeThird, bool includeFourth)
        {
            string result = "";
            if (includeFirst)
            {
                result = (string)GetDependentObject();
            }

            if (includeSecond)
            {
                if (GetStringLength(result) > 0)
                {
                    result = (string)ConcatTwoStrings(result, BoxInteger(990));
                }
                result = (string)ConcatTwoStrings(result, ReadBoardSerial());
            }

            if (includeThird)
            {
                if (result.Length > 0)
                {
                    result = (string)ConcatTwoStrings(result, BoxInteger(990));
                }
                result = (string)ConcatTwoStrings(result, GetCachedValue());
            }

            if (includeFourth)
            {
                if (GetStringLength(result) > 0)
                {
                    result += (string)BoxInteger(990);
                }
                result = (string)ConcatTwoStrings(result, GetProductUuid());
            }

            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string ComposeSuffixed(bool includeFirst, bool includeSecond, bool includeThird, bool includeFourth)
        {
            string result = "";
            if (includeFirst)
            {
                result = GetHardwareId();
            }

            if (includeSecond)
            {
                if (GetStringLength(result) > 0)
                {
                    result = (string)ConcatTwoStrings(result, BoxInteger(990));
                }
                result = (string)ConcatTwoStrings(result, GetPendingValue());
            }

            if (includeThird)
            {
                if (result.Length > 0)
                {
                    result = (string)ConcatTwoStrings(result, Hashing.Sha1Hasher.GetString(990));
                }
                result += BuildCompositeId();
            }

            if (includeFourth)
            {
                if (result.Length > 0)
                {
                    result += (string)BoxInteger(990);
                }
                result = (string)ConcatTwoStrings(result, GetResolvedValue());
            }

            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string ComposeDigestText(bool includeFirst, bool includeSecond, bool includeThird, bool includeFourth)
        {
            string result = "";
            SetMachineKeyStore(true);

            if (includeFirst)
            {
                byte[] hardwareBytes = (byte[])ProcessBytes(((Encoding)GetUnicodeEncoding()).GetBytes(GetHardwareId()));
                result = (string)ConcatTwoStrings(result, hardwareBytes[3].ToString((string)BoxInteger(996)));
                result = (string)ConcatThreeStrings(result, hardwareBytes[11].ToString((string)BoxInteger(996)), BoxInteger(990));
            }
            else
            {
                result = (string)BoxInteger(1004);
            }

            if (includeSecond)
            {
                byte[] pendingBytes = (byte[])ProcessBytes(Encoding.Unicode.GetBytes((string)GetPendingValue()));
                result = (string)ConcatTwoStrings(result, pendingBytes[3].ToString((string)BoxInteger(996)));
                result = (string)ConcatThreeStrings(result, pendingBytes[11].ToString((string)BoxInteger(996)), BoxInteger(990));
            }
            else
            {
                byte[] fillerBytes = (byte[])ProcessBytes(EncodeText(GetUnicodeEncoding(), result));
                result += fillerBytes[15].ToString((string)BoxInteger(996));
                result = (string)ConcatThreeStrings(result, fillerBytes[7].ToString((string)BoxInteger(996)), BoxInteger(990));
            }

            if (includeThird)
            {
                byte[] cachedBytes = Hashing.Sha1Hasher.Compute((byte[])EncodeText(Encoding.Unicode, GetCachedValue()));
                result += cachedBytes[3].ToString(Hashing.Sha1Hasher.GetString(996));
                result = (string)ConcatThreeStrings(result, cachedBytes[11].ToString(Hashing.Sha1Hasher.GetString(996)), BoxInteger(990));
            }
            else
            {
                byte[] fillerBytes = (byte[])ProcessBytes(EncodeText(GetUnicodeEncoding(), result));
                result = (string)ConcatTwoStrings(result, fillerBytes[2].ToString((string)BoxInteger(996)));
                result = (string)ConcatThreeStrings(result, fillerBytes[14].ToString((string)BoxInteger(996)), BoxInteger(990));
            }

            if (includeFourth)
            {
                byte[] sourceBytes = (byte[])ProcessBytes(EncodeText(GetUnicodeEncoding(), GetDataSource()));
                result = (string)ConcatTwoStrings(result, sourceBytes[3].ToString((string)BoxInteger(996)));
                result = (string)ConcatThreeStrings(result, sourceBytes[11].ToString((string)BoxInteger(996)), Hashing.Sha1Hasher.GetString(990));
            }
            else
            {
                byte[] fillerBytes = (byte[])ProcessBytes(EncodeText(GetUnicodeEncoding(), result));
                result = (string)ConcatTwoStrings(result, fillerBytes[1].ToString((string)BoxInteger(996)));
                result = (string)ConcatThreeStrings(result, fillerBytes[9].ToString(Hashing.Sha1Hasher.GetString(996)), BoxInteger(990));
            }

            byte[] checkBytes = (byte[])ProcessBytes(EncodeText(GetUnicodeEncoding(), result));
            result = (string)ConcatTwoStrings(result, checkBytes[1].ToString((string)BoxInteger(996)));
            result = (string)ConcatTwoStrings(result, checkBytes[9].ToString(Hashing.Sha1Hasher.GetString(996)));
            return result;
        }
    }
}
