/*
 * Reads machine identifiers through WMI, one static method per identifier. Each method caches its
 * answer in a matching ScratchFlag/ScratchText pair, so later calls return the stored text without
 * querying again. Every query string, class name and property name comes from a numbered
 * BoxInteger or Resources2.StringTable lookup. GetSerialNumber and GetMacAddress join two queries:
 * rows from the first that pass a set of filters supply key values, which are then matched against
 * a property of rows from the second query. The other methods walk the instances of one class and
 * keep the first usable value; failures end in "" or a fallback constant.
 */
#pragma warning disable IDE0060, IDE0079, IDE1006
namespace HardwareInfo
{
    using System;
    using System.Collections;
    using System.Management;
    using System.Runtime.CompilerServices;

    internal sealed partial class HardwareProbe
    {
        /// <summary>
        /// Returns the first usable value of property 1308, read either straight from a row of
        /// query 1192 or, failing that, from a row of query 1336 linked through a key. The flag is
        /// set before any querying, so a query that throws or finds nothing is not retried on later
        /// calls.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static string GetSerialNumber()
        {
            if (ScratchFlag03)
                return ScratchText03;
            ScratchFlag03 = true;
            // Any exception in either phase lands in the catch below, which caches "" as the
            // answer.
            try
            {
                // Holds the property-1254 text of each row that passes the filters but has no
                // usable 1308 value of its own, in query order; the second phase tries these keys
                // in that order.
                ArrayList candidates = new ArrayList();
                ManagementObjectSearcher searcher = new ManagementObjectSearcher((string)BoxInteger(1192));
                ManagementObjectCollection.ManagementObjectEnumerator items = (ManagementObjectCollection.ManagementObjectEnumerator)GetCollectionEnumerator(searcher.Get());
                try
                {
                    while (MoveNextManagementObject(items))
                    {
                        ManagementObject item = (ManagementObject)GetCurrentObject(items);
                        // A row is skipped if it lacks the key property 1254 or property 1140, if
                        // AreStringsDifferent does not report 1140's text as different from entry
                        // 1170 or from entry 1180, or if 1096 is present and equal to string-table
                        // entry 1274.
                        if (GetManagementProperty(item, BoxInteger(1254)) == null)
                            continue;
                        if (GetManagementProperty(item, BoxInteger(1140)) == null)
                            continue;
                        if (!AreStringsDifferent(GetManagementProperty(item, BoxInteger(1140)).ToString(), BoxInteger(1170)))
                            continue;
                        if (!AreStringsDifferent(GetManagementProperty(item, BoxInteger(1140)).ToString(), BoxInteger(1180)))
                            continue;
                        if (GetManagementProperty(item, BoxInteger(1096)) != null && AreStringsEqual(GetManagementProperty(item, BoxInteger(1096)).ToString(), Resources2.StringTable.GetString(1274)))
                            continue;
                        // A row that carries a usable 1308 value wins at once and ends both
                        // phases. Usable means not null, not blank after trimming, and not
                        // starting with the character IntToChar(31) gives. Rows without such a
                        // value only add their key to candidates.
                        if (GetManagementProperty(item, BoxInteger(1308)) != null)
                        {
                            object value = item[(string)BoxInteger(1308)];
                            if (value != null && !AreStringsEqual(value.ToString().Trim(), string.Empty) && value.ToString()[0] != IntToChar(31))
                            {
                                ScratchText03 = (string)TrimString(value.ToString());
                                return ScratchText03;
                            }
                        }
                        AddToList(candidates, item[(string)BoxInteger(1254)].ToString());
                    }
                }
                finally
                {
                    // The enumerator is disposed even when the early return above leaves the loop.
                    if (items != null)
                        DisposeObject(items);
                }
                searcher = new ManagementObjectSearcher((string)BoxInteger(1336));
                ManagementObjectCollection results = (ManagementObjectCollection)GetSearchResults(searcher);
                // For each candidate key in turn, the rows of query 1336 are scanned for one whose
                // property 1406 equals the key.
                IEnumerator candidateEnumerator = (IEnumerator)GetListEnumerator(candidates);
                try
                {
                    while (MoveNextEnumerator(candidateEnumerator))
                    {
                        string candidate = (string)GetEnumeratorCurrent(candidateEnumerator);
                        // A fresh enumerator is taken for each candidate, so the same result
                        // collection is walked once per key.
                        ManagementObjectCollection.ManagementObjectEnumerator entries = results.GetEnumerator();
                        try
                        {
                            while (MoveNextManagementObject(entries))
                            {
                                ManagementObject entry = (ManagementObject)GetCurrentObject(entries);
                                if (GetManagementProperty(entry, BoxInteger(1406)) == null)
                                    continue;
                                string entryName = GetManagementProperty(entry, Resources2.StringTable.GetString(1406)).ToString();
                                // Rows whose 1406 value differs from the candidate, or that lack
                                // property 1308, are passed over while the scan continues.
                                if (!AreStringsEqual(entryName, candidate))
                                    continue;
                                if (entry[Resources2.StringTable.GetString(1308)] == null)
                                    continue;
                                object entryValue = entry[(string)BoxInteger(1308)];
                                // When the matching row's value is empty or starts with the
                                // IntToChar(31) character, the break abandons this candidate and
                                // moves on to the next key rather than searching further rows.
                                if (entryValue == null)
                                    break;
                                if (entryValue.ToString() == string.Empty)
                                    break;
                                if (GetCharAt(entryValue.ToString(), 0) == IntToChar(31))
                                    break;
                                // Unlike the first phase, the value is trimmed and then has every
                                // occurrence of entry 320 removed before it is cached.
                                ScratchText03 = (string)ReplaceText(TrimString(entryValue.ToString()), BoxInteger(320), "");
                                return ScratchText03;
                            }
                        }
                        finally
                        {
                            if (entries != null)
                                DisposeObject(entries);
                        }
                    }
                }
                finally
                {
                    IDisposable disposable = (object)candidateEnumerator as IDisposable;
                    if (disposable != null)
                        DisposeObject(disposable);
                }
            }
            catch
            {
                ScratchText03 = "";
            }
            // Reached when no row yields a value or after the catch. It returns "" directly, but
            // on this path the cached text is only set to "" when an exception occurred.
            return "";
        }

