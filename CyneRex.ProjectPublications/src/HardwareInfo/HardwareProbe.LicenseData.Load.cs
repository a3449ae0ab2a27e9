/*
 * Loads license and settings data into a LicenseData from byte arrays or files. Each load path
 * copies the input bytes into a MemoryStream, decrypts them through a fresh HardwareProbe, copies
 * the plaintext into a second stream rewound to position zero, and wraps that stream in a
 * ConfigSource. LoadLicense is the central path: in signed mode it checks an RSA signature against
 * the verifier's KeyProvider, then feeds the signed body back through its own unsigned branch, and
 * on a failed check it discards the current key. LoadFromFile and LoadSafely wrap LoadLicense and
 * reset KeyProvider if any exception escapes. The static helpers at the end each forward one call
 * to a framework or HardwareProbe member, taking object arguments and casting them back.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Security.Cryptography;

namespace HardwareInfo
{
    internal sealed partial class HardwareProbe
    {
        internal sealed partial class LicenseData
        {
            /// <summary>
            /// Runs the same decrypt-and-wrap pipeline as the unsigned branch of LoadLicense, but
            /// applies the result through LoadSettings instead of ParseLicense, and it does not
            /// touch IsEnabled or KeyProvider.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public void TransformPayload(byte[] payload)
            {
                System.IO.MemoryStream input = new System.IO.MemoryStream();
                WriteBytes(input, payload, 0, payload.Length);
                HardwareProbe probe = new HardwareProbe();
                // The result is cast to byte[], so a decrypt step that returns anything else
                // throws InvalidCastException here, before any settings change.
                byte[] decrypted = (byte[])RunStreamDecrypt(probe, input, true);
                System.IO.MemoryStream output = new System.IO.MemoryStream(decrypted.Length);
                SetStreamPosition(output, 0L);
                WriteBytes(output, decrypted, 0, decrypted.Length);
                // Writing left the position at the end of the data, so this rewind lets
                // ConfigSource read from the first byte; without it the source would see an empty
                // stream.
                SetStreamPosition(output, 0L);
                HardwareProbe.ConfigSource source = new HardwareProbe.ConfigSource((System.IO.Stream)output);
                CloseStream(output);
                LoadSettings(source);
            }

            /// <summary>
            /// When signed is true, verifier must be non-null because its KeyProvider supplies the
            /// RSA key for the check. Failures from decryption, base64 decoding or parsing are not
            /// caught here and propagate to the caller.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public void LoadLicense(byte[] data, bool signed, HardwareProbe.LicenseData verifier)
            {
                if (signed)
                {
                    System.IO.MemoryStream input = new System.IO.MemoryStream();
                    input.Write(data, 0, data.Length);
                    HardwareProbe probe = new HardwareProbe();
                    // This branch calls DecryptBytes on the probe directly, while the unsigned
                    // branch and the other loaders go through RunStreamDecrypt.
                    byte[] decrypted = probe.DecryptBytes(input, true);
                    System.IO.MemoryStream output = new System.IO.MemoryStream(decrypted.Length);
                    SetStreamPosition(output, 0L);
                    WriteBytes(output, decrypted, 0, decrypted.Length);
                    SetStreamPosition(output, 0L);
                    HardwareProbe.ConfigSource source = new HardwareProbe.ConfigSource((System.IO.Stream)output);
                    CloseStream(output);
                    // The decrypted data is read as a sink, and one section is fetched by a name
                    // taken from the string table. The body and signature below are both values of
                    // that section.
                    HardwareProbe.ReportSection section = (HardwareProbe.ReportSection)CreateItem(source.ReadData(), ResolveConstant(12142));
                    byte[] body = (byte[])GetTextBytes(DecodeValue(section, ResolveConstant(12190)));
                    // Convert.FromBase64String throws FormatException on malformed text, which
                    // leaves this method without resetting KeyProvider unless the caller is
                    // LoadFromFile or LoadSafely.
                    byte[] signature = System.Convert.FromBase64String(section.GetValue((string)ResolveConstant(12220)));
                    // The signature is checked with the verifier's key, not this instance's, so
                    // one LicenseData can validate data loaded into another.
                    if (VerifySignature(GetRsaProviderOf(verifier.KeyProvider), body, signature))
                    {
                        // The verified body goes through the unsigned branch, so it is decrypted
                        // again and handed to ParseLicense. That inner call sets IsEnabled to
                        // false, and the outer call then overwrites it with true.
                        LoadLicense(body, false, verifier);
                    }
                    else
                    {
                        // On a failed check, the RSA provider of the current key is cleared first,
                        // so its key material is released before the reference is dropped, and
                        // then KeyProvider is replaced with an empty ByteSource.
                        if (KeyProvider != null && GetRsaProviderOf(KeyProvider) != null)
                        {
                            ClearAlgorithm(KeyProvider.GetRsaProvider());
                        }
                        KeyProvider = new HardwareProbe.ByteSource();
                    }
                }
                else
                {
                    // Unsigned data is decrypted and parsed straight away, with no signature
                    // check.
                    System.IO.MemoryStream input = new System.IO.MemoryStream();
                    input.Write(data, 0, data.Length);
                    HardwareProbe probe = new HardwareProbe();
                    byte[] decrypted = (byte[])RunStreamDecrypt(probe, input, true);
                    System.IO.MemoryStream output = new System.IO.MemoryStream(decrypted.Length);
                    SetStreamPosition(output, 0L);
                    WriteBytes(output, decrypted, 0, decrypted.Length);
                    output.Position = 0L;
                    HardwareProbe.ConfigSource source = new HardwareProbe.ConfigSource((System.IO.Stream)output);
                    CloseStream(output);
                    ParseLicense(source);
                }
                // This runs after both branches, so a signed call leaves IsEnabled true even when
                // verification failed and only KeyProvider was reset. An unsigned call always
                // leaves it false.
                IsEnabled = signed;
            }

            /// <summary>
            /// Same decrypt pipeline, but the stream is left open and handed back inside the
            /// ConfigSource, so the caller owns it. Nothing in this instance is changed.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public HardwareProbe.ConfigSource LoadReaderFromBytes(byte[] data)
            {
                System.IO.MemoryStream input = new System.IO.MemoryStream();
                WriteBytes(input, data, 0, data.Length);
                HardwareProbe probe = new HardwareProbe();
                byte[] decrypted = (byte[])RunStreamDecrypt(probe, input, true);
                System.IO.MemoryStream output = new System.IO.MemoryStream(decrypted.Length);
                SetStreamPosition(output, 0L);
                WriteBytes(output, decrypted, 0, decrypted.Length);
                SetStreamPosition(output, 0L);
                return new HardwareProbe.ConfigSource((System.IO.Stream)output);
            }

            /// <summary>
            /// Any exception, whether from a missing file, a failed read, decryption, parsing or
            /// the signature step, is swallowed. The only visible effect is a fresh, empty
            /// KeyProvider.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public void LoadFromFile(string path, bool signed, HardwareProbe.LicenseData verifier)
            {
                try
                {
                    System.IO.FileStream file = new System.IO.FileStream(path, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                    SetStreamPosition(file, 0L);
                    // The buffer is sized to the whole file, and a single Read call fills it
                    // before LoadLicense gets the full contents.
                    byte[] data = new byte[GetStreamLength(file)];
                    file.Read(data, 0, data.Length);
                    CloseStream(file);
                    LoadLicense(data, signed, verifier);
                }
                catch
                {
                    // Same cleanup as a failed signature check: clear the RSA provider, if one
                    // exists, before replacing KeyProvider.
                    if (KeyProvider != null && GetRsaProviderOf(KeyProvider) != null)
                    {
                        ((System.Security.Cryptography.AsymmetricAlgorithm)GetRsaProviderOf(KeyProvider)).Clear();
                    }
                    KeyProvider = new HardwareProbe.ByteSource();
                }
            }

            /// <summary>
            /// Byte-array counterpart of LoadFromFile: it calls LoadLicense and, on any exception,
            /// resets KeyProvider instead of letting the error reach the caller.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public void LoadSafely(byte[] data, bool signed, HardwareProbe.LicenseData verifier)
            {
                try
                {
                    LoadLicense(data, signed, verifier);
                }
                catch
                {
                    if (KeyProvider != null && GetRsaProviderOf(KeyProvider) != null)
                    {
                        ClearAlgorithm(GetRsaProviderOf(KeyProvider));
                    }
                    KeyProvider = new HardwareProbe.ByteSource();
                }
            }

            /// <summary>
            /// Unlike LoadFromFile, there is no catch here, so file and decrypt errors reach the
            /// caller. The whole file is read and passed to LoadReaderFromBytes.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public HardwareProbe.ConfigSource LoadReaderFromPath(string path)
            {
                System.IO.FileStream file = new System.IO.FileStream(path, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                file.Position = 0L;
                byte[] data = new byte[GetStreamLength(file)];
                file.Read(data, 0, data.Length);
                CloseStream(file);
                return LoadReaderFromBytes(data);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public void ParseFields(string path)
            {
                // Settings are read from the plain file at path, with no decryption. Each
                // non-empty field below is then passed to ResolvePath together with that path.
                LoadSettings(new HardwareProbe.ConfigSource(path));
                // Empty fields are skipped and stay empty. A null field throws
                // NullReferenceException under either form of length check.
                if (Delimiter.Length > 0)
                {
                    Delimiter = ResolvePath(path, Delimiter);
                }
                if (GetTextLength(Company) > 0)
                {
                    Company = ResolvePath(path, Company);
                }
                if (Body.Length > 0)
                {
                    Body = ResolvePath(path, Body);
                }
                if (GetTextLength(Description) > 0)
                {
                    Description = ResolvePath(path, Description);
                }
                if (GetTextLength(Company2) > 0)
                {
                    Company2 = ResolvePath(path, Company2);
                }
                if (CaptionText.Length > 0)
                {
                    CaptionText = ResolvePath(path, CaptionText);
                }
            }

            /// <summary>
            /// Runs InitializeStatics once, before the first use of any LicenseData member.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            static LicenseData()
            {
                InitializeStatics();
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static void InitializeRuntime()
            {
                Startup.StartupLoader.NoOperation();
            }

            /// <summary>
            /// Looks up a string by numeric id in Resources2.StringTable. The ids used above supply
            /// the section and key names for the signed load.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static object ResolveConstant(int id)
            {
                return Resources2.StringTable.GetString(id);
            }

            /// <summary>
            /// Returns local time, not UTC, so any comparison against it depends on the machine's
            /// time zone.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static System.DateTime GetCurrentTime()
            {
                return System.DateTime.Now;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static System.Drawing.Color GetWhiteColor()
            {
                return System.Drawing.Color.White;
            }

            /// <summary>
            /// The three-argument FromArgb sets alpha to 255. Each component must be between 0 and
            /// 255, or an ArgumentException is thrown.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static System.Drawing.Color MakeColor(int red, int green, int blue)
            {
                return System.Drawing.Color.FromArgb(red, green, blue);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static bool IsTrue()
            {
                return true;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static bool IsFalse()
            {
                return false;
            }

            /// <summary>
            /// Clear releases the resources held by the algorithm. An argument that is not an
            /// AsymmetricAlgorithm throws InvalidCastException.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static void ClearAlgorithm(object algorithm)
            {
                ((System.Security.Cryptography.AsymmetricAlgorithm)algorithm).Clear();
            }

            /// <summary>
            /// Forwards three strings, in order, to the section's SetValue.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static void ApplyKeyParameters(object section, object first, object second, object third)
            {
                ((HardwareProbe.ReportSection)section).SetValue((string)first, (string)second, (string)third);
            }

            /// <summary>
            /// Like the helpers that follow, this casts its object argument to the concrete type
            /// and forwards one call, so a wrong runtime type throws InvalidCastException.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static object ExportKey(object source)
            {
                return ((HardwareProbe.ByteSource)source).ExportKey();
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static object GetKeyData(object source)
            {
                return ((HardwareProbe.ByteSource)source).GetKeyString();
            }

            /// <summary>
            /// The three helpers below go together: a caller gets the enumerator here, and only
            /// after MoveNextEntry returns true are GetEntryKey and GetEntryValue valid. Hashtable
            /// enumeration order is not defined.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static object GetHashtableEnumerator(object table)
            {
                return ((System.Collections.Hashtable)table).GetEnumerator();
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static object GetEntryKey(object enumerator)
            {
                return ((System.Collections.IDictionaryEnumerator)enumerator).Key;
            }

            /// <summary>
            /// string.Replace throws ArgumentException when oldValue is empty and
            /// ArgumentNullException when it is null. Every occurrence is replaced, so "aXaX" with
            /// "X" replaced by "" becomes "aa".
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static object ReplaceText(object text, object oldValue, object newValue)
            {
                return ((string)text).Replace((string)oldValue, (string)newValue);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static object GetEntryValue(object enumerator)
            {
                return ((System.Collections.IDictionaryEnumerator)enumerator).Value;
            }

            /// <summary>
            /// Null elements of the array count as empty strings.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static object ConcatStringArray(object parts)
            {
                return string.Concat((string[])parts);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static bool MoveNextEntry(object enumerator)
            {
                return ((System.Collections.IEnumerator)enumerator).MoveNext();
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static object ReadData(object source)
            {
                // Same call that LoadLicense makes directly on the source to get the sink it
                // searches for the signed section.
                return ((HardwareProbe.ConfigSource)source).ReadData();
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static void AttachProvider(object sink, object section)
            {
                ((HardwareProbe.IReportSink)sink).AddSection((HardwareProbe.ReportSection)section);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static object ConcatThree(object first, object second, object third)
            {
                return string.Concat((string)first, (string)second, (string)third);
            }

            /// <summary>
            /// Conversion is done by BclProxies.ColorToHex. This helper adds nothing of its own.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static object FormatColor(System.Drawing.Color color)
            {
                return HardwareProbe.BclProxies.ColorToHex(color);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static object ConcatTwo(object first, object second)
            {
                return string.Concat((string)first, (string)second);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static void WriteTo(object source, object writer)
            {
                ((HardwareProbe.ConfigSource)source).Save((System.IO.TextWriter)writer);
            }

            /// <summary>
            /// ToArray copies the whole stream content whatever the current Position, so no rewind
            /// is needed before calling it.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static object GetBytes2(object stream)
            {
                return ((System.IO.MemoryStream)stream).ToArray();
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static void CloseWriter(object writer)
            {
                ((System.IO.TextWriter)writer).Close();
            }

            /// <summary>
            /// Encryption counterpart to the decrypt calls above. The flag goes unchanged to
            /// EncryptBytes.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static object RunStreamTransform(object probe, object stream, bool flag)
            {
                return ((HardwareProbe)probe).EncryptBytes((System.IO.MemoryStream)stream, flag);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static void WriteBytes(object stream, object buffer, int offset, int count)
            {
                ((System.IO.Stream)stream).Write((byte[])buffer, offset, count);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static void CloseStream(object stream)
            {
                ((System.IO.Stream)stream).Close();
            }

            /// <summary>
            /// Inverse of the Convert.FromBase64String step used for the signature in LoadLicense.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static object ToBase64Text(object data)
            {
                return System.Convert.ToBase64String((byte[])data);
            }

            /// <summary>
            /// Path.GetDirectoryName returns null for a root path such as "C:\", so callers that
            /// concatenate the result must allow for null.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static object GetParentDirectory(object path)
            {
                return System.IO.Path.GetDirectoryName((string)path);
            }

            /// <summary>
            /// ToUpper uses the current culture, so the result can differ between locales for some
            /// letters.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static object ToUpperText(object text)
            {
                return ((string)text).ToUpper();
            }

            /// <summary>
            /// Returns -1 when value is not found. The string overload of IndexOf compares with the
            /// current culture, not ordinally.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static int IndexOfText(object text, object value)
            {
                return ((string)text).IndexOf((string)value);
            }

            /// <summary>
            /// This is the only instance helper here. ParseFields uses it for three of its six
            /// emptiness checks.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal int GetTextLength(object text)
            {
                return ((string)text).Length;
            }

            /// <summary>
            /// A start equal to the length returns an empty string. A larger start throws
            /// ArgumentOutOfRangeException.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static object SubstringFrom(object text, int start)
            {
                return ((string)text).Substring(start);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static object TrimChars(object text, object chars)
            {
                return ((string)text).Trim((char[])chars);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static char GetCharAt(object text, int index)
            {
                return ((string)text)[index];
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static bool IsRootedPath(object path)
            {
                return System.IO.Path.IsPathRooted((string)path);
            }

            /// <summary>
            /// string.Concat on objects calls ToString on each argument and treats null as empty,
            /// so numbers or colors can be passed without converting them first.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static object ConcatObjects(object first, object second, object third)
            {
                return string.Concat(first, second, third);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static void SetPath(object source, object path)
            {
                ((HardwareProbe.ConfigSource)source).SetPath((string)path);
            }

            /// <summary>
            /// Looks up a section by name through the sink's GetSection, which LoadLicense relies
            /// on to find the signed section.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static object CreateItem(object sink, object name)
            {
                return ((HardwareProbe.IReportSink)sink).GetSection((string)name);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static object DecodeValue(object section, object name)
            {
                return ((HardwareProbe.ReportSection)section).GetValue((string)name);
            }

            /// <summary>
            /// Accepts "True" or "False" in any letter case, with surrounding white space. Anything
            /// else throws FormatException.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static bool ParseBool(object text)
            {
                return bool.Parse((string)text);
            }

            /// <summary>
            /// Convert.ToInt32 returns 0 for a null string. Non-numeric text throws
            /// FormatException, and values outside the int range throw OverflowException.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static int ParseInt(object text)
            {
                return System.Convert.ToInt32((string)text);
            }
        }
    }
}
