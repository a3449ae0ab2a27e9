/*
 * Fingerprints the machine and builds an identifier string from the results. CollectHardwareIds
 * hashes several values: one from ResolveEncoding, one from BuildCompositeId, first-MAC and
 * per-adapter values, a serial number and WMI query results. It reduces each hash to a short
 * uppercase tag built from bytes 3 and 11. It stores one tag in expectedPrefix and another in
 * expectedChecksum, and appends the rest to the shared knownIds and blockedIds lists without
 * duplicates. ComputeUuid derives a grouped identifier from ComposeFlagged, HashUnicode and Crc32
 * output and caches it in CachedIdentifier. The static constructor must reset all this shared
 * state before either method runs.
 */
using System;
using System.Collections;
using System.Management;
using System.Runtime.CompilerServices;
using System.Text;

namespace HardwareInfo
{
    internal sealed partial class HardwareProbe
    {
        internal partial class BclProxies
        {
            /// <summary>
            /// Runs at most once per process because of the isInitialized guard. Every tag it makes
            /// follows the same recipe: encode the value with GetUnicodeEncoding, hash it, format
            /// byte 3 and byte 11 with string-table entry 996, join the two and uppercase them. The
            /// digest must therefore hold at least 12 bytes.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public static void CollectHardwareIds()
            {
                if (BclProxies.isInitialized)
                {
                    return;
                }
                // The flag is set before any work. If a later step throws part-way, the next call
                // still returns at once and does not retry.
                BclProxies.isInitialized = true;

                // expectedPrefix and expectedChecksum are plain overwrites. Unlike the list
                // entries, they are not guarded by any try, so an exception here leaves the method
                // with the flag already set.
                byte[] data1 = (byte[])BclProxies.ComputeDigest(BclProxies.EncodeToBytes(BclProxies.GetUnicodeEncoding(), BclProxies.ResolveEncoding()));
                expectedPrefix = data1[3].ToString(Resources2.StringTable.GetString(996));
                expectedPrefix = (string)BclProxies.ConcatStrings(expectedPrefix, data1[11].ToString(Resources2.StringTable.GetString(996)));
                expectedPrefix = (string)BclProxies.ToUpperString(expectedPrefix);

                // This is the same two-byte tag recipe, applied to the value from
                // BuildCompositeId.
                byte[] data2 = (byte[])BclProxies.ComputeDigest(BclProxies.EncodeToBytes(BclProxies.GetUnicodeEncoding(), HardwareProbe.BuildCompositeId()));
                expectedChecksum = data2[3].ToString((string)BclProxies.LookupString(996));
                expectedChecksum = (string)BclProxies.ConcatStrings(expectedChecksum, data2[11].ToString((string)BclProxies.LookupString(996)));
                expectedChecksum = expectedChecksum.ToUpper();

                // The empty catch means a failure while reading the first MAC value only skips
                // this one tag. The later blocks still run.
                try
                {
                    string firstMac = HardwareProbe.DefaultResolver.ReadFirstMacAddress();
                    // The value is accepted only if it is non-null, exactly 12 characters long and
                    // different from string-table entry 1710. Unlike the WMI values below, it is
                    // not uppercased or stripped first.
                    if (firstMac != null && firstMac.Length == 12 && BclProxies.NotEqualStrings(firstMac, BclProxies.LookupString(1710)))
                    {
                        byte[] data3 = (byte[])BclProxies.ComputeDigest(BclProxies.EncodeToBytes(BclProxies.GetUnicodeEncoding(), firstMac));
                        string machStr = data3[3].ToString(Resources2.StringTable.GetString(996));
                        machStr = (string)BclProxies.ConcatStrings(machStr, data3[11].ToString(Resources2.StringTable.GetString(996)));
                        machStr = (string)BclProxies.ToUpperString(machStr);
                        // knownIds is an ArrayList, so the check is a linear Contains. It keeps
                        // each tag in the list only once.
                        if (!BclProxies.ListContains(BclProxies.knownIds, machStr))
                        {
                            BclProxies.knownIds.Add(machStr);
                        }
                    }
                }
                catch
                {
                }

                // This block enumerates every instance of the WMI class named by entry 1584's
                // sibling entry 1492. An exception from GetInstances or MoveNext is swallowed here
                // and ends the whole scan.
                try
                {
                    ManagementClass mc = new ManagementClass((string)BclProxies.LookupString(1492));
                    ManagementObjectCollection moc = mc.GetInstances();
                    // The enumerator is disposed in the finally below, so the underlying WMI
                    // objects are released even when the loop exits early.
                    ManagementObjectCollection.ManagementObjectEnumerator enumerator = (ManagementObjectCollection.ManagementObjectEnumerator)BclProxies.GetManagementEnumerator(moc);
                    try
                    {
                        while (enumerator.MoveNext())
                        {
                            ManagementObject mo = (ManagementObject)BclProxies.GetCurrentObject(enumerator);
                            // The per-object try makes a bad instance skip only itself. The loop
                            // then moves on to the next instance.
                            try
                            {
                                if (mo[(string)BclProxies.LookupString(1584)] == null)
                                {
                                    continue;
                                }
                                // The property is uppercased and every occurrence of entry 1608 is
                                // removed before the length test. A value that contained
                                // separators can therefore still reach 12 characters.
                                string macAddress = (string)BclProxies.ReplaceText(BclProxies.ToUpperString(BclProxies.GetManagementProperty(mo, BclProxies.LookupString(1584)).ToString()), BclProxies.LookupString(1608), "");
                                if (BclProxies.GetStringLength(macAddress) != 12)
                                {
                                    continue;
                                }
                                // This test is a double negative. It skips the value when it
                                // equals entry 1710, which matches the filter applied to the first
                                // MAC value above.
                                if (!(macAddress != (string)BclProxies.LookupString(1710)))
                                {
                                    continue;
                                }
                                byte[] data4 = (byte[])BclProxies.ComputeDigest(BclProxies.EncodeToBytes(BclProxies.GetUnicodeEncoding(), macAddress));
                                string text = data4[3].ToString(Resources2.StringTable.GetString(996));
                                text = (string)BclProxies.ConcatStrings(text, data4[11].ToString((string)BclProxies.LookupString(996)));
                                text = (string)BclProxies.ToUpperString(text);
                                if (!BclProxies.knownIds.Contains(text))
                                {
                                    BclProxies.ListAdd(BclProxies.knownIds, text);
                                }
                            }
                            catch
                            {
                            }
                        }
                    }
                    finally
                    {
                        // The null check only matters if GetManagementEnumerator returned null. In
                        // that case the cast succeeded but MoveNext would already have thrown into
                        // the outer catch.
                        if (enumerator != null)
                        {
                            BclProxies.DisposeObject(enumerator);
                        }
                    }
                }
                catch
                {
                }

                // Everything that feeds blockedIds shares this one try. If GetMacAddress,
                // LoadWmiContext or GetSerialNumber throws, every later blocked tag is skipped.
                try
                {
                    byte[] data5 = (byte[])BclProxies.ComputeDigest(BclProxies.EncodeToBytes(BclProxies.GetUnicodeEncoding(), HardwareProbe.GetMacAddress()));
                    string text3 = data5[3].ToString((string)BclProxies.LookupString(996));
                    text3 = (string)BclProxies.ConcatStrings(text3, data5[11].ToString((string)BclProxies.LookupString(996)));
                    text3 = (string)BclProxies.ToUpperString(text3);
                    // blockedIds and knownIds are separate lists. The same tag can appear in both,
                    // but never twice in one list.
                    if (!BclProxies.blockedIds.Contains(text3))
                    {
                        BclProxies.ListAdd(BclProxies.blockedIds, text3);
                    }

                    // This tag uses the same byte-3/byte-11 recipe. Here the encoding's GetBytes
                    // is called directly, and the result is joined with += instead of
                    // ConcatStrings.
                    byte[] data6 = (byte[])BclProxies.ComputeDigest(((Encoding)BclProxies.GetUnicodeEncoding()).GetBytes((string)BclProxies.LoadWmiContext()));
                    string text5 = data6[3].ToString((string)BclProxies.LookupString(996));
                    text5 += data6[11].ToString((string)BclProxies.LookupString(996));
                    text5 = (string)BclProxies.ToUpperString(text5);
                    if (!BclProxies.blockedIds.Contains(text5))
                    {
                        BclProxies.ListAdd(BclProxies.blockedIds, text5);
                    }

                    // This step hashes with Hashing.Sha1Hasher instead of ComputeDigest. The tag
                    // shape is unchanged, so the hash must still be at least 12 bytes long.
                    byte[] bytes = Hashing.Sha1Hasher.ComputeHash((byte[])BclProxies.EncodeToBytes(BclProxies.GetUnicodeEncoding(), HardwareProbe.GetSerialNumber()));
                    string text7 = bytes[3].ToString(Resources2.StringTable.GetString(996));
                    text7 = (string)BclProxies.ConcatStrings(text7, bytes[11].ToString((string)BclProxies.LookupString(996)));
                    text7 = text7.ToUpper();
                    if (!BclProxies.ListContains(BclProxies.blockedIds, text7))
                    {
                        BclProxies.blockedIds.Add(text7);
                    }

                    // This nested try covers both WMI queries. An exception during the first query
                    // skips the second one too.
                    try
                    {
                        ManagementObjectSearcher searcher = new ManagementObjectSearcher((string)BclProxies.LookupString(1192));
                        ManagementObjectCollection.ManagementObjectEnumerator enumerator2 = (ManagementObjectCollection.ManagementObjectEnumerator)BclProxies.GetManagementEnumerator(BclProxies.QueryWmi(searcher));
                        try
                        {
                            while (enumerator2.MoveNext())
                            {
                                ManagementObject manObj = (ManagementObject)enumerator2.Current;
                                if (BclProxies.GetManagementProperty(manObj, BclProxies.LookupString(1254)) == null)
                                {
                                    continue;
                                }
                                if (BclProxies.GetManagementProperty(manObj, BclProxies.LookupString(1140)) == null)
                                {
                                    continue;
                                }
                                // The 1140 property must be non-null and must differ from both
                                // entry 1170 and entry 1180. Only then is the object considered
                                // further.
                                if (!(manObj[(string)BclProxies.LookupString(1140)].ToString() != Resources2.StringTable.GetString(1170)))
                                {
                                    continue;
                                }
                                if (!BclProxies.NotEqualStrings(manObj[Resources2.StringTable.GetString(1140)].ToString(), BclProxies.LookupString(1180)))
                                {
                                    continue;
                                }
                                // The object is dropped when its 1096 property is present and
                                // equals entry 1274. Objects without that property remain
                                // eligible.
                                bool eligible = true;
                                if (manObj[Resources2.StringTable.GetString(1096)] != null && BclProxies.EqualStrings(BclProxies.GetManagementProperty(manObj, BclProxies.LookupString(1096)).ToString(), Resources2.StringTable.GetString(1274)))
                                {
                                    eligible = false;
                                }
                                if (!eligible)
                                {
                                    continue;
                                }
                                if (BclProxies.GetManagementProperty(manObj, BclProxies.LookupString(1308)) == null)
                                {
                                    continue;
                                }
                                object value = manObj[(string)BclProxies.LookupString(1308)];
                                if (value == null)
                                {
                                    continue;
                                }
                                // A value is rejected when it trims to empty or when its untrimmed
                                // first character has code 31. For example, a value of "   " or
                                // one beginning with char 31 never produces a tag.
                                if (BclProxies.EqualStrings(BclProxies.TrimText(value.ToString()), string.Empty) || BclProxies.GetCharAt(value.ToString(), 0) == BclProxies.IntToChar(31))
                                {
                                    continue;
                                }
                                string ipAddress = (string)BclProxies.TrimText(value.ToString());
                                if (BclProxies.GetStringLength(ipAddress) <= 0)
                                {
                                    continue;
                                }
                                byte[] data7 = (byte[])BclProxies.ComputeDigest(BclProxies.EncodeToBytes(Encoding.Unicode, ipAddress));
                                ipAddress = data7[3].ToString((string)BclProxies.LookupString(996));
                                ipAddress = (string)BclProxies.ConcatStrings(ipAddress, data7[11].ToString(Resources2.StringTable.GetString(996)));
                                ipAddress = (string)BclProxies.ToUpperString(ipAddress);
                                // Duplicates are skipped with continue rather than a guarded Add,
                                // but the outcome is the same: each tag is stored once.
                                if (BclProxies.blockedIds.Contains(ipAddress))
                                {
                                    continue;
                                }
                                BclProxies.blockedIds.Add(ipAddress);
                            }
                        }
                        finally
                        {
                            if (enumerator2 != null)
                            {
                                ((IDisposable)enumerator2).Dispose();
                            }
                        }

                        // The same searcher variable is reused for the second query, and a fresh
                        // enumerator is obtained and disposed in its own finally.
                        searcher = new ManagementObjectSearcher((string)BclProxies.LookupString(1336));
                        ManagementObjectCollection moc2 = (ManagementObjectCollection)BclProxies.QueryWmi(searcher);
                        ManagementObjectCollection.ManagementObjectEnumerator enumerator3 = (ManagementObjectCollection.ManagementObjectEnumerator)BclProxies.GetManagementEnumerator(moc2);
                        try
                        {
                            while (enumerator3.MoveNext())
                            {
                                ManagementObject manObj2 = (ManagementObject)enumerator3.Current;
                                if (BclProxies.GetManagementProperty(manObj2, Resources2.StringTable.GetString(1308)) == null)
                                {
                                    continue;
                                }
                                object obj = BclProxies.GetManagementProperty(manObj2, Resources2.StringTable.GetString(1308));
                                if (obj == null)
                                {
                                    continue;
                                }
                                if (obj.ToString() == string.Empty || BclProxies.GetCharAt(obj.ToString(), 0) == BclProxies.IntToChar(31))
                                {
                                    continue;
                                }
                                // Unlike the first query, this step also removes every occurrence
                                // of entry 320 after trimming. Values that become empty after that
                                // removal are skipped.
                                string text9 = (string)BclProxies.ReplaceText(BclProxies.TrimText(obj.ToString()), Resources2.StringTable.GetString(320), "");
                                if (BclProxies.GetStringLength(text9) <= 0)
                                {
                                    continue;
                                }
                                byte[] data8 = (byte[])BclProxies.ComputeDigest(BclProxies.EncodeToBytes(BclProxies.GetUnicodeEncoding(), text9));
                                text9 = data8[3].ToString((string)BclProxies.LookupString(996));
                                text9 = (string)BclProxies.ConcatStrings(text9, data8[11].ToString((string)BclProxies.LookupString(996)));
                                text9 = text9.ToUpper();
                                if (BclProxies.ListContains(BclProxies.blockedIds, text9))
                                {
                                    continue;
                                }
                                BclProxies.ListAdd(BclProxies.blockedIds, text9);
                            }
                        }
                        finally
                        {
                            if (enumerator3 != null)
                            {
                                ((IDisposable)enumerator3).Dispose();
                            }
                        }
                    }
                    catch
                    {
                    }
                }
                catch
                {
                }
            }

