using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Management;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using System.Xml;

namespace HardwareInfo
{
	internal sealed partial class HardwareProbe
	{
		internal partial class BclProxies
		{
			/// <summary>
			/// Each proxy wraps exactly one call behind object-typed parameters. Passing an
			/// argument of the wrong runtime type throws InvalidCastException at the cast.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object InvokeFlagsA(bool first, bool second, bool third, bool fourth)
			{
				return HardwareProbe.ComposeOptional(first, second, third, fourth);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object LookupString(object text)
			{
				return Crc32.ComputeChecksum((string)text);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object InvokeFlagsB(bool first, bool second, bool third, bool fourth)
			{
				return HardwareProbe.ComposeVariant(first, second, third, fourth);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object InvokeFlagsC(bool first, bool second, bool third, bool fourth)
			{
				return HardwareProbe.ComposeDigestText(first, second, third, fourth);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static void RunSentinel()
			{
				Startup.StartupLoader.NoOperation();
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object ConcatStrings(object first, object second, object third)
			{
				return (string)first + (string)second + (string)third;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static byte ParseByte(object text)
			{
				// This throws for text that is not an integer in the range 0–255.
				return Convert.ToByte((string)text);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static Color ColorFromArgb(int red, int green, int blue)
			{
				return Color.FromArgb(red, green, blue);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static void DrawIconAt(object graphics, object icon, int x, int y)
			{
				((Graphics)graphics).DrawIcon((Icon)icon, x, y);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object ToUpperString(object text)
			{
				return ((string)text).ToUpper();
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object ReplaceText(object text, object oldValue, object newValue)
			{
				return ((string)text).Replace((string)oldValue, (string)newValue);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object TrimText(object text)
			{
				return ((string)text).Trim();
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static void RunInit()
			{
				CollectHardwareIds();
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static bool NotEqualStrings(object left, object right)
			{
				return (string)left != (string)right;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static bool ListContains(object list, object item)
			{
				return ((ArrayList)list).Contains(item);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object GetUnicodeEncoding()
			{
				return Encoding.Unicode;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object ResolveEncoding()
			{
				return HardwareProbe.GetHardwareId();
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object EncodeToBytes(object encoding, object text)
			{
				return ((Encoding)encoding).GetBytes((string)text);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object ComputeDigest(object data)
			{
				return Resources2.StringTable.ComputeHash((byte[])data);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object GetManagementEnumerator(object collection)
			{
				return ((ManagementObjectCollection)collection).GetEnumerator();
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object GetCurrentObject(object enumerator)
			{
				return ((ManagementObjectCollection.ManagementObjectEnumerator)enumerator).Current;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object GetManagementProperty(object managementObject, object propertyName)
			{
				return ((ManagementBaseObject)managementObject)[(string)propertyName];
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static int GetStringLength(object text)
			{
				return ((string)text).Length;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static int ListAdd(object list, object item)
			{
				// The return value is the index at which the item was stored.
				return ((ArrayList)list).Add(item);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static void DisposeObject(object disposable)
			{
				((IDisposable)disposable).Dispose();
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object LoadWmiContext()
			{
				return HardwareProbe.ReadAlternateDeviceName();
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object QueryWmi(object searcher)
			{
				return ((ManagementObjectSearcher)searcher).Get();
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static bool EqualStrings(object left, object right)
			{
				return (string)left == (string)right;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static char GetCharAt(object text, int index)
			{
				return ((string)text)[index];
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static char IntToChar(int value)
			{
				// This throws when the value is outside the range of a UTF-16 code unit.
				return Convert.ToChar(value);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static void RunStartupSequence()
			{
				AppBootstrap.Initializer.Run();
			}
		}

		internal partial class EntropySource : RSA
		{
			private static byte[] digestInfoPrefix;

			private int keySizeBytes;

			private BigNumber modulus;

			private BigNumber exponent;

			private BigNumber primeP;

			private BigNumber primeQ;

			private BigNumber exponentP;

			private BigNumber exponentQ;

			private BigNumber coefficient;

			private BigNumber privateExponent;

			[MethodImpl(MethodImplOptions.NoInlining)]
			public EntropySource()
			{
				// A size of 128 bytes corresponds to a 1024-bit key.
				keySizeBytes = 128;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public EntropySource(int keySize)
			{
				// keySize is in bits, so 2048 gives 256 bytes. Values that are not a multiple of 8
				// are truncated.
				keySizeBytes = keySize / 8;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public override void FromXmlString(string xmlString)
			{
				StringReader stringReader = new StringReader(xmlString);
				XmlTextReader reader = new XmlTextReader(stringReader);
				// A null resolver keeps the reader from fetching external DTDs or entities named
				// in the XML.
				reader.XmlResolver = null;
				string elementName = null;
				// All fields are reset first so parameters from a previously loaded key never
				// carry over into this one.
				modulus = exponent = primeP = primeQ = exponentP = exponentQ = coefficient = privateExponent = null;
				while (true)
				{
					XmlNodeType nodeType = ReadNextNode(reader);
					switch (nodeType)
					{
					case XmlNodeType.None:
						// Reaching the end of input ends parsing. Parameters that never appeared
						// stay null.
						return;
					case XmlNodeType.Element:
						elementName = ReadNodeName(reader);
						if (!TryReadParameter(reader, elementName, (string)DecodeString(1790), ref modulus)
							&& !TryReadParameter(reader, elementName, (string)DecodeString(1808), ref exponent)
							&& !TryReadParameter(reader, elementName, (string)DecodeString(1828), ref primeP)
							&& !TryReadParameter(reader, elementName, (string)DecodeString(1834), ref primeQ)
							&& !TryReadParameter(reader, elementName, (string)DecodeString(1840), ref exponentP)
							&& !TryReadParameter(reader, elementName, (string)DecodeString(1848), ref exponentQ)
							&& !TryReadParameter(reader, elementName, (string)DecodeString(1856), ref coefficient)
							&& !TryReadParameter(reader, elementName, (string)DecodeString(1876), ref privateExponent))
						{
							// Elements that match none of the parameter names are skipped rather
							// than rejected.
							SkipNode(reader);
						}
						break;
					case XmlNodeType.EndElement:
						ReadEndNode(reader);
						break;
					default:
						// Any node other than an element or end element, such as stray text, makes
						// the whole input invalid.
						throw new ArgumentException();
					}
				}
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public override void ImportParameters(RSAParameters parameters)
			{
				// Modulus and Exponent are always wrapped. Each private component is kept only if
				// it is present.
				modulus = new BigNumber(parameters.Modulus);
				exponent = new BigNumber(parameters.Exponent);
				primeP = ((parameters.P != null) ? new BigNumber(parameters.P) : null);
				primeQ = ((parameters.Q != null) ? new BigNumber(parameters.Q) : null);
				exponentP = ((parameters.DP != null) ? new BigNumber(parameters.DP) : null);
				exponentQ = ((parameters.DQ != null) ? new BigNumber(parameters.DQ) : null);
				coefficient = ((parameters.InverseQ != null) ? new BigNumber(parameters.InverseQ) : null);
				privateExponent = ((parameters.D != null) ? new BigNumber(parameters.D) : null);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public override RSAParameters ExportParameters(bool includePrivateParameters)
			{
				RSAParameters parameters = default(RSAParameters);
				parameters.Modulus = modulus.GetBytes();
				parameters.Exponent = exponent.GetBytes();
				// Private export reads every private field, so it needs a key that was imported
				// with all of them.
				if (includePrivateParameters)
				{
					parameters.P = primeP.GetBytes();
					parameters.Q = primeQ.GetBytes();
					parameters.DP = exponentP.GetBytes();
					parameters.DQ = exponentQ.GetBytes();
					parameters.InverseQ = coefficient.GetBytes();
					parameters.D = privateExponent.GetBytes();
				}
				return parameters;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public byte[] RawPublicEncrypt(byte[] data)
			{
				// The input must be exactly one modulus length. Shorter inputs are rejected, not
				// padded.
				if (data.Length != keySizeBytes)
				{
					throw new ArgumentException((string)DecodeString(1882));
				}
				if (ReferenceEquals(modulus, null))
				{
					throw new ArgumentException(Resources2.StringTable.GetString(1954));
				}
				BigNumber value = new BigNumber(data);
				// The input value has to be below the modulus, or the modular result would not map
				// back to the same value.
				if (value >= modulus)
				{
					throw new ArgumentException(Resources2.StringTable.GetString(1980));
				}
				value = value.ModPow(exponent, modulus);
				return PadToLength(value.GetBytes(), keySizeBytes);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public byte[] RawPrivateDecrypt(byte[] data)
			{
				if (data.Length != keySizeBytes)
				{
					throw new ArgumentException(Resources2.StringTable.GetString(1882));
				}
				if (ReferenceEquals(privateExponent, null))
				{
					throw new ArgumentException((string)DecodeString(2026));
				}
				BigNumber value = new BigNumber(data);
				if (value >= modulus)
				{
					throw new ArgumentException((string)DecodeString(1980));
				}
				// This is textbook exponentiation with d directly. The P/Q/CRT components are not
				// used here.
				value = value.ModPow(privateExponent, modulus);
				return PadToLength(value.GetBytes(), keySizeBytes);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public bool VerifyPkcs1Signature(byte[] hash, byte[] signature)
			{
				int signatureLength = signature.Length;
				if (signatureLength != keySizeBytes)
				{
					return false;
				}
				// RawPublicEncrypt requires an input of exactly keySizeBytes and left-pads its
				// result to that length, so a leading zero byte survives and block[0] can be
				// checked.
				byte[] block = RawPublicEncrypt(signature);
				if (block[0] != 0)
				{
					return false;
				}
				if (block[1] != 1)
				{
					return false;
				}
				int blockLength = block.Length;
				int index = 2;
				// The expected block is 00 01, a run of 0xFF bytes, a 00 separator, then 34 bytes.
				// With keySizeBytes = 128 that leaves 128 - 2 - 1 - 34 = 91 padding bytes. Any
				// other byte before the separator, or no separator at all, fails.
				while (index < blockLength - 1)
				{
					byte value = block[index];
					if (value == 0)
					{
						index++;
						int remaining = blockLength - index;
						// The 34 trailing bytes are an 18-byte prefix followed by a 16-byte hash.
						// The hash passed in must therefore be 16 bytes long.
						if (remaining != 34)
						{
							return false;
						}
						// The byte at offset 13 must be 5 in the signature but is compared as 0
						// against digestInfoPrefix. It is zeroed here first, and the write only
						// touches the local block returned by RawPublicEncrypt.
						if (block[index + 13] != 5)
						{
							return false;
						}
						block[index + 13] = 0;
						if (!CompareBytes(block, index, digestInfoPrefix, 0, 18))
						{
							return false;
						}
						return CompareBytes(block, index + 18, hash, 0, 16);
					}
					if (value != byte.MaxValue)
					{
						return false;
					}
					index++;
				}
				return false;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public bool VerifyDataSignature(byte[] data, byte[] signature)
			{
				// The digest must come from the same hash as the one embedded in the signature,
				// and it must be 16 bytes long.
				byte[] hash = Resources2.StringTable.ComputeHash(data);
				return VerifyPkcs1Signature(hash, signature);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public override byte[] EncryptValue(byte[] data)
			{
				// This is raw RSA with no padding added or removed.
				return RawPublicEncrypt(data);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public override byte[] DecryptValue(byte[] data)
			{
				return RawPrivateDecrypt(data);
			}

			public override string KeyExchangeAlgorithm
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return (string)DecodeString(2068);
				}
			}

			public override string SignatureAlgorithm
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return (string)DecodeString(2102);
				}
			}
		}
	}
}