        /// <summary>
        /// Caches whatever GetLinkedResult returns. If that call throws, the constant from entry
        /// 1416 is cached and returned instead, so this method reports failure differently from its
        /// neighbours.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static string GetProductUuid()
        {
            if (ScratchFlag04)
                return ScratchText04;
            ScratchFlag04 = true;
            try
            {
                ScratchText04 = (string)GetLinkedResult();
            }
            catch
            {
                ScratchText04 = (string)BoxInteger(1416);
            }
            return ScratchText04;
        }

        /// <summary>
        /// Uses the same two-query join as GetSerialNumber, with the first two filters but without
        /// the 1096 test. The first query only gathers keys and never supplies a value itself. The
        /// winning 1308 value is trimmed but, unlike GetSerialNumber, has nothing removed from it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static string GetMacAddress()
        {
            if (ScratchFlag05)
                return ScratchText05;
            ScratchFlag05 = true;
            try
            {
                // Collects the property-1254 text of each row of query 1192 that has 1254 and
                // 1140, and whose 1140 is reported different from entries 1170 and 1180.
                ArrayList adapters = new ArrayList();
                ManagementObjectCollection.ManagementObjectEnumerator items = ((ManagementObjectCollection)GetSearcherResults(new ManagementObjectSearcher((string)BoxInteger(1192)))).GetEnumerator();
                try
                {
                    while (MoveNextManagementObject(items))
                    {
                        ManagementObject item = (ManagementObject)GetCurrentObject(items);
                        if (item[(string)BoxInteger(1254)] == null)
                            continue;
                        if (GetManagementProperty(item, BoxInteger(1140)) == null)
                            continue;
                        if (!AreStringsDifferent(GetManagementProperty(item, Resources2.StringTable.GetString(1140)).ToString(), BoxInteger(1170)))
                            continue;
                        if (!AreStringsDifferent(GetManagementProperty(item, BoxInteger(1140)).ToString(), BoxInteger(1180)))
                            continue;
                        AddToList(adapters, GetManagementProperty(item, Resources2.StringTable.GetString(1254)).ToString());
                    }
                }
                finally
                {
                    if (items != null)
                        ((IDisposable)items).Dispose();
                }
                ManagementObjectCollection configurations = (ManagementObjectCollection)GetSearcherResults(new ManagementObjectSearcher((string)BoxInteger(1336)));
                IEnumerator adapterEnumerator = (IEnumerator)GetListEnumerator(adapters);
                try
                {
                    // Keys are tried in query order; the first key whose matching 1336 row has a
                    // usable 1308 value decides the result.
                    while (MoveNextEnumerator(adapterEnumerator))
                    {
                        string adapter = (string)GetEnumeratorCurrent(adapterEnumerator);
                        ManagementObjectCollection.ManagementObjectEnumerator entries = (ManagementObjectCollection.ManagementObjectEnumerator)GetCollectionEnumerator(configurations);
                        try
                        {
                            while (MoveNextManagementObject(entries))
                            {
                                ManagementObject entry = (ManagementObject)GetCurrentObject(entries);
                                if (entry[Resources2.StringTable.GetString(1406)] == null)
                                    continue;
                                if (!AreStringsEqual(GetManagementProperty(entry, BoxInteger(1406)).ToString(), adapter))
                                    continue;
                                if (GetManagementProperty(entry, BoxInteger(1308)) == null)
                                    continue;
                                object address = GetManagementProperty(entry, BoxInteger(1308));
                                // An empty value, or one starting with the IntToChar(31)
                                // character, on the matching row ends the search for this key, and
                                // the next adapter key is tried.
                                if (address == null)
                                    break;
                                if (AreStringsEqual(address.ToString(), string.Empty))
                                    break;
                                if (GetCharAt(address.ToString(), 0) == IntToChar(31))
                                    break;
                                ScratchText05 = (string)TrimString(address.ToString());
                                return ScratchText05;
                            }
                        }
                        finally
                        {
                            if (entries != null)
                                DisposeObject(entries);
                        }
                    }
                }
                finally
                {
                    IDisposable disposable = (object)adapterEnumerator as IDisposable;
                    if (disposable != null)
                        disposable.Dispose();
                }
            }
            catch
            {
                ScratchText05 = "";
            }
            return "";
        }

