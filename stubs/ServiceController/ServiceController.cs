// Stand-in for System.ServiceProcess.ServiceController, whose service control manager Mono lacks.
// It reads the service database from the registry key HKLM\SYSTEM\CurrentControlSet\Services and
// keeps a service's status in memory: a service whose Start is 2 is Running until Stop().
using System;
using System.Collections.Generic;
using Microsoft.Win32;

namespace System.ServiceProcess
{
	public enum ServiceControllerStatus
	{
		Stopped=1,
		Running=4
	}

	public class ServiceController
	{
		private const string ServicesKey=@"SYSTEM\CurrentControlSet\Services";
		private string serviceName;
		private string displayName;
		private ServiceControllerStatus status=ServiceControllerStatus.Stopped;

		public ServiceController()
		{
		}

		// The name may be a service name or a display name.
		public ServiceController(string name)
		{
			using(RegistryKey services=Registry.LocalMachine.OpenSubKey(ServicesKey))
			{
				foreach(string subkeyName in services.GetSubKeyNames())
				{
					using(RegistryKey subkey=services.OpenSubKey(subkeyName))
					{
						string display=(string)subkey.GetValue("DisplayName",subkeyName);
						if(string.Equals(subkeyName,name,StringComparison.OrdinalIgnoreCase)||display==name)
						{
							serviceName=subkeyName;
							displayName=display;
							if(Convert.ToInt32(subkey.GetValue("Start",0))==2)
							{
								status=ServiceControllerStatus.Running;
							}
							return;
						}
					}
				}
			}
			throw new InvalidOperationException("Service "+name+" was not found on computer '.'.");
		}

		// Only the local machine's services are known.
		public ServiceController(string name, string machineName):this(name)
		{
		}

		public string ServiceName { get { return serviceName; } }

		public string DisplayName { get { return displayName; } }

		public ServiceControllerStatus Status { get { return status; } }

		public bool CanStop { get { return status==ServiceControllerStatus.Running; } }

		public void Stop()
		{
			status=ServiceControllerStatus.Stopped;
		}

		// Services only: subkeys of Type 1 or 2 are drivers.
		public static ServiceController[] GetServices()
		{
			List<string> names=new List<string>();
			using(RegistryKey key=Registry.LocalMachine.OpenSubKey(ServicesKey))
			{
				foreach(string subkeyName in key.GetSubKeyNames())
				{
					using(RegistryKey subkey=key.OpenSubKey(subkeyName))
					{
						int type=Convert.ToInt32(subkey.GetValue("Type",0));
						if(type!=1&&type!=2)
						{
							names.Add(subkeyName);
						}
					}
				}
			}
			// Built once the key is closed: Mono's registry shares one handle between opened copies of a key.
			return names.ConvertAll(name=>new ServiceController(name)).ToArray();
		}
	}
}
