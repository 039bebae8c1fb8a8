// Stand-in for the OpenNETCF Smart Device Framework's OpenNETCF.Win32 registry classes:
// hands on to Microsoft.Win32's registry (Mono keeps HKLM in /etc/mono/registry/LocalMachine).
namespace OpenNETCF.Win32
{
	public class Registry
	{
		public static readonly RegistryKey LocalMachine = new RegistryKey(Microsoft.Win32.Registry.LocalMachine);
	}

	public class RegistryKey
	{
		readonly Microsoft.Win32.RegistryKey key;

		internal RegistryKey(Microsoft.Win32.RegistryKey key)
		{
			this.key = key;
		}

		static RegistryKey Wrap(Microsoft.Win32.RegistryKey key)
		{
			return key == null ? null : new RegistryKey(key);
		}

		public RegistryKey OpenSubKey(string name)
		{
			return Wrap(key.OpenSubKey(name));
		}

		public RegistryKey OpenSubKey(string name, bool writable)
		{
			return Wrap(key.OpenSubKey(name, writable));
		}

		public RegistryKey CreateSubKey(string name)
		{
			return Wrap(key.CreateSubKey(name));
		}

		public object GetValue(string name)
		{
			return key.GetValue(name);
		}

		public void SetValue(string name, object value)
		{
			key.SetValue(name, value);
		}
	}
}