        /// <summary>
        /// Returns the first non-empty text of property 964 across the instances of class 908. Here
        /// the flag is set after the try/catch, and the catch does not touch the cached value, so a
        /// failure while fetching instances leaves whatever ScratchText06 held before.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static string GetHardwareId()
        {
            if (!ScratchFlag06)
            {
                try
                {
                    string hardwareId = string.Empty;
                    _ = string.Empty;
                    ManagementClass mc = new ManagementClass((string)BoxInteger(908));
                    ManagementObjectCollection moc = mc.GetInstances();
                    ManagementObjectCollection.ManagementObjectEnumerator items = (ManagementObjectCollection.ManagementObjectEnumerator)GetCollectionEnumerator(moc);
                    try
                    {
                        while (MoveNextManagementObject(items))
                        {
                            ManagementObject mo = (ManagementObject)GetCurrentObject(items);
                            if (AreStringsEqual(hardwareId, string.Empty))
                            {
                                // The per-instance catch lets a missing property or a null Value,
                                // which would throw on ToString, skip that instance without ending
                                // the scan.
                                try
                                {
                                    hardwareId = ((PropertyData)GetPropertyData(GetObjectProperties(mo), BoxInteger(964))).Value.ToString();
                                    // Stops at the first non-empty value. An empty one is reset so
                                    // the next instance is tried; with three instances whose
                                    // values are "", "", "X", the result is "X".
                                    if (GetStringLength(hardwareId) != 0)
                                        break;
                                    hardwareId = string.Empty;
                                }
                                catch { }
                            }
                        }
                    }
                    finally
                    {
                        if (items != null)
                            DisposeObject(items);
                    }
                    // Still "" when no instance has a non-empty 964 value.
                    ScratchText06 = hardwareId;
                }
                catch { }
                ScratchFlag06 = true;
            }
            if (AreStringsEqual(ScratchText06, string.Empty))
                ScratchText06 = "";
            return ScratchText06;
        }

