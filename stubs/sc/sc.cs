// Stand-in for Windows' sc.exe: only "sc delete <name>", which deletes the service's key from the
// service database, HKLM\SYSTEM\CurrentControlSet\Services.
using System;
using Microsoft.Win32;

static class Sc
{
	static int Main(string[] args)
	{
		if(args.Length!=2||args[0]!="delete")
		{
			Console.Error.WriteLine("Usage: sc delete <name>");
			return 1;
		}
		using(RegistryKey services=Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Services",true))
		{
			if(services.OpenSubKey(args[1])==null)
			{
				Console.Error.WriteLine("[SC] OpenService FAILED 1060: The specified service does not exist as an installed service.");
				return 1060;
			}
			services.DeleteSubKeyTree(args[1]);
		}
		Console.WriteLine("[SC] DeleteService SUCCESS");
		return 0;
	}
}
