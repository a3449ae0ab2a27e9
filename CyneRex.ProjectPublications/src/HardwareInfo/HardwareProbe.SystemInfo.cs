/*
 * Reads the first processor, video controller and BIOS entries from WMI into a ConfigSource, and
 * supplies static helpers that turn bytes and dates into text and back. The WMI path builds one
 * ReportSection per device class, fills missing properties with empty strings and adds each
 * section to the ConfigSource sink in the order CPU, GPU, BIOS. The conversion helpers follow one
 * pattern. They copy input bytes into a MemoryStream, rewind it to position 0, and pass it to a
 * new HardwareProbe's EncryptBytes, DecryptBytes, EncryptStreamWithKey or Decrypt. They then
 * render the resulting bytes as Base64, hex or characters.
 */
using System;
using System.IO;
using System.Management;
namespace HardwareInfo
{
    internal sealed partial class HardwareProbe
    {
        /// <summary>
        /// Each of the three WMI queries sits in its own try with an empty catch. A failure in one
        /// class, such as WMI being unavailable or a property read throwing, drops only that
        /// section, and the method still returns the config. A class with no instances adds no
        /// section, so the sink gains between zero and three sections.
        /// </summary>
        internal static ConfigSource CollectSystemInfo()
        {
            ConfigSource config;
            {
                 config = new ConfigSource();
                {
                     try
                    {
                        System.Management.ManagementClass managementClass = new System.Management.ManagementClass("Win32_Processor");
                        System.Management.ManagementObjectCollection managementObjectCollection = managementClass.GetInstances();
                        // Because of the break after Add, only the first instance is reported even
                        // when the machine has several processors. The GPU and BIOS loops below
                        // work the same way.
                        foreach (System.Management.ManagementObject managementObject in managementObjectCollection)
                        {
                            HardwareProbe.ReportSection cpuSection = new HardwareProbe.ReportSection("cpu");
                            // Indexing a property that has no value returns null, so each
                            // attribute falls back to an empty string and every section carries
                            // the same attribute names. An unknown property name throws instead,
                            // and the surrounding catch absorbs that.
                            if (managementObject["Name"] != null)
                            {
                                cpuSection.SetAttribute("Name", managementObject["Name"].ToString(), "");
                            }
                            else
                            {
                                cpuSection.SetAttribute("Name", "", "");
                            }

                            if (managementObject["UniqueId"] != null)
                            {
                                cpuSection.SetAttribute("UniqueId", managementObject["UniqueId"].ToString(), "");
                            }
                            else
                            {
                                cpuSection.SetAttribute("UniqueId", "", "");
                            }

                            if (managementObject["ProcessorId"] != null)
                            {
                                cpuSection.SetAttribute("ProcessorId", managementObject["ProcessorId"].ToString(), "");
                            }
                            else
                            {
                                cpuSection.SetAttribute("ProcessorId", "", "");
                            }

                            // The section is added only after all of its attributes are set, so an
                            // exception while reading a property leaves no partial section in the
                            // sink.
                            config.GetSink().Add(cpuSection);
                            break;
                        }
                    }
                    catch
                    {
                    }
                    // Video controllers are queried whether or not the CPU query succeeded, and
                    // only the Name attribute is recorded.
                    try
                    {
                        System.Management.ManagementClass managementClass = new System.Management.ManagementClass("Win32_VideoController");
                        System.Management.ManagementObjectCollection managementObjectCollection = managementClass.GetInstances();
                        foreach (System.Management.ManagementObject managementObject in managementObjectCollection)
                        {
                            HardwareProbe.ReportSection gpuSection = new HardwareProbe.ReportSection("gpu");
                            if (managementObject["Name"] != null)
                            {
                                gpuSection.SetAttribute("Name", managementObject["Name"].ToString(), "");
                            }
                            else
                            {
                                gpuSection.SetAttribute("Name", "", "");
                            }

                            config.GetSink().Add(gpuSection);
                            break;
                        }
                    }
                    catch
                    {
                    }
                    // The BIOS section records Name, SerialNumber and Version with the same
                    // null-to-empty-string rule as the CPU section.
                    try
                    {
                        System.Management.ManagementClass managementClass = new System.Management.ManagementClass("Win32_BIOS");
                        System.Management.ManagementObjectCollection managementObjectCollection = managementClass.GetInstances();
                        foreach (System.Management.ManagementObject managementObject in managementObjectCollection)
                        {
                            HardwareProbe.ReportSection biosSection = new HardwareProbe.ReportSection("bios");
                            if (managementObject["Name"] != null)
                            {
                                biosSection.SetAttribute("Name", managementObject["Name"].ToString(), "");
                            }
                            else
                            {
                                biosSection.SetAttribute("Name", "", "");
                            }

                            if (managementObject["SerialNumber"] != null)
                            {
                                biosSection.SetAttribute("SerialNumber", managementObject["SerialNumber"].ToString(), "");
                            }
                            else
                            {
                                biosSection.SetAttribute("SerialNumber", "", "");
                            }

                            if (managementObject["Version"] != null)
                            {
                                biosSection.SetAttribute("Version", managementObject["Version"].ToString(), "");
                            }
                            else
                            {
                                biosSection.SetAttribute("Version", "", "");
                            }

                            config.GetSink().Add(biosSection);
                            break;
                        }
                    }
                    catch
                    {
                    }
                }
            }
            return config;
        }

