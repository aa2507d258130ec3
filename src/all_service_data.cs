/*
 * Defines the XML shape of a saved service list for XmlSerializer: a ServiceList root with a date
 * attribute and a Services element holding one Service element per entry, each field written as an
 * attribute.
 */
using System;
using System.Xml.Serialization;
using System.Collections;
using System.IO.IsolatedStorage;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Schema;
using System.ServiceProcess;
using Microsoft.Win32;


namespace ServiceTuner
{
	[XmlRoot("ServiceList",Namespace="",IsNullable=false)]
	public class ServiceList
	{
		/// <summary>
		/// DataType date keeps only the calendar date, so any time of day is lost across a save and
		/// reload.
		/// </summary>
		[XmlAttribute(DataType="date")]
		public DateTime DateTimeValue;
		

		[XmlArray("Services")]	 
		[XmlArrayItem("Service",typeof(Service))]
		
		public ArrayList Services=new ArrayList();	
	}

	[System.Serializable()]
	public class Service
	{
		[XmlAttribute] 
		public string ServiceName=null;

		[XmlAttribute] 
		public string DisplayName=null;

		[XmlAttribute] 
		public string StartupType=null;

		[XmlAttribute] 
		public string Descrition=null;

		[XmlAttribute] 
		public string ImagePath=null;

		[XmlAttribute] 
		public string Type=null;

		[XmlAttribute] 
		public string DependOnService=null;

		[XmlAttribute] 
		public string ObjectName=null;

		[XmlAttribute] 
		public string ErrorCtrl=null;


		public Service()
		{
		}

	}



	
}
