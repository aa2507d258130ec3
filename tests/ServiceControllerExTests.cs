/*
 * Tests ServiceControllerEx and the live Form2 view against a registry service database that the
 * tests build themselves. xUnit makes a new instance for each test, so the constructor writes
 * three services with Start values 2, 3 and 4, plus one Type 1 driver, before every test. Each
 * test then checks the result in one of three ways: as Form2 list rows, through
 * ServiceControllerEx properties, or by reading the raw Start value back from the registry.
 */
using System;
using System.Linq;
using System.ServiceProcess;
using Microsoft.Win32;
using ServiceTuner;
using Xunit;

// The test command points MONO_REGISTRY_PATH at an empty folder: these services are the whole database.
public class ServiceControllerExTests
{
	const string Services=@"SYSTEM\CurrentControlSet\Services\";

	/// <summary>
	/// Writes every value the code under test reads: Type and Start drive filtering and startup
	/// type, and Description and ImagePath back the Description and ExecutableName properties.
	/// </summary>
	static void AddService(string name,int type,int start,string displayName)
	{
		using(RegistryKey key=Registry.LocalMachine.CreateSubKey(Services+name))
		{
			key.SetValue("Type",type);
			key.SetValue("Start",start);
			key.SetValue("DisplayName",displayName);
			key.SetValue("Description",displayName+" description");
			key.SetValue("ImagePath",name+".exe");
		}
	}

	public ServiceControllerExTests()
	{
		AddService("autosvc",16,2,"Auto Service");
		AddService("manualsvc",32,3,"Manual Service");
		AddService("disabledsvc",16,4,"Disabled Service");
		AddService("diskdrv",1,0,"Disk Driver");
	}

	/// <summary>
	/// A live Form2 lists only services, so the Type 1 driver must not appear; a row reads "display
	/// name|startup type".
	/// </summary>
	[Fact]
	public void LiveViewListsServicesButNotDrivers()
	{
		using(Form2 form=new Form2())
		{
			Assert.Equal("Current startup state of services",form.Text);
			string[] rows=SnapshotTests.Rows(form);
			Assert.Contains("Auto Service|Automatic",rows);
			Assert.Contains("Manual Service|Manual",rows);
			Assert.Contains("Disabled Service|Disabled",rows);
			Assert.DoesNotContain(rows,row=>row.StartsWith("Disk Driver"));
		}
	}

	[Fact]
	public void SettingStartupTypeWritesStartValue()
	{
		// The service is opened by its display name, yet the writes must land on its key,
		// manualsvc.
		ServiceControllerEx service=new ServiceControllerEx("Manual Service");
		foreach(var pair in new[]{Tuple.Create("Automatic",2),Tuple.Create("Auto",2),Tuple.Create("Manual",3),Tuple.Create("Disabled",4)})
		{
			service.StartupType=pair.Item1;
			// Both "Automatic" and "Auto" map to Start 2, while Manual maps to 3 and Disabled to
			// 4.
			Assert.Equal(pair.Item2,Registry.LocalMachine.OpenSubKey(Services+"manualsvc").GetValue("Start"));
		}
		// The setter rejects lower-case "manual" with an exception, so names match exactly.
		Assert.Throws<Exception>(()=>service.StartupType="manual");
	}

	[Fact]
	public void DescriptionAndExecutableAreNullForDrivers()
	{
		ServiceControllerEx service=new ServiceControllerEx("autosvc");
		Assert.Equal("Auto Service description",service.Description);
		Assert.Equal("autosvc.exe",service.ExecutableName);

		ServiceControllerEx driver=new ServiceControllerEx("diskdrv");
		Assert.Null(driver.Description);
		Assert.Null(driver.ExecutableName);
		// A Type 1 driver has Description and ImagePath values, but all three properties still
		// come back null.
		Assert.Null(driver.StartupType);
	}

	[Fact]
	public void UninstallStopsAndDeletesRunningService()
	{
		AddService("doomedsvc",16,2,"Doomed Service");
		// Points SystemRoot at the test output folder, so any path built from it resolves next to
		// the test binaries.
		using(RegistryKey key=Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion"))
		{
			key.SetValue("SystemRoot",AppDomain.CurrentDomain.BaseDirectory);
		}
		ServiceControllerEx service=new ServiceControllerEx("doomedsvc");

		// After uninstalling, the service reads as stopped and its key is gone, so GetServices no
		// longer returns it.
		Assert.Equal("doomedsvc is unisntalled",service.Uninstall());
		Assert.Equal(ServiceControllerStatus.Stopped,service.Status);
		Assert.DoesNotContain(ServiceController.GetServices(),s=>s.ServiceName=="doomedsvc");
	}
}