        /// <summary>
        /// Renders the bytes from BuildSystemReport as lowercase hex, two digits per byte with a
        /// leading zero, so n bytes yield 2n characters. For example, bytes 0x0A and 0xFF give
        /// "0aff".
        /// </summary>
        public string ToHexString()
        {
            {
                byte[] report = BuildSystemReport();
                string result = "";
                for (int i = 0; i < report.Length; i++)
                {
                    result += report[i].ToString("x2");
                }

                return result;
            }

        }

        /// <summary>
        /// Splits the year's decimal text into its first and last two digits, so 2024 becomes "20"
        /// and "24", which ParseByte converts. Month and day are appended through IntToByte, and
        /// ToFormattedString turns the four bytes into the returned text. A year whose text is
        /// shorter than four characters makes Substring(2, 2) throw ArgumentOutOfRangeException.
        /// </summary>
        public static string EncodeDate(DateTime date)
        {
            {
                return (string)ToFormattedString(new byte[]
                                    {
                                        ParseByte(date.Year.ToString().Substring(0, 2)),
                    ParseByte(date.Year.ToString().Substring(2, 2)),
                    IntToByte(date.Month), IntToByte(date.Day)
                                    }
                );
            }

        }

        public static DateTime DecodeDate(string text)
        {
            {
                byte[] bytes;
                int index;
                System.IO.MemoryStream stream;
                HardwareProbe probe;
                DateTime result;
                {
                     // Integer division drops any trailing one or two characters, so "020005" and
                     // "0200051" both give two bytes.
                     bytes = new byte[(text.Length / 3)];
                     index = 0;
                }
                while (index < text.Length / 3)
                {
                    {
                        // Convert.ToByte parses each three-character group as a decimal number, so
                        // "020" becomes 20. Non-digit text throws FormatException, and values
                        // above 255 throw OverflowException.
                        bytes[index] = Convert.ToByte(text.Substring(index * 3, 3));
                        index++;
                    }
                }

                {
                     stream = new System.IO.MemoryStream();
                     stream.Write(bytes, 0, bytes.Length);
                     // Write leaves the position at the end of the data, so the stream is rewound
                     // to let DecryptBytes start from the first byte.
                     stream.Position = 0;
                     probe = new HardwareProbe();
                     bytes = probe.DecryptBytes(stream, true);
                     // The first two decrypted bytes are printed as two-digit decimals and joined
                     // to form the year, so 20 and 5 give "2005". Bytes 2 and 3 are the month and
                     // day. Fewer than four bytes throws IndexOutOfRangeException, and an invalid
                     // month or day makes the DateTime constructor throw
                     // ArgumentOutOfRangeException.
                     result = new DateTime(Convert.ToInt32(bytes[0].ToString("00") + bytes[1].ToString("00")), (int)bytes[2], (int)bytes[3]);
                }

                return result;
            }

        }

        /// <summary>
        /// Applies the same lowercase two-digit hex rendering as ToHexString to a caller-supplied
        /// array. An empty array gives an empty string.
        /// </summary>
        public static string FormatHexBytes(byte[] bytes)
        {
            {
                string result = "";
                for (int index = 0; index < bytes.Length; index++)
                {
                    result = result + bytes[index].ToString("x2");
                }

                return result;
            }

        }

        /// <summary>
        /// Copies data into a rewound stream, passes it to EncryptBytes on a new HardwareProbe, and
        /// renders the returned bytes with ConvertBytesToText.
        /// </summary>
        public static string CompressToBase64(byte[] data)
        {
            {
                HardwareProbe probe;
                System.IO.MemoryStream stream;
                {
                     stream = new System.IO.MemoryStream();
                     stream.Write(data, 0, data.Length);
                     stream.Position = 0;
                     probe = new HardwareProbe();
                }

                return (string)ConvertBytesToText(probe.EncryptBytes(stream, true));
            }

        }