        /// <summary>
        /// Follows the same first-non-empty pattern as GetHardwareId over the instances of class
        /// 1450, reading property 1308 through GetPropertyValue. Here the result is cached even
        /// when the outer try fails, because the assignment comes after the catch.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static string GetComponentId()
        {
            if (!ScratchFlag07)
            {
                string componentId = string.Empty;
                try
                {
                    if (AreStringsEqual(componentId, string.Empty))
                    {
                        ManagementClass mc = new ManagementClass((string)BoxInteger(1450));
                        ManagementObjectCollection moc = (ManagementObjectCollection)GetManagementInstances(mc);
                        ManagementObjectCollection.ManagementObjectEnumerator items = (ManagementObjectCollection.ManagementObjectEnumerator)GetCollectionEnumerator(moc);
                        try
                        {
                            while (MoveNextManagementObject(items))
                            {
                                ManagementObject mo = (ManagementObject)GetCurrentObject(items);
                                if (AreStringsEqual(componentId, string.Empty))
                                {
                                    // A failure reading one instance's property is swallowed, so
                                    // the scan goes on with the next instance.
                                    try
                                    {
                                        string value = GetPropertyValue(GetPropertyData(GetObjectProperties(mo), BoxInteger(1308))).ToString();
                                        componentId = value;
                                        if (GetStringLength(componentId) != 0)
                                            break;
                                        componentId = string.Empty;
                                    }
                                    catch
                                    {
                                    }
                                }
                            }
                        }
                        finally
                        {
                            if (items != null)
                                ((IDisposable)items).Dispose();
                        }
                    }
                }
                catch { }
                // Caches "" when nothing usable was found or the instance query threw.
                ScratchText07 = componentId;
                ScratchFlag07 = true;
            }
            if (AreStringsEqual(ScratchText07, string.Empty))
                ScratchText07 = "";
            return ScratchText07;
        }

        /// <summary>
        /// Walks the instances of class 1492 and takes property 1584, with every occurrence of
        /// entry 1608 removed, from the first instance whose property 1562 is present and true.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static string GetDriveSerial()
        {
            if (!ScratchFlag08)
            {
                try
                {
                    string driveSerial = string.Empty;
                    ManagementClass mc = new ManagementClass((string)BoxInteger(1492));
                    ManagementObjectCollection moc = mc.GetInstances();
                    ManagementObjectCollection.ManagementObjectEnumerator items = (ManagementObjectCollection.ManagementObjectEnumerator)GetCollectionEnumerator(moc);
                    try
                    {
                        while (items.MoveNext())
                        {
                            ManagementObject mo = (ManagementObject)GetCurrentObject(items);
                            // The loop checks at its top whether a value is already held. If
                            // removing entry 1608 leaves an empty string, the value does not count
                            // as found and scanning continues.
                            if (!AreStringsEqual(driveSerial, string.Empty))
                                break;
                            try
                            {
                                if (GetManagementProperty(mo, BoxInteger(1562)) != null)
                                {
                                    // The cast assumes property 1562 holds a Boolean. Any other
                                    // type throws, and the inner catch then just skips that
                                    // instance.
                                    if ((bool)GetManagementProperty(mo, BoxInteger(1562)))
                                        if (GetManagementProperty(mo, Resources2.StringTable.GetString(1584)) != null)
                                        {
                                            driveSerial = mo[Resources2.StringTable.GetString(1584)].ToString();
                                            driveSerial = driveSerial.Replace((string)BoxInteger(1608), "");
                                        }
                                }
                            }
                            catch { }
                        }
                    }
                    finally
                    {
                        if (items != null)
                            DisposeObject(items);
                    }
                    // Cached text is "" when no instance qualified. The flag below is set even if
                    // enumeration threw, so the query is not repeated.
                    ScratchText08 = driveSerial;
                }
                catch { }
                ScratchFlag08 = true;
            }
            if (AreStringsEqual(ScratchText08, string.Empty))
                ScratchText08 = "";
            return ScratchText08;
        }
    }
}
