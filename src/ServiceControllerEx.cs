/*
 * Extends ServiceController with values read straight from the service's key under
 * HKLM\SYSTEM\CurrentControlSet\Services: description, executable path and startup type, which can
 * also be written back. Each getter opens the key by ServiceName, skips entries whose Type is 1 or
 * 2, and closes the key before returning. Failures are not thrown; the getters and Uninstall
 * return the exception text as their result, so an error and a value share the same string type.
 */
using System;
using System.IO;
using System.ServiceProcess;
using Microsoft.Win32;
using System.Diagnostics;



namespace ServiceTuner
{
	public class ServiceControllerEx:ServiceController
	{
		private RegistryKey services_list = Registry.LocalMachine.OpenSubKey (@"SYSTEM\CurrentControlSet\Services");
		


		public ServiceControllerEx()
		{
		}

		public ServiceControllerEx(string name):base(name)
		{

		}

		public ServiceControllerEx(string name, string machineName): base(name, machineName)
		{

		}

		// extends ServiceController class by providing access to service description field
		public string Description 
		{
			// A missing service key or Type value makes a call on null throw, which the catch
			// turns into the returned exception text.
			get
			{
				try
				{
					string desc="";
					RegistryKey subkey = Registry.LocalMachine.OpenSubKey (@"SYSTEM\CurrentControlSet\Services\" + this.ServiceName);

					// filter driver type services
					if((subkey.GetValue ("Description") != null)&&
						(int.Parse(subkey.GetValue("Type").ToString())!=1)&&
						(int.Parse(subkey.GetValue("Type").ToString())!=2))
					{
						desc = subkey.GetValue ("Description").ToString ();
					}
					subkey.Close();

					// An empty description and any driver entry both come back as null, not as an
					// empty string.
					if(desc!="")
					{
						return (desc);
					}
					else
					{
						return(null);
					}



				}
				catch(Exception ex)
				{
					return (ex.ToString());					
				}
			}
		}

		public string StartupType
		{
			get
			{
				try
				{
					string start_value="";
					string start_type="";
					RegistryKey subkey = Registry.LocalMachine.OpenSubKey (@"SYSTEM\CurrentControlSet\Services\" + this.ServiceName);
					if((subkey.GetValue ("Start") != null)&&
						(int.Parse(subkey.GetValue("Type").ToString())!=1)&&
						(int.Parse(subkey.GetValue("Type").ToString())!=2))
					{
						start_value = subkey.GetValue ("Start").ToString ();
					}
					subkey.Close();
					if(start_value!="")
					{

						// Start 2 maps to Automatic, 3 to Manual and 4 to Disabled; any other
						// value, such as 0 or 1, leaves start_type empty, so the getter returns an
						// empty string rather than the null used when Start is absent.
						if(start_value.Equals("2"))
						{
							start_type="Automatic";
						}
						else if(start_value.Equals("3"))
						{
							start_type="Manual";
						}
						else if(start_value.Equals("4"))
						{
							start_type="Disabled";
						}

						return (start_type);
					}
					else
					{
						return (null);
					}


				}
				catch(Exception ex)
				{
					return (ex.ToString());					
				}

			}
			// Accepts Automatic, Manual or Disabled, with Auto as an alias for Automatic; anything
			// else throws before the registry is touched. The key is opened writable, so the
			// caller needs write rights on HKLM. Setting Manual, for example, stores the integer 3
			// as Start.
			set
			{
				if(value=="Auto")
				{
					value="Automatic";
				}
				if((value != "Automatic")&&(value != "Manual") && (value !="Disabled"))
				{

					throw (new Exception("The valid values are Automatic, Manual or Disabled"));

				}

				if(this.ServiceName != null)
				{
					RegistryKey subkey = Registry.LocalMachine.OpenSubKey (@"SYSTEM\CurrentControlSet\Services\" 
						+ this.ServiceName,true);
					int start_value=0;
					if(value=="Automatic")
					{
						start_value=2;
					}
					else if(value=="Manual")
					{
						start_value=3;
					}
					else if(value=="Disabled")
					{
						start_value=4;
					}

					subkey.SetValue("Start",start_value);
					subkey.Close();
				}
			}

		}

		public string ExecutableName
		{
			get
			{
				try
				{
					string exe="";
					RegistryKey subkey = Registry.LocalMachine.OpenSubKey (@"SYSTEM\CurrentControlSet\Services\" + this.ServiceName);
					if((subkey.GetValue ("ImagePath") != null)&&
						(int.Parse(subkey.GetValue("Type").ToString())!=1)&&
						(int.Parse(subkey.GetValue("Type").ToString())!=2))
					{
						exe = subkey.GetValue ("ImagePath").ToString ();
					}
					subkey.Close();

					if(exe!="")
					{
						return (exe);
					}
					else
					{
						return  (null);
					}


				}
				catch(Exception ex)
				{
					return (ex.ToString());					
				}

			}
		}



		// helper method to uninstall service
		// the service is stopped if needed and then deleted by running sc.exe, because
		// .NET1 did NOT provide an official API for uninstalling services

		public string Uninstall()
		{

			// Returns null for drivers and the exception text on failure. The success message is
			// returned once sc.exe has finished; its exit code is not read.

			try
			{	
				RegistryKey subkey = Registry.LocalMachine.OpenSubKey (@"SYSTEM\CurrentControlSet\Services\" + this.ServiceName,true);
				RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion");
				// If the version key cannot be opened, system_root stays empty and sc.exe is
				// looked up as the relative path system32\sc.exe.
				string system_root="";
				if (key != null) 
				{
					system_root = key.GetValue("SystemRoot").ToString();
					key.Close();
				}

				if((int.Parse(subkey.GetValue("Type").ToString())!=1)&&
					(int.Parse(subkey.GetValue("Type").ToString())!=2))
				{
					subkey.Close();

					// A running service is asked to stop first; one that cannot be stopped ends
					// the call with a message and nothing is deleted.
					if(this.Status==ServiceControllerStatus.Running)
					{
						if(this.CanStop)
						{
							this.Stop();
						}
						else
						{
							return ("Service can not be stopped");
						}
					}

					Process uninstall_process = new Process ();
					uninstall_process.StartInfo.UseShellExecute = false;
					uninstall_process.StartInfo.RedirectStandardOutput = true;
					uninstall_process.StartInfo.Arguments="delete \"" + this.ServiceName +"\"";
					uninstall_process.StartInfo.FileName=Path.Combine(system_root,@"system32\sc.exe");
					uninstall_process.StartInfo.CreateNoWindow=true;
					uninstall_process.Start();
					// Reading the redirected output to its end blocks until sc.exe closes it, so
					// the call does not return before the delete command has run.
					uninstall_process.StandardOutput.ReadToEnd();
					uninstall_process.Close();
					return (this.ServiceName + " is unisntalled");
				}
				else
				{
					subkey.Close();
					return (null);
				}
			}
			catch(Exception ex)
			{
				return (ex.ToString());
			}
		}

	}
}