        /// <summary>
        /// Maps each character to one byte, so only character values from 0 to 255 fit, and
        /// anything outside that range makes Convert.ToByte throw. The bytes are then encrypted
        /// with the caller's key and returned as standard Base64.
        /// </summary>
        public static string EncryptToBase64(string text, byte[] key)
        {
            {
                byte[] textBytes;
                int index;
                {
                     textBytes = new byte[text.Length];
                     index = 0;
                }
                while (index < GetStringLength(text))
                {
                    {
                        textBytes[index] = System.Convert.ToByte(GetCharAt(text, index));
                        index++;
                    }
                }

                using (var stream = new System.IO.MemoryStream())
                {
                    {
                         stream.Write(textBytes, 0, textBytes.Length);
                         stream.Position = 0;
                         // The stream was rewound just before this call so encryption reads from
                         // the first byte. The using block disposes the stream once the Base64
                         // string is built.
                         byte[] encrypted = new HardwareProbe().EncryptStreamWithKey(stream, key, true);
                        return System.Convert.ToBase64String(encrypted).ToString();
                    }

                }

            }

        }

        /// <summary>
        /// Turns each character of the Base64 text into one byte so FromBase64Transform can decode
        /// it, then decrypts with the key. Each decrypted byte maps back to the char with the same
        /// code, matching the char-to-byte loop in EncryptToBase64.
        /// </summary>
        public static string DecryptFromBase64(string text, byte[] key)
        {
            {
                byte[] textBytes;
                int index;
                {
                     textBytes = new byte[text.Length];
                     index = 0;
                }
                while (index < GetStringLength(text))
                {
                    {
                        textBytes[index] = System.Convert.ToByte(GetCharAt(text, index));
                        index++;
                    }
                }

                using (var stream = new System.IO.MemoryStream())
                {
                    {
                         // FromBase64Transform takes the text as ASCII bytes. In its default mode
                         // it skips whitespace, and malformed Base64 throws FormatException.
                         byte[] encodedBytes = new System.Security.Cryptography.FromBase64Transform().TransformFinalBlock(textBytes, 0, textBytes.Length);
                         stream.Write(encodedBytes, 0, encodedBytes.Length);
                         stream.Position = 0;
                        HardwareProbe probe = new HardwareProbe();
                        byte[] decrypted = probe.Decrypt(stream, key, true);
                        // Each byte b becomes the char with code b, so 65 gives 'A'. Bytes 128 to
                        // 255 map to the same code points rather than being decoded as UTF-8
                        // sequences.
                        return new string(System.Array.ConvertAll(decrypted, b => (char)b));
                    }

                }

            }

        }

        /// <summary>
        /// Follows the same decrypt-and-map path as DecryptFromBase64, but leaves decoding of the
        /// Base64 input to DecodeFromBase64, whose result is cast to byte[].
        /// </summary>
        public static string DecryptToString(string encoded, byte[] key)
        {
            {
                using (var stream = new System.IO.MemoryStream())
                {
                    {
                         byte[] encodedBytes = (byte[])DecodeFromBase64(encoded);
                         stream.Write(encodedBytes, 0, encodedBytes.Length);
                         stream.Position = 0;
                        HardwareProbe probe = new HardwareProbe();
                        byte[] decrypted = probe.Decrypt(stream, key, true);
                        string result = "";
                        for (int index = 0; index < decrypted.Length; index++)
                        {
                            // Builds the string one character per decrypted byte, code for code,
                            // just as Array.ConvertAll does in DecryptFromBase64.
                            result += (char)decrypted[index];
                        }

                        return result.ToString();
                    }

                }

            }

        }

        /// <summary>
        /// Converts each character through CharToByte into a byte array of the same length, then
        /// hands it to CompressToBase64. The output is therefore the
        /// EncryptBytes-and-ConvertBytesToText rendering of those bytes, and empty text passes on
        /// an empty array.
        /// </summary>
        public static string CompressHexChars(string text)
        {
            byte[] bytes = new byte[text.Length];
            for (int index = 0; index < text.Length; index++)
            {
                bytes[index] = CharToByte(GetCharAt(text, index));
            }

            return CompressToBase64(bytes);
        }
    }
}
