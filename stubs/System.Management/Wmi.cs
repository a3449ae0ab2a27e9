// Stand-in for System.Management (WMI), which Mono does not implement, not the real library: only the members
// the product calls, answering the WMI classes and properties it asks for (Win32_Processor, Win32_DiskDrive,
// Win32_PhysicalMedia, Win32_NetworkAdapterConfiguration, Win32_VideoController, Win32_BIOS) from this
// machine's /proc and /sys; a class the machine has nothing for has no instances.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;

namespace System.Management
{
	public class ManagementBaseObject
	{
		internal readonly Dictionary<string, object> Values;

		internal ManagementBaseObject(Dictionary<string, object> values) => Values = values;

		/// <summary>The property's value; null where the instance has none.</summary>
		public object this[string propertyName] => Values.TryGetValue(propertyName, out var value) ? value : null;

		public PropertyDataCollection Properties => new PropertyDataCollection(this);
	}

	public class ManagementObject : ManagementBaseObject
	{
		internal ManagementObject(Dictionary<string, object> values) : base(values)
		{
		}
	}

	public class PropertyData
	{
		internal PropertyData(string name, object value)
		{
			Name = name;
			Value = value;
		}

		public string Name { get; }
		public object Value { get; }
	}

	public class PropertyDataCollection
	{
		private readonly ManagementBaseObject owner;

		internal PropertyDataCollection(ManagementBaseObject owner) => this.owner = owner;

		/// <summary>The property; null where the class has no property of that name.</summary>
		public PropertyData this[string propertyName] => owner.Values.ContainsKey(propertyName) ? new PropertyData(propertyName, owner[propertyName]) : null;
	}

	public class ManagementObjectCollection : IEnumerable, IDisposable
	{
		private readonly List<ManagementObject> items;

		internal ManagementObjectCollection(List<ManagementObject> items) => this.items = items;

		public ManagementObjectEnumerator GetEnumerator() => new ManagementObjectEnumerator(items);

		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

		public void Dispose()
		{
		}

		public class ManagementObjectEnumerator : IEnumerator, IDisposable
		{
			private readonly List<ManagementObject> items;
			private int index = -1;

			internal ManagementObjectEnumerator(List<ManagementObject> items) => this.items = items;

			public ManagementBaseObject Current => items[index];

			object IEnumerator.Current => Current;

			public bool MoveNext() => ++index < items.Count;

			public void Reset() => index = -1;

			public void Dispose()
			{
			}
		}
	}

	public class ManagementClass
	{
		private readonly string className;

		public ManagementClass(string path) => className = path;

		public ManagementObjectCollection GetInstances() => new ManagementObjectCollection(Machine.Instances(className));
	}

	/// <summary>Queries of the form SELECT * FROM &lt;class&gt;.</summary>
	public class ManagementObjectSearcher
	{
		private readonly string className;

		public ManagementObjectSearcher(string queryString) => className = Regex.Match(queryString, @"\bFROM\s+(\w+)", RegexOptions.IgnoreCase).Groups[1].Value;

		public ManagementObjectCollection Get() => new ManagementObjectCollection(Machine.Instances(className));
	}

	internal static class Machine
	{
		public static List<ManagementObject> Instances(string className)
		{
			switch (className.ToLowerInvariant())
			{
				case "win32_processor": return Processors();
				case "win32_diskdrive": return Disks().Select(d => new ManagementObject(d)).ToList();
				case "win32_physicalmedia":
					return Disks().Select(d => new ManagementObject(new Dictionary<string, object> { ["Tag"] = d["DeviceID"], ["SerialNumber"] = d["SerialNumber"] })).ToList();
				case "win32_networkadapterconfiguration": return NetworkAdapters();
				case "win32_videocontroller": return VideoControllers();
				case "win32_bios": return Bios();
				default: throw new ManagementException("Invalid class " + className);
			}
		}

		private static string Read(string path) => File.Exists(path) ? File.ReadAllText(path).Trim() : null;

		private static string NullIfEmpty(string text) => string.IsNullOrEmpty(text) ? null : text;

		/// <summary>From /proc/cpuinfo: x86 gives the CPUID signature and feature bits, ARM the main ID register.</summary>
		private static List<ManagementObject> Processors()
		{
			var cpu = (Read("/proc/cpuinfo") ?? string.Empty).Split('\n').TakeWhile(l => l.Trim().Length > 0)
				.Where(l => l.Contains(':')).GroupBy(l => l.Substring(0, l.IndexOf(':')).Trim())
				.ToDictionary(g => g.Key, g => g.First().Substring(g.First().IndexOf(':') + 1).Trim());
			if (cpu.Count == 0)
				return new List<ManagementObject>();
			int Number(string key) => cpu.TryGetValue(key, out var v) && Regex.IsMatch(v, "^(0x[0-9a-fA-F]+|[0-9]+)$") ? Convert.ToInt32(v, v.StartsWith("0x") ? 16 : 10) : 0;
			string id;
			if (cpu.ContainsKey("CPU implementer"))
				id = $"{Number("CPU implementer"):X2}{Number("CPU variant"):X1}F{Number("CPU part"):X3}{Number("CPU revision"):X1}";
			else
			{
				var family = Number("cpu family");
				var model = Number("model");
				var signature = Number("stepping") | (model & 0xF) << 4 | Math.Min(family, 0xF) << 8 | (model >> 4) << 16 | Math.Max(family - 0xF, 0) << 20;
				var edxFlags = "fpu vme de pse tsc msr pae mce cx8 apic - sep mtrr pge mca cmov pat pse36 pn clflush - dts acpi mmx fxsr sse sse2 ss ht tm ia64 pbe".Split(' ');
				var flags = (cpu.TryGetValue("flags", out var f) ? f : string.Empty).Split(' ');
				var features = edxFlags.Select((name, bit) => flags.Contains(name) ? 1u << bit : 0u).Aggregate(0u, (a, b) => a | b);
				id = $"{features:X8}{signature:X8}";
			}
			var name = cpu.TryGetValue("model name", out var modelName) ? modelName : "ARM processor " + id;
			return new List<ManagementObject> { new ManagementObject(new Dictionary<string, object> { ["Name"] = name, ["ProcessorId"] = id, ["UniqueId"] = null }) };
		}

