using System;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using HardwareInfo;
using Licensing2;

namespace Licensing3
{
	/// <summary>
	/// Вид лицензии.
	/// </summary>
	public enum ItemKind
	{
		Trial_Days
	}
}

namespace Licensing2
{
	public delegate void StatusChangedHandler();

	public delegate void ExpiredHandler();

	public delegate void ValidationFailedHandler();

	public delegate void ActivationCompletedHandler();

	partial class LicenseManager2
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void RaiseStatusChanged() { statusChanged?.Invoke(); }

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void RaiseValidationFailed() { validationFailed?.Invoke(); }

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void RaiseActivationCompleted() { activationCompleted?.Invoke(); }
	}
}

namespace g7ZUTmcclGqp1QLQeIv
{
	/// <summary>
	/// Проверка файла лицензии: подписанные данные лицензии, проверенные открытым ключом продукта из таблицы строк,
	/// со значением HardwareID, равным идентификатору оборудования этой машины (LicenseManager2.BuildLicenseString).
	/// </summary>
	internal sealed class CustomLicenseProvider
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ydRHx8aiPJ(byte[] data)
		{
			HardwareProbe.LicenseData verifier = new HardwareProbe.LicenseData { KeyProvider = new HardwareProbe.ByteSource((string)LicenseManager2.LookupString(14644)) };
			HardwareProbe.LicenseData license = new HardwareProbe.LicenseData();
			license.LoadSafely(data, true, verifier);
			string hardwareId = LicenseManager2.BuildLicenseString(true, true, true, true);
			string licensedId = license.Values[LicenseManager2.LookupString(15134)] as string;
			bool licensed = licensedId != null && bUxHEcig0b(licensedId, hardwareId);

			LicenseManager2.License_HardwareID = hardwareId;
			LicenseManager2.SetLastCheckTime(LicenseManager2.GetCurrentTime());
			LicenseManager2.SetIsLicensed(licensed);
			if (licensed)
			{
				LicenseManager2.SetLicenseData(data);
				LicenseManager2.SetLicenseKeySource(licensedId);
				LicenseManager2.RaiseActivationCompleted();
			}
			else
			{
				LicenseManager2.SetFailureCount(LicenseManager2.GetFailureCount() + 1);
				LicenseManager2.RaiseValidationFailed();
			}
			LicenseManager2.RaiseStatusChanged();
		}

		/// <summary>Ключ последней принятой лицензии.</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string bpsHCw0QuO() { return LicenseManager2.GetLicenseKeySource(); }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool bUxHEcig0b(string first, string second) { return string.Equals(first?.Trim(), second?.Trim(), StringComparison.OrdinalIgnoreCase); }

		/// <summary>Ключ вида XXXX-XXXX-XXXX-XXXX-XXXX (шестнадцатеричные группы).</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool PmhHtdhyrd(string key) { return key != null && Regex.IsMatch(key, (string)LicenseManager2.LookupString(15158), RegexOptions.IgnoreCase); }
	}
}