            /// <summary>
            /// Returns the identifier cached in CachedIdentifier when it is non-empty. Otherwise it
            /// builds the identifier once and caches it. A failure is cached as well, so later
            /// calls return the fallback whenever its length is above zero.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public static string ComputeUuid()
            {
                if (GetStringLength(CachedIdentifier) > 0)
                {
                    return CachedIdentifier;
                }
                try
                {
                    // The four flags are passed straight to ComposeFlagged through CreateHashSeed.
                    // The same string is used both for EncodeText and for the Crc32 hash.
                    string text = (string)CreateHashSeed(true, true, true, false);
                    byte[] array = (byte[])EncodeText(text);
                    // ResetState runs on HardwareProbe.Crc32 before ComputeHash. The Crc32 state
                    // is shared, so this reset keeps earlier hashing from affecting this result.
                    ResetState();
                    byte[] array2 = HardwareProbe.Crc32.ComputeHash(text);
                    text = "";
                    // The CRC bytes come first, then the EncodeText bytes. Each byte is formatted
                    // with entry 996, and the combined string is what gets cut below.
                    for (int num2 = 0; num2 < array2.Length; num2++)
                    {
                        text = (string)ConcatStrings(text, array2[num2].ToString((string)LookupString(996)));
                    }
                    for (int num = 0; num < array.Length; num++)
                    {
                        text = (string)ConcatStrings(text, array[num].ToString(Resources2.StringTable.GetString(996)));
                    }
                    // The combined string must be at least 20 characters long. If it is shorter,
                    // Substring throws ArgumentOutOfRangeException and the catch stores the
                    // fallback.
                    text = (string)TakeSubstring(text, 0, 20);
                    // The 20 characters are split into five groups of four, with entry 990 placed
                    // between them. For example, "ABCDEFGHIJKLMNOPQRST" becomes ABCD, EFGH, IJKL,
                    // MNOP and QRST joined by that entry.
                    string[] array3 = new string[9];
                    array3[0] = (string)TakeSubstring(text, 0, 4);
                    array3[1] = (string)LookupString(990);
                    array3[2] = (string)TakeSubstring(text, 4, 4);
                    array3[3] = (string)LookupString(990);
                    array3[4] = text.Substring(8, 4);
                    array3[5] = (string)LookupString(990);
                    array3[6] = (string)TakeSubstring(text, 12, 4);
                    array3[7] = Resources2.StringTable.GetString(990);
                    array3[8] = text.Substring(16, 4);
                    text = string.Concat(array3);
                    CachedIdentifier = text;
                }
                catch
                {
                    // Any exception while building the identifier ends up here. The catch swaps in
                    // entry 1738 and caches it.
                    CachedIdentifier = Resources2.StringTable.GetString(1738);
                }
                return CachedIdentifier;
            }

