namespace Resources2
{
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    using System.Security.Cryptography;

    /// <summary>
    /// Таблица строк обфускатора: id - смещение строки в таблице (UTF-16 с 4-байтовым префиксом длины).
    /// </summary>
    internal static class StringTable
    {
        private static readonly Dictionary<int, string> strings = new Dictionary<int, string>
        {
            [320] = " ",
            [908] = "Win32_Processor",
            [964] = "ProcessorId",
            [990] = "-",
            [996] = "X2",
            [1004] = "0000-",
            [1018] = "Win32_DiskDrive",
            [1052] = "PNPDeviceID",
            [1078] = "USBSTOR",
            [1096] = "MediaType",
            [1118] = "REMOVABLE",
            [1140] = "InterfaceType",
            [1170] = "USB",
            [1180] = "1394",
            [1192] = "SELECT * FROM Win32_DiskDrive",
            [1254] = "DeviceID",
            [1274] = "Removable Media",
            [1308] = "SerialNumber",
            [1336] = "SELECT * FROM Win32_PhysicalMedia",
            [1406] = "Tag",
            [1416] = "000000000000000",
            [1450] = "Win32_PhysicalMedia",
            [1492] = "Win32_NetworkAdapterConfiguration",
            [1562] = "IPEnabled",
            [1584] = "MacAddress",
            [1608] = ":",
            [1710] = "000000000000",
            [1738] = "XXXX-XXXX-XXXX-XXXX-XXXX",
            [1790] = "Modulus",
            [1808] = "Exponent",
            [1828] = "P",
            [1834] = "Q",
            [1840] = "DP",
            [1848] = "DQ",
            [1856] = "InverseQ",
            [1876] = "D",
            [1882] = "Data length does not match the key",
            [1954] = "No key set.",
            [1980] = "Data is out of range.",
            [2026] = "No private key set.",
            [2068] = "RSA-PKCS1-KeyEx",
            [2102] = "http://www.w3.org/2000/09/xmldsig#rsa-sha1",
            [2900] = "At least one separator is required",
            [2972] = "Line without separator '{0}' found",
            [3044] = "Unterminated quoted value",
            [3410] = "\"",
            [3416] = "index",
            [5762] = "",
            [12142] = "SignedLicenseContainer",
            [12190] = "LicenseString",
            [12220] = "Signature",
            [14042] = "panel1",
            [14058] = "label2",
            [14074] = "This application is not licensed. Please register it to stop seeing this message.",
            [14240] = "Microsoft Sans Serif",
            [14284] = "label1",
            [14300] = "Unregistered version.",
            [14346] = "button1",
            [14364] = "OK",
            [14372] = "MessageBoxForm",
            [14404] = "Settings",
            [14424] = "License",
            [14442] = "KeyProvider",
            [14468] = "PublicKey",
            [14490] = "c7Rq2LmX9vTfW4eZsA6nJ0yHkB3dUgP8",
            [14558] = "{0} (line {1})",
            [14590] = "Section without ']'",
            [14632] = "=",
            [14638] = ";",
            [14644] = "<RSAKeyValue><Modulus>xZiYqc/4v+U+bbTsvBE2JbI4HBT8MNZKyrN0YDb9+6j3kZ8k6kwPUsw5PAHTpQJxCiyEoR5bV2nswR+mnMjSiklKc/8jKpmKr7jHvR3rtUTgCQKZSaHib8MMcOwsF5B0eDl1u0p9S+d4dy0ngGu4dilBgC3CVlVr6poU2u0WmBs=</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>",
            [15134] = "HardwareID",
            [15158] = "^([0-9A-F]{4}-){4}[0-9A-F]{4}$",
        };

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string GetString(int id)
        {
            return strings[id];
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string sud7a2Kss(int id)
        {
            return GetString(id);
        }

        /// <summary>
        /// MD5, которым считаются идентификаторы оборудования и подписываются лицензии.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static byte[] ComputeHash(byte[] data)
        {
            using (MD5 md5 = MD5.Create())
            {
                return md5.ComputeHash(data);
            }
        }
    }
}

namespace Hashing
{
    using System.Runtime.CompilerServices;
    using System.Security.Cryptography;

    internal static class Sha1Hasher
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string GetString(int id)
        {
            return Resources2.StringTable.GetString(id);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static byte[] ComputeHash(byte[] data)
        {
            using (SHA1 sha1 = SHA1.Create())
            {
                return sha1.ComputeHash(data);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static byte[] Compute(byte[] data)
        {
            return ComputeHash(data);
        }
    }
}

namespace AppBootstrap
{
    using System.Runtime.CompilerServices;

    /// <summary>
    /// Точки старта рантайма обфускатора, которые вызывают статические конструкторы его классов; готовить здесь нечего.
    /// </summary>
    internal static class Initializer
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void Run()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void kLjw4iIsCLsZtxc4lksN0j()
        {
        }
    }
}

namespace Startup
{
    using System.Runtime.CompilerServices;

    internal static class StartupLoader
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void NoOperation()
        {
        }
    }
}
