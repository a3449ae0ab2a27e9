/*
 * Keeps process-wide licensing state in static fields of a partial class, each read and written
 * through a get/set pair, and resets that state to fixed defaults both in the static constructor
 * and in RunStartupSequence. Four handler lists (status changed, expired, validation failed,
 * activation completed) live in static delegate fields and are updated with lock-free
 * compare-and-swap loops. The other methods forward work elsewhere: loading a file and passing its
 * bytes to ProtectBuffer, reading or comparing a stored key, checking key format, and building a
 * token from four flags through HardwareInfo.HardwareProbe. Because the static constructor calls
 * GetCurrentTime, LookupString and StartMonitoring, those calls run before any other use of the
 * class.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.IO;
using System.ServiceModel;
using System.Management;
using System.Security.Cryptography;
using System.Threading;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Net.Security;
using Microsoft.Win32;
using System.Security.Cryptography.X509Certificates;
using Global;

namespace Licensing2
{
partial class LicenseManager2
	{
		/// <summary>
		/// In the shown code this flag changes only through SetIsLicensed or the two reset
		/// routines, and none of the setters validates its input.
		/// </summary>
		private static bool isLicensed = false;

		/// <summary>
		/// NoInlining stops the JIT from inlining the accessor, so every read or write stays a real
		/// method call.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool GetIsLicensed() { return isLicensed; }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetIsLicensed(bool value) { isLicensed = value; }

		private static bool isTrialExpired = false;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool GetIsTrialExpired() { return isTrialExpired; }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetIsTrialExpired(bool value) { isTrialExpired = value; }

		private static bool isTamperDetected = false;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool GetIsTamperDetected() { return isTamperDetected; }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetIsTamperDetected(bool value) { isTamperDetected = value; }

		private static bool isOfflineMode = false;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool GetIsOfflineMode() { return isOfflineMode; }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetIsOfflineMode(bool value) { isOfflineMode = value; }

		private static bool isDebugging = false;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool GetIsDebugging() { return isDebugging; }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetIsDebugging(bool value) { isDebugging = value; }

		private static bool isRemoteCheckPending = false;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool GetIsRemoteCheckPending() { return isRemoteCheckPending; }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetIsRemoteCheckPending(bool value) { isRemoteCheckPending = value; }

		/// <summary>
		/// A plain int with no bounds; SetFailureCount accepts any value, including negative ones.
		/// </summary>
		private static int failureCount = 0;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static int GetFailureCount() { return failureCount; }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetFailureCount(int value) { failureCount = value; }

		private static int retryCount = 0;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static int GetRetryCount() { return retryCount; }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetRetryCount(int value) { retryCount = value; }

		/// <summary>
		/// Starts as an empty string, but the static constructor overwrites it with
		/// LookupString(5762); RunStartupSequence does not reset it, so a value set earlier
		/// survives that call.
		/// </summary>
		private static string licenseKeySource = "";

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string GetLicenseKeySource() { return licenseKeySource; }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetLicenseKeySource(string value) { licenseKeySource = value; }

		private static string hardwareId = "";

		/// <summary>
		/// Unlike the other fields, the hardware ID is exposed as a property rather than a get/set
		/// pair; pendingChecks is declared at the end of this same line.
		/// </summary>
		public static string License_HardwareID { [MethodImpl(MethodImplOptions.NoInlining)] get { return hardwareId; } [MethodImpl(MethodImplOptions.NoInlining)] set { hardwareId = value; } } private static int pendingChecks = 0;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static int GetPendingChecks() { return pendingChecks; }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetPendingChecks(int value) { pendingChecks = value; }

		private static int activationAttempts = 0;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static int GetActivationAttempts() { return activationAttempts; }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetActivationAttempts(int value) { activationAttempts = value; }

		/// <summary>
		/// Starts at 1 and is set back to 1 by both reset routines; no unit is attached to it here.
		/// </summary>
		private static int checkInterval = 1;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static int GetCheckInterval() { return checkInterval; }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetCheckInterval(int value) { checkInterval = value; }

		/// <summary>
		/// Trial_Days is the default edition after each reset.
		/// </summary>
		private static Licensing3.ItemKind licenseEdition = Licensing3.ItemKind.Trial_Days;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Licensing3.ItemKind GetLicenseEdition() { return licenseEdition; }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetLicenseEdition(Licensing3.ItemKind value) { licenseEdition = value; }

		/// <summary>
		/// The initializer runs first, then the static constructor overwrites it through
		/// GetCurrentTime, so the stored value is local time, not UTC.
		/// </summary>
		private static DateTime lastCheckTime = DateTime.Now;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static DateTime GetLastCheckTime() { return lastCheckTime; }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetLastCheckTime(DateTime value) { lastCheckTime = value; }

		/// <summary>
		/// GetLicenseCache hands out the live list, so callers that change it change shared state;
		/// a reset swaps in a new list, and references taken earlier keep pointing at the old one.
		/// </summary>
		private static SortedList licenseCache = new SortedList();

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static SortedList GetLicenseCache() { return licenseCache; }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetLicenseCache(SortedList value) { licenseCache = value; }

		/// <summary>
		/// An empty array rather than null, so callers can read Length without a null check after
		/// any reset.
		/// </summary>
		private static byte[] licenseData = new byte[0];

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static byte[] GetLicenseData() { return licenseData; }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetLicenseData(byte[] value) { licenseData = value; }

		/// <summary>
		/// The arguments are reordered: (first, second, third, fourth) reach CreateLicenseToken as
		/// (second, fourth, first, third); for example, BuildLicenseString(true, false, false,
		/// false) arrives with only its third parameter true. The cast throws if the result is not
		/// a string.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string BuildLicenseString(bool first, bool second, bool third, bool fourth) { return (string)LicenseManager2.CreateLicenseToken(second, fourth, first, third); }

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void RunStartupSequence()
		{
			pendingChecks = 1;
			checkInterval = 1;
			licenseEdition = Licensing3.ItemKind.Trial_Days;
			lastCheckTime = LicenseManager2.GetCurrentTime();
			licenseCache = new SortedList();
			licenseData = new byte[0];
			activationAttempts = 0;
			isOfflineMode = false;
			isDebugging = false;
			isTamperDetected = false;
			isRemoteCheckPending = false;
			isLicensed = false;
			isTrialExpired = false;
			failureCount = 0;
			retryCount = 0;
			hardwareId = (string)LicenseManager2.LookupString(5762);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		static LicenseManager2()
		{
			pendingChecks = 1;
			checkInterval = 1;
			licenseEdition = Licensing3.ItemKind.Trial_Days;
			lastCheckTime = LicenseManager2.GetCurrentTime();
			licenseCache = new SortedList();
			licenseData = new byte[0];
			activationAttempts = 0;
			isOfflineMode = false;
			isDebugging = false;
			isTamperDetected = false;
			isRemoteCheckPending = false;
			isLicensed = false;
			isTrialExpired = false;
			failureCount = 0;
			retryCount = 0;
			licenseKeySource = (string)LicenseManager2.LookupString(5762);
			hardwareId = (string)LicenseManager2.LookupString(5762);
			LicenseManager2.StartMonitoring();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object LookupString(int id) { return Resources2.StringTable.sud7a2Kss(id); }

		/// <summary>
		/// Uses local time, so values can jump when the clock or the time zone changes.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static DateTime GetCurrentTime() { return DateTime.Now; }

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool AlwaysTrue() { return true; }

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool AlwaysFalse() { return false; }

		/// <summary>
		/// Delegate.Combine returns the other argument when one is null and throws
		/// ArgumentException if the two delegate types differ; the casts throw if a non-delegate is
		/// passed.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object CombineDelegates(object source, object value) { return Delegate.Combine((Delegate)source, (Delegate)value); }

		/// <summary>
		/// Delegate.Remove drops the last matching occurrence from the invocation list and returns
		/// null once the list is empty; a handler that is not present leaves the list unchanged.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object RemoveDelegate(object source, object value) { return Delegate.Remove((Delegate)source, (Delegate)value); }

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object ReadLicenseKey() { return g7ZUTmcclGqp1QLQeIv.CustomLicenseProvider.bpsHCw0QuO(); }

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool CompareStringValues(object first, object second) { return g7ZUTmcclGqp1QLQeIv.CustomLicenseProvider.bUxHEcig0b((string)first, (string)second); }

		/// <summary>
		/// The cast throws for non-Stream objects, and Length throws NotSupportedException on
		/// streams that cannot seek.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static long GetStreamLength(object stream) { return ((Stream)stream).Length; }

		/// <summary>
		/// A null argument passes the cast as null, and ProtectBuffer then replaces it with a
		/// one-byte buffer.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void ProtectBytes(object data) { LicenseManager2.ProtectBuffer((byte[])data); }

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object CreateLicenseToken(bool first, bool second, bool third, bool fourth) { return HardwareInfo.HardwareProbe.BuildSecondaryValue(first, second, third, fourth); }

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void StartMonitoring()
		{
			Startup.StartupLoader.NoOperation();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private LicenseManager2() { LicenseManager2.StartMonitoring(); }
		private static StatusChangedHandler statusChanged;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void AddStatusChanged(StatusChangedHandler handler)
		{
			StatusChangedHandler current = statusChanged;
			StatusChangedHandler previous;
			do
			{
				previous = current;
				StatusChangedHandler updated = (StatusChangedHandler)LicenseManager2.CombineDelegates(previous, handler);
				current = Interlocked.CompareExchange(ref statusChanged, updated, previous);
			}
			while ((object)current != (object)previous);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void RemoveStatusChanged(StatusChangedHandler handler)
		{
			StatusChangedHandler current = statusChanged;
			StatusChangedHandler previous;
			do
			{
				previous = current;
				StatusChangedHandler updated = (StatusChangedHandler)LicenseManager2.RemoveDelegate(previous, handler);
				current = Interlocked.CompareExchange(ref statusChanged, updated, previous);
			}
			while ((object)current != (object)previous);
		}
		private static ExpiredHandler expired;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void AddExpired(ExpiredHandler handler)
		{
			ExpiredHandler current = expired;
			ExpiredHandler previous;
			do
			{
				previous = current;
				ExpiredHandler updated = (ExpiredHandler)Delegate.Combine(previous, handler);
				current = Interlocked.CompareExchange(ref expired, updated, previous);
			}
			while ((object)current != (object)previous);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void RemoveExpired(ExpiredHandler handler)
		{
			ExpiredHandler current = expired;
			ExpiredHandler previous;
			do
			{
				previous = current;
				ExpiredHandler updated = (ExpiredHandler)LicenseManager2.RemoveDelegate(previous, handler);
				current = Interlocked.CompareExchange(ref expired, updated, previous);
			}
			while ((object)current != (object)previous);
		}
		private static ValidationFailedHandler validationFailed;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void AddValidationFailed(ValidationFailedHandler handler)
		{
			ValidationFailedHandler current = validationFailed;
			ValidationFailedHandler previous;
			do
			{
				previous = current;
				ValidationFailedHandler updated = (ValidationFailedHandler)LicenseManager2.CombineDelegates(previous, handler);
				current = Interlocked.CompareExchange(ref validationFailed, updated, previous);
			}
			while ((object)current != (object)previous);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void RemoveValidationFailed(ValidationFailedHandler handler)
		{
			ValidationFailedHandler current = validationFailed;
			ValidationFailedHandler previous;
			do
			{
				previous = current;
				ValidationFailedHandler updated = (ValidationFailedHandler)LicenseManager2.RemoveDelegate(previous, handler);
				current = Interlocked.CompareExchange(ref validationFailed, updated, previous);
			}
			while ((object)current != (object)previous);
		}
		private static ActivationCompletedHandler activationCompleted;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void AddActivationCompleted(ActivationCompletedHandler handler)
		{
			ActivationCompletedHandler current = activationCompleted;
			ActivationCompletedHandler previous;
			do
			{
				previous = current;
				ActivationCompletedHandler updated = (ActivationCompletedHandler)LicenseManager2.CombineDelegates(previous, handler);
				current = Interlocked.CompareExchange(ref activationCompleted, updated, previous);
			}
			while ((object)current != (object)previous);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void RemoveActivationCompleted(ActivationCompletedHandler handler)
		{
			ActivationCompletedHandler current = activationCompleted;
			ActivationCompletedHandler previous;
			do
			{
				previous = current;
				ActivationCompletedHandler updated = (ActivationCompletedHandler)LicenseManager2.RemoveDelegate(previous, handler);
				current = Interlocked.CompareExchange(ref activationCompleted, updated, previous);
			}
			while ((object)current != (object)previous);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void LoadLicenseFile(string path)
		{
			FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read);
			byte[] bytes = new byte[checked((int)stream.Length)];
			stream.Read(bytes, 0, bytes.Length);
			stream.Close();
			LicenseManager2.ProtectBytes(bytes);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool ValidateKeyFormat(string key) { return g7ZUTmcclGqp1QLQeIv.CustomLicenseProvider.PmhHtdhyrd(key); }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void ProtectBuffer(byte[] data)
		{
			byte[] buffer;

			if (data != null)
			{
				if (data.Length != 0)
				{
					buffer = data;
				}
				else
				{
					buffer = new byte[1];
				}
			}
			else
			{
				buffer = new byte[1];
			}

			new g7ZUTmcclGqp1QLQeIv.CustomLicenseProvider().ydRHx8aiPJ(buffer);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string GetStoredLicense() { return (string)LicenseManager2.ReadLicenseKey(); }
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool CompareKeys(string first, string second) { return LicenseManager2.CompareStringValues(first, second); }
	}
}