            /// <summary>
            /// Runs RunStartupSequence and RunSentinel before any field is assigned. Any value
            /// those calls leave in the fields listed below is then overwritten by the defaults set
            /// here.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            static BclProxies()
            {
                RunStartupSequence();
                RunSentinel();
                CachedIdentifier = "";
                Initialized = true;
                FallbackEnabled = true;
                IsTrialMode = true;
                Aborted = false;
                expectedPrefix = "";
                expectedChecksum = "";
                knownIds = new ArrayList();
                blockedIds = new ArrayList();
                // isInitialized starts false, so the first CollectHardwareIds call does the full
                // collection. Both lists start empty.
                isInitialized = false;
            }

            /// <summary>
            /// Every string entry used above is read through this lookup or directly from
            /// Resources2.StringTable. The two routes return the same entry for the same id.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object LookupString(int id)
            {
                return Resources2.StringTable.GetString(id);
            }

            /// <summary>
            /// Passes the four flags to ComposeFlagged in the same order. ComputeUuid calls it with
            /// true, true, true, false.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object CreateHashSeed(bool first, bool second, bool third, bool fourth)
            {
                return HardwareProbe.ComposeFlagged(first, second, third, fourth);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object EncodeText(object text)
            {
                return HardwareProbe.HashUnicode((string)text);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void ResetState()
            {
                HardwareProbe.Crc32.ResetState();
            }

            /// <summary>
            /// Both arguments are cast to string. A null on either side is treated as empty by
            /// string concatenation, and a non-string argument throws InvalidCastException.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object ConcatStrings(object first, object second)
            {
                string str = (string)first;
                object obj = second;
                return str + (string)obj;
            }

            /// <summary>
            /// Substring throws when startIndex plus length runs past the end. ComputeUuid relies
            /// on this when its text is too short.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object TakeSubstring(object text, int startIndex, int length)
            {
                return ((string)text).Substring(startIndex, length);
            }

            /// <summary>
            /// The argument must be a string[], otherwise the cast throws. Null elements are joined
            /// as empty.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object ConcatArray(object parts)
            {
                return string.Concat((string[])parts);
            }

            /// <summary>
            /// Both helpers return constants. Because they are marked NoInlining, each call stays a
            /// real method call.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static bool AlwaysTrue()
            {
                return true;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static bool AlwaysFalse()
            {
                return false;
            }
        }
    }
}