		/// <summary>Block devices that are hardware (not loop, zram, device-mapper...).</summary>
		private static List<Dictionary<string, object>> Disks()
		{
			var disks = new List<Dictionary<string, object>>();
			foreach (var block in Directory.Exists("/sys/block") ? Directory.GetDirectories("/sys/block").OrderBy(d => d) : Enumerable.Empty<string>())
			{
				var device = Path.Combine(block, "device");
				var target = ResolveLink(block);
				if (!Directory.Exists(device) || target.Contains("/virtual/"))
					continue;
				var usb = target.Contains("/usb");
				var removable = Read(Path.Combine(block, "removable")) == "1";
				var pnp = string.Join("\\", target.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries).Skip(2)).ToUpperInvariant();
				disks.Add(new Dictionary<string, object>
				{
					["DeviceID"] = "/dev/" + Path.GetFileName(block),
					["PNPDeviceID"] = (usb ? "USBSTOR\\" : string.Empty) + pnp,
					["InterfaceType"] = usb ? "USB" : "SCSI",
					["MediaType"] = removable ? "Removable Media" : "Fixed hard disk media",
					["Model"] = NullIfEmpty(Read(Path.Combine(device, "model"))),
					["SerialNumber"] = NullIfEmpty(Read(Path.Combine(device, "serial")) ?? Read(Path.Combine(block, "serial"))),
				});
			}
			return disks;
		}

		[DllImport("libc")]
		private static extern int readlink(string path, byte[] buffer, int size);

		private static string ResolveLink(string path)
		{
			var buffer = new byte[4096];
			var length = readlink(path, buffer, buffer.Length);
			return length <= 0 ? path : Path.GetFullPath(Path.Combine(Path.GetDirectoryName(path), Encoding.UTF8.GetString(buffer, 0, length)));
		}

		/// <summary>Network interfaces but the loopback; IPEnabled when the link is up.</summary>
		private static List<ManagementObject> NetworkAdapters()
		{
			var adapters = new List<ManagementObject>();
			foreach (var net in Directory.Exists("/sys/class/net") ? Directory.GetDirectories("/sys/class/net").OrderBy(d => d) : Enumerable.Empty<string>())
			{
				if (Path.GetFileName(net) == "lo")
					continue;
				var mac = Read(Path.Combine(net, "address"))?.ToUpperInvariant();
				adapters.Add(new ManagementObject(new Dictionary<string, object>
				{
					["Description"] = Path.GetFileName(net),
					["MacAddress"] = mac == null || mac.Trim('0', ':').Length == 0 ? null : mac,
					["IPEnabled"] = Read(Path.Combine(net, "operstate")) == "up",
				}));
			}
			return adapters;
		}

		/// <summary>PCI display controllers (class 0x03xxxx).</summary>
		private static List<ManagementObject> VideoControllers()
		{
			var pci = "/sys/bus/pci/devices";
			return (Directory.Exists(pci) ? Directory.GetDirectories(pci) : new string[0])
				.Where(d => (Read(Path.Combine(d, "class")) ?? string.Empty).StartsWith("0x03"))
				.Select(d => new ManagementObject(new Dictionary<string, object>
				{
					["Name"] = $"PCI display controller {Read(Path.Combine(d, "vendor"))}:{Read(Path.Combine(d, "device"))}"
				})).ToList();
		}

		/// <summary>From /sys/class/dmi/id (the serial number only where it is readable).</summary>
		private static List<ManagementObject> Bios()
		{
			var dmi = "/sys/class/dmi/id";
			var version = Read(Path.Combine(dmi, "bios_version"));
			if (version == null)
				return new List<ManagementObject>();
			return new List<ManagementObject>
			{
				new ManagementObject(new Dictionary<string, object>
				{
					["Name"] = (Read(Path.Combine(dmi, "bios_vendor")) + " " + version).Trim(),
					["Version"] = version,
					["SerialNumber"] = NullIfEmpty(Read(Path.Combine(dmi, "product_serial"))),
				})
			};
		}
	}

	public class ManagementException : Exception
	{
		public ManagementException(string message) : base(message)
		{
		}
	}
}
