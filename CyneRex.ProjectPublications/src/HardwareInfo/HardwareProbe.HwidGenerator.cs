namespace HardwareInfo
{
	using System.Management;
	using System.Runtime.CompilerServices;
	using System.Text;

	internal sealed partial class HardwareProbe
	{
		/// <summary>
		/// Each of the four flags contributes two formatted bytes plus a separator. A disabled flag
		/// derives its bytes from the text built so far, so the steps cannot be reordered without
		/// changing every result.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static string BuildPrimaryValue(bool useDependent, bool usePending, bool useCached, bool useSecondary)
		{
			// Callers compare results as strings, so any change to source order, byte indices or
			// format breaks matches with values produced earlier.
			string value = "";
			SetMachineKeyStore(true);
			if (useDependent)
			{
				byte[] dependent = (byte[])ProcessBytes(EncodeText(Encoding.Unicode, GetDependentObject()));
				// Indices up to 15 are read in this method, so ProcessBytes must return at least
				// 16 bytes.
				value = (string)ConcatTwoStrings(value, dependent[3].ToString((string)BoxInteger(996)));
				// Only the second byte of each pair is followed by a separator.
				value = (string)ConcatThreeStrings(value, dependent[11].ToString((string)BoxInteger(996)), Resources2.StringTable.GetString(990));
			}
			else
			{
				// With no dependent source, a fixed table string seeds the value so the later
				// self-derived steps still have input.
				value = (string)BoxInteger(1004);
			}
			if (usePending)
			{
				byte[] pending = (byte[])ProcessBytes(EncodeText(Encoding.Unicode, GetPendingValue()));
				value = (string)ConcatTwoStrings(value, pending[3].ToString((string)BoxInteger(996)));
				value = string.Concat(value, pending[11].ToString((string)BoxInteger(996)), (string)BoxInteger(990));
			}
			else
			{
				// This hashes the accumulated text, so the bytes depend on the first segment.
				byte[] own = (byte[])ProcessBytes(EncodeText(GetUnicodeEncoding(), value));
				value += own[15].ToString((string)BoxInteger(996));
				value = string.Concat(value, own[7].ToString((string)BoxInteger(996)), (string)BoxInteger(990));
			}
			if (useCached)
			{
				// SHA-1 yields 20 bytes, so indices 3 and 11 are always in range.
				byte[] cached = Hashing.Sha1Hasher.ComputeHash((byte[])EncodeText(GetUnicodeEncoding(), GetCachedValue()));
				value = (string)ConcatTwoStrings(value, cached[3].ToString((string)BoxInteger(996)));
				value = string.Concat(value, cached[11].ToString((string)BoxInteger(996)), (string)BoxInteger(990));
			}
			else
			{
				byte[] own = (byte[])ProcessBytes(EncodeText(GetUnicodeEncoding(), value));
				value += own[2].ToString((string)BoxInteger(996));
				value = (string)ConcatThreeStrings(value, own[14].ToString(Resources2.StringTable.GetString(996)), Resources2.StringTable.GetString(990));
			}
			if (useSecondary)
			{
				byte[] secondary = (byte[])ProcessBytes(Encoding.Unicode.GetBytes((string)GetSecondaryValue()));
				value = (string)ConcatTwoStrings(value, secondary[3].ToString((string)BoxInteger(996)));
				value = (string)ConcatThreeStrings(value, secondary[11].ToString(Resources2.StringTable.GetString(996)), BoxInteger(990));
			}
			else
			{
				byte[] own = (byte[])ProcessBytes(EncodeText(Encoding.Unicode, value));
				value = (string)ConcatTwoStrings(value, own[1].ToString(Resources2.StringTable.GetString(996)));
				value = (string)ConcatThreeStrings(value, own[9].ToString((string)BoxInteger(996)), BoxInteger(990));
			}
			// The closing pair is taken over the whole string and has no separator after it.
			byte[] tail = (byte[])ProcessBytes(((Encoding)GetUnicodeEncoding()).GetBytes(value));
			value = (string)ConcatTwoStrings(value, tail[1].ToString(Resources2.StringTable.GetString(996)));
			value = (string)ConcatTwoStrings(value, tail[9].ToString((string)BoxInteger(996)));
			return value;
		}

		/// <summary>
		/// This mirrors the primary builder but uses SHA-1 for the pending source and two
		/// fallbacks, and the serial number as the fourth source. It yields a different value for
		/// the same flags, so the two must not be merged.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static string BuildSecondaryValue(bool useDependent, bool usePending, bool useCached, bool useSecondary)
		{
			string value = "";
			SetMachineKeyStore(true);
			if (useDependent)
			{
				byte[] dependent = (byte[])ProcessBytes(((Encoding)GetUnicodeEncoding()).GetBytes((string)GetDependentObject()));
				value = (string)ConcatTwoStrings(value, dependent[3].ToString((string)BoxInteger(996)));
				value = (string)ConcatThreeStrings(value, dependent[11].ToString((string)BoxInteger(996)), BoxInteger(990));
			}
			else
			{
				value = (string)BoxInteger(1004);
			}
			if (usePending)
			{
				byte[] pending = Hashing.Sha1Hasher.ComputeHash((byte[])EncodeText(Encoding.Unicode, GetPendingValue()));
				value = (string)ConcatTwoStrings(value, pending[3].ToString((string)BoxInteger(996)));
				value = (string)ConcatThreeStrings(value, pending[11].ToString((string)BoxInteger(996)), BoxInteger(990));
			}
			else
			{
				byte[] own = (byte[])ProcessBytes(EncodeText(GetUnicodeEncoding(), value));
				value = (string)ConcatTwoStrings(value, own[15].ToString((string)BoxInteger(996)));
				value = (string)ConcatThreeStrings(value, own[7].ToString((string)BoxInteger(996)), BoxInteger(990));
			}
			if (useCached)
			{
				byte[] cached = Hashing.Sha1Hasher.ComputeHash((byte[])EncodeText(GetUnicodeEncoding(), GetCachedValue()));
				value = (string)ConcatTwoStrings(value, cached[3].ToString(Resources2.StringTable.GetString(996)));
				value = (string)ConcatThreeStrings(value, cached[11].ToString((string)BoxInteger(996)), BoxInteger(990));
			}
			else
			{
				byte[] own = Hashing.Sha1Hasher.ComputeHash((byte[])EncodeText(GetUnicodeEncoding(), value));
				value = (string)ConcatTwoStrings(value, own[2].ToString((string)BoxInteger(996)));
				value = (string)ConcatThreeStrings(value, own[14].ToString((string)BoxInteger(996)), BoxInteger(990));
			}
			if (useSecondary)
			{
				byte[] serial = (byte[])ProcessBytes(EncodeText(GetUnicodeEncoding(), GetSerialNumber()));
				value = (string)ConcatTwoStrings(value, serial[3].ToString(Resources2.StringTable.GetString(996)));
				value = string.Concat(value, serial[11].ToString((string)BoxInteger(996)), Resources2.StringTable.GetString(990));
			}
			else
			{
				byte[] own = Hashing.Sha1Hasher.ComputeHash((byte[])EncodeText(Encoding.Unicode, value));
				value = (string)ConcatTwoStrings(value, own[1].ToString(Resources2.StringTable.GetString(996)));
				value = string.Concat(value, own[9].ToString((string)BoxInteger(996)), (string)BoxInteger(990));
			}
			byte[] tail = (byte[])ProcessBytes(EncodeText(Encoding.Unicode, value));
			value = (string)ConcatTwoStrings(value, tail[1].ToString((string)BoxInteger(996)));
			value = (string)ConcatTwoStrings(value, tail[9].ToString(Resources2.StringTable.GetString(996)));
			return value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static string ReadDeviceName()
		{
			// The result is cached once per process, including an empty result.
			if (ScratchFlag01)
			{
				return ScratchText01;
			}
			// The flag is set before querying, so a query that throws still caches "" and is never
			// retried.
			ScratchFlag01 = true;
			try
			{
				string text = string.Empty;
				ManagementClass managementClass = new ManagementClass((string)BoxInteger(1018));
				ManagementObjectCollection managementObjectCollection = (ManagementObjectCollection)GetManagementInstances(managementClass);
				ManagementObjectCollection.ManagementObjectEnumerator enumerator = (ManagementObjectCollection.ManagementObjectEnumerator)GetCollectionEnumerator(managementObjectCollection);
				try
				{
					while (MoveNextManagementObject(enumerator))
					{
						ManagementObject item = (ManagementObject)enumerator.Current;
						try
						{
							// Only the first item with a usable value is kept. Rejection filters
							// reset text so the scan goes on to the next item.
							if (text == string.Empty)
							{
								if (GetPropertyData(GetObjectProperties(item), BoxInteger(1052)) == null)
								{
									continue;
								}
								if (GetPropertyValue(GetPropertyData(item.Properties, BoxInteger(1052))) == null)
								{
									continue;
								}
								text = ((PropertyData)GetPropertyData(GetObjectProperties(item), BoxInteger(1052))).Value.ToString();
								if (GetStringLength(text) > 0 && IndexOfSubstring(text, BoxInteger(1078)) >= 0)
								{
									text = "";
								}
								// Only this method applies the upper-cased check on property 1096;
								// the alternate reader omits it.
								if (((PropertyDataCollection)GetObjectProperties(item))[Resources2.StringTable.GetString(1096)] != null
									&& GetPropertyValue(GetPropertyData(item.Properties, Resources2.StringTable.GetString(1096))) != null
									&& IndexOfSubstring(ToUpperCase(item.Properties[(string)BoxInteger(1096)].Value.ToString()), BoxInteger(1118)) >= 0)
								{
									text = "";
								}
								if (GetPropertyData(GetObjectProperties(item), BoxInteger(1140)) != null && ((PropertyData)GetPropertyData(GetObjectProperties(item), BoxInteger(1140))).Value != null)
								{
									if (AreStringsEqual(GetPropertyValue(((PropertyDataCollection)GetObjectProperties(item))[Resources2.StringTable.GetString(1140)]).ToString(), BoxInteger(1170)))
									{
										text = "";
									}
									if (AreStringsEqual(GetPropertyValue(GetPropertyData(GetObjectProperties(item), BoxInteger(1140))).ToString(), BoxInteger(1180)))
									{
										text = "";
									}
								}
								// A non-empty value that passed every filter ends the scan.
								if (text.Length != 0)
								{
									break;
								}
								text = string.Empty;
							}
						}
						catch
						{
						}
					}
				}
				finally
				{
					if (enumerator != null)
					{
						// The enumerator is released even when the scan breaks early.
						DisposeObject(enumerator);
					}
				}
				if (AreStringsEqual(text, string.Empty))
				{
					text = "";
				}
				ScratchText01 = text;
				if (GetStringLength(ScratchText01) > 0)
				{
					// Only the text after the last backslash is kept. Without a backslash the
					// whole string remains, and a trailing backslash leaves "".
					string[] parts = (string[])SplitByChars(ScratchText01, new char[] { '\\' });
					ScratchText01 = parts[parts.Length - 1];
				}
			}
			catch
			{
				ScratchText01 = "";
			}
			return ScratchText01;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static string ReadAlternateDeviceName()
		{
			// Same caching and flag-before-query behaviour as ReadDeviceName, with its own cache
			// slots.
			if (ScratchFlag02)
			{
				return ScratchText02;
			}
			ScratchFlag02 = true;
			try
			{
				string text = string.Empty;
				ManagementClass managementClass = new ManagementClass((string)BoxInteger(1018));
				ManagementObjectCollection managementObjectCollection = (ManagementObjectCollection)GetManagementInstances(managementClass);
				ManagementObjectCollection.ManagementObjectEnumerator enumerator = managementObjectCollection.GetEnumerator();
				try
				{
					while (enumerator.MoveNext())
					{
						ManagementObject item = (ManagementObject)GetCurrentObject(enumerator);
						try
						{
							// Same scan as ReadDeviceName without the property 1096 filter, so the
							// two can return different names on one machine.
							if (text == string.Empty)
							{
								if (GetPropertyData(item.Properties, Resources2.StringTable.GetString(1052)) == null)
								{
									continue;
								}
								if (((PropertyData)GetPropertyData(GetObjectProperties(item), BoxInteger(1052))).Value == null)
								{
									continue;
								}
								text = GetPropertyValue(((PropertyDataCollection)GetObjectProperties(item))[(string)BoxInteger(1052)]).ToString();
								if (GetStringLength(text) > 0 && IndexOfSubstring(text, BoxInteger(1078)) >= 0)
								{
									text = "";
								}
								if (GetPropertyData(item.Properties, BoxInteger(1140)) != null && ((PropertyData)GetPropertyData(GetObjectProperties(item), BoxInteger(1140))).Value != null)
								{
									if (GetPropertyValue(GetPropertyData(GetObjectProperties(item), BoxInteger(1140))).ToString() == Resources2.StringTable.GetString(1170))
									{
										text = "";
									}
									if (AreStringsEqual(GetPropertyValue(((PropertyDataCollection)GetObjectProperties(item))[Resources2.StringTable.GetString(1140)]).ToString(), BoxInteger(1180)))
									{
										text = "";
									}
								}
								if (GetStringLength(text) != 0)
								{
									break;
								}
								text = string.Empty;
							}
						}
						catch
						{
						}
					}
				}
				finally
				{
					if (enumerator != null)
					{
						DisposeObject(enumerator);
					}
				}
				if (AreStringsEqual(text, string.Empty))
				{
					text = "";
				}
				ScratchText02 = text;
				if (ScratchText02.Length > 0)
				{
					// The last backslash segment is kept, as in ReadDeviceName.
					string[] parts = (string[])SplitByChars(ScratchText02, new char[] { '\\' });
					ScratchText02 = parts[parts.Length - 1];
				}
			}
			catch
			{
				ScratchText02 = "";
			}
			return ScratchText02;
		}
	}
}
