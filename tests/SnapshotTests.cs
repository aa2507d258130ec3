/*
 * Tests the saved-snapshot side of the tool. ObjectXMLSerializer must write and read a ServiceList
 * or a Service as an XML document, as binary, or through isolated storage, and Form2 must show a
 * saved file as a list that sorts by the clicked column. The assembly attribute turns off parallel
 * test runs for the whole test assembly, because these tests and the registry tests share
 * machine-wide state such as isolated storage.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using ServiceTuner;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization=true)]

public class SnapshotTests
{
	/// <summary>
	/// A GUID name gives each test its own file, so tests never read one another's output.
	/// </summary>
	static string TempFile()
	{
		return Path.Combine(Path.GetTempPath(),Guid.NewGuid()+".xml");
	}

	static Service NewService(string serviceName,string displayName,string startupType)
	{
		Service service=new Service();
		service.ServiceName=serviceName;
		service.DisplayName=displayName;
		service.StartupType=startupType;
		return service;
	}

	/// <summary>
	/// Turns the form's only ListView into "first column|second column" strings; Single throws if
	/// the form holds no ListView or more than one.
	/// </summary>
	internal static string[] Rows(Form form)
	{
		ListView list=form.Controls.OfType<ListView>().Single();
		return list.Items.Cast<ListViewItem>().Select(item=>item.Text+"|"+item.SubItems[1].Text).ToArray();
	}

	[Fact]
	public void SnapshotViewListsEachServiceAndSortsByClickedColumn()
	{
		ServiceList list=new ServiceList();
		list.Services.Add(NewService("alpha","Alpha","Manual"));
		// With no display name, the row falls back to the service name, as the first assertion
		// shows.
		list.Services.Add(NewService("beta",null,"Automatic"));
		list.Services.Add(NewService("gamma","Gamma","Disabled"));
		string path=TempFile();
		new ObjectXMLSerializer().Save(list,path);

		using(Form2 form=new Form2(path))
		{
			form.Show();
			Assert.Equal(new[]{"Alpha|Manual","beta|Automatic","Gamma|Disabled"},Rows(form));
			ListView view=form.Controls.OfType<ListView>().Single();
			// OnColumnClick is protected, so reflection raises it; clicking column 1 sorts by
			// startup type, giving Automatic, Disabled, Manual.
			typeof(ListView).GetMethod("OnColumnClick",BindingFlags.NonPublic|BindingFlags.Instance)
				.Invoke(view,new object[]{new ColumnClickEventArgs(1)});
			Assert.Equal(new[]{"beta|Automatic","Gamma|Disabled","Alpha|Manual"},Rows(form));
		}
	}

	[Fact]
	public void XmlDocumentRoundTripKeepsServicesAndDate()
	{
		ServiceList list=new ServiceList();
		list.DateTimeValue=new DateTime(2026,12,13,15,30,0);
		list.Services.Add(NewService("alpha","Alpha","Manual"));
		string path=TempFile();
		ObjectXMLSerializer serializer=new ObjectXMLSerializer();
		Assert.True(serializer.Save(list,path,SerializedFormatType.Document));

		ServiceList loaded=(ServiceList)serializer.Load(new ServiceList(),path);
		// Only the day survives the round trip, so the 15:30 time of day reads back as midnight.
		Assert.Equal(new DateTime(2026,12,13),loaded.DateTimeValue);
		Service service=(Service)Assert.Single(loaded.Services);
		Assert.Equal("Alpha",service.DisplayName);
		Assert.Equal("Manual",service.StartupType);
	}

	[Fact]
	public void DocumentWithDoctypeIsRefused()
	{
		string path=TempFile();
		File.WriteAllText(path,"<?xml version=\"1.0\"?><!DOCTYPE ServiceList [<!ENTITY e \"x\">]><ServiceList DateTimeValue=\"2026-12-13\"><Services/></ServiceList>");
		// A document carrying a DOCTYPE is refused: Load throws InvalidOperationException with the
		// XmlException inside.
		Exception error=Assert.Throws<InvalidOperationException>(()=>new ObjectXMLSerializer().Load(new ServiceList(),path));
		Assert.IsType<XmlException>(error.InnerException);
	}

	[Fact]
	public void BinaryRoundTripIgnoresThePassedObject()
	{
		string path=TempFile();
		ObjectXMLSerializer serializer=new ObjectXMLSerializer();
		serializer.Save(NewService("alpha","Alpha","Disabled"),path,SerializedFormatType.Binary);

		// Binary Load is handed null and still returns the saved Service, because the object it
		// gets back comes from the file alone.
		Service loaded=(Service)serializer.Load(null,path,SerializedFormatType.Binary);
		Assert.Equal("alpha",loaded.ServiceName);
		Assert.Equal("Disabled",loaded.StartupType);
	}

	[Fact]
	public void IsolatedStorageRoundTripInBothFormats()
	{
		ObjectXMLSerializer serializer=new ObjectXMLSerializer();
		using(IsolatedStorageFile store=IsolatedStorageFile.GetUserStoreForAssembly())
		{
			foreach(SerializedFormatType format in new[]{SerializedFormatType.Binary,SerializedFormatType.Document})
			{
				// Both formats reuse the same store file name, so each Save overwrites the
				// previous one before it is read back.
				serializer.Save(NewService("alpha","Alpha","Manual"),"service.dat",format,store);
				Service loaded=(Service)serializer.Load(new Service(),"service.dat",format,store);
				Assert.Equal("Alpha",loaded.DisplayName);
			}
		}
	}
}
