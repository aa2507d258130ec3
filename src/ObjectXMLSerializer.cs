using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.IO.IsolatedStorage;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Schema;


namespace ServiceTuner
{
	// This is a class for dealing with XML file.
	public class ObjectXMLSerializer
	{
		public ObjectXMLSerializer()
		{			
		}


		//Loading and saving:
		public virtual  object Load (object ObjectToLoad,string XMLFilePathName)
		{
			// Overloads without a format argument always use XML. The passed object must be
			// non-null because its runtime type picks the XmlSerializer; the deserialized object
			// replaces it.
			return  LoadFromDocumentFormat(ObjectToLoad,XMLFilePathName,null);
		}

		public virtual  object Load (object ObjectToLoad,string XMLFilePathName,SerializedFormatType SerializedFormat) 
		{
			// Any value other than Binary, including undefined enum values, falls back to XML.
			switch (SerializedFormat)
			{
				case SerializedFormatType.Binary:
					ObjectToLoad=LoadFromBinaryFormat(ObjectToLoad,XMLFilePathName,null);
					break;
				case SerializedFormatType.Document:
				default:
					ObjectToLoad=LoadFromDocumentFormat(ObjectToLoad,XMLFilePathName,null);
					break;
			}
			return  ObjectToLoad;
		}

		public virtual  object Load (object ObjectToLoad,string XMLFilePathName,SerializedFormatType SerializedFormat,IsolatedStorageFile isolatedStorageFolder) 
		{
			switch (SerializedFormat)
			{
				case SerializedFormatType.Binary:
					ObjectToLoad=LoadFromBinaryFormat(ObjectToLoad,XMLFilePathName,isolatedStorageFolder);
					break;
				case SerializedFormatType.Document:
				default:
					ObjectToLoad=LoadFromDocumentFormat(ObjectToLoad,XMLFilePathName,isolatedStorageFolder);
					break;
			}
			return  ObjectToLoad;
		}

		public virtual  object Load (object ObjectToLoad,string XMLFilePathName,IsolatedStorageFile isolatedStorageFolder)
		{
			return  LoadFromDocumentFormat(ObjectToLoad,XMLFilePathName,isolatedStorageFolder);
		}

		#region Loading Private Methods

		/// <summary>
		/// This method loads the specified file into the specified object
		/// using the .NET serialization tools
		/// </summary>
		/// <param name="ObjectToLoad">Object to deserialize the file into</param>
		/// <param name="XMLFilePathName">Fully qualified name and path of the file to load into the object</param>
		/// <param name="isolatedStorageFolder"></param>
		/// <returns>Loaded version of object</returns>
		private  object LoadFromBinaryFormat (object ObjectToLoad,string XMLFilePathName, IsolatedStorageFile isolatedStorageFolder)
		{
			FileStream  streamObjectToLoad=null;
			try
			{
				BinaryFormatter  formatterBinary=new BinaryFormatter();
				if(isolatedStorageFolder==null) 
				{
					//Create load file stream from NOT isolated storage
					streamObjectToLoad=new FileStream(XMLFilePathName,FileMode.Open);
				}
				else
				{
					//Create load file stream from isolated storage
					streamObjectToLoad=new IsolatedStorageFileStream(XMLFilePathName,FileMode.Open,isolatedStorageFolder);
				}
				// The type comes from the stream itself, so ObjectToLoad is ignored here and may
				// be null; the file must be one written by BinaryFormatter.
				ObjectToLoad = formatterBinary.Deserialize(streamObjectToLoad);
			}
			finally
			{
				//Clean up memory for IO operation
				if(streamObjectToLoad!=null)
				{
					// The stream is closed even when deserializing throws; the exception still
					// reaches the caller.
					streamObjectToLoad.Close();
				}
			}
			return  ObjectToLoad;
		}


		/// <summary>
		/// This method loads the specified file into the specified object
		/// using the .NET serialization tools
		/// </summary>
		/// <param name="ObjectToLoad">Object to deserialize the file into</param>
		/// <param name="XMLFilePathName">Fully qualified name and path of the file to load into the object</param>
		/// <param name="isolatedStorageFolder"></param>
		/// <returns>Loaded version of object</returns>
		private  object LoadFromDocumentFormat(object ObjectToLoad,string XMLFilePathName, IsolatedStorageFile isolatedStorageFolder) 
		{
			// Create load file stream
			System.IO.TextReader  readerXML=null;
			try
			{
				// Get the type of object to serialize from ObjectToLoad
				Type  typeObjectToLoad=ObjectToLoad.GetType();
				// Create XML Serialization object
				XmlSerializer  serializerXml = new XmlSerializer(typeObjectToLoad);

				if(isolatedStorageFolder==null)
				{
					//Create load file stream from NOT isolated storage
					readerXML = new System.IO.StreamReader(XMLFilePathName);
				}
				else
				{
					//Create load file stream from isolated storage
					readerXML = new System.IO.StreamReader(new IsolatedStorageFileStream
						(XMLFilePathName, FileMode.Open,isolatedStorageFolder )); 
				}
				// Do not process DTDs or resolve external entities
				XmlReaderSettings  settingsXml = new XmlReaderSettings();
				// A document with a DOCTYPE fails with an XmlException instead of loading, and
				// nothing outside the file is fetched.
				settingsXml.DtdProcessing = DtdProcessing.Prohibit;
				settingsXml.XmlResolver = null;
				// convert file to object
				ObjectToLoad = serializerXml.Deserialize(XmlReader.Create(readerXML, settingsXml));
			}
			finally
			{
				// Clean up memory for IO operation
				if(readerXML!=null)
				{
					// Closing the StreamReader also closes the isolated storage stream it wraps.
					readerXML.Close();
				}
			}
			return  ObjectToLoad;
		}

		#endregion

		#region Saving Public Methods

		/// <summary>
		/// Returns true on success; a failure surfaces as an exception, so false is never returned.
		/// </summary>
		public virtual  bool Save (object ObjectToSave,string XMLFilePathName) 
		{
			return  SaveToDocumentFormat(ObjectToSave,XMLFilePathName,null);
		}

		public virtual  bool Save (object ObjectToSave,string XMLFilePathName,SerializedFormatType SerializedFormat) 
		{
			bool  isSaved=false;
			switch (SerializedFormat)
			{
				case SerializedFormatType.Binary:
					isSaved=SaveToBinaryFormat(ObjectToSave,XMLFilePathName,null);
					break;
				case SerializedFormatType.Document:
				default:
					isSaved=SaveToDocumentFormat(ObjectToSave,XMLFilePathName,null);
					break;
			}
			return  isSaved;
		}

		public virtual  bool Save (object ObjectToSave,string XMLFilePathName,SerializedFormatType SerializedFormat,IsolatedStorageFile isolatedStorageFolder) 
		{
			bool  isSaved=false;
			switch (SerializedFormat)
			{
				case SerializedFormatType.Binary:
					isSaved=SaveToBinaryFormat(ObjectToSave,XMLFilePathName,isolatedStorageFolder);
					break;
				case SerializedFormatType.Document:
				default:
					isSaved=SaveToDocumentFormat(ObjectToSave,XMLFilePathName,isolatedStorageFolder);
					break;
			}
			return  isSaved;
		}

		public virtual  bool Save (object ObjectToSave,string XMLFilePathName,IsolatedStorageFile isolatedStorageFolder) 
		{
			return  SaveToDocumentFormat(ObjectToSave,XMLFilePathName,isolatedStorageFolder);
		}

		#endregion

		#region Saving Private Methods

		private bool SaveToDocumentFormat(object ObjectToSave,string XMLFilePathName, IsolatedStorageFile isolatedStorageFolder)  
		{
			// Create save file stream
			System.IO.TextWriter  writerXML=null;
			bool  isSaved=false;
			try
			{
				// Get the type of object to serialize from ObjectToSave
				Type  typeObjectToSave=ObjectToSave.GetType();
				// Create XML Serialization object
				XmlSerializer  serializerXml = new XmlSerializer(typeObjectToSave);

				if(isolatedStorageFolder==null)
				{
					//Create save file stream from NOT isolated storage
					writerXML = new System.IO.StreamWriter(XMLFilePathName);
				}
				else
				{
					//Create save file stream from isolated storage
					writerXML = new System.IO.StreamWriter( new IsolatedStorageFileStream
						(XMLFilePathName, FileMode.Create, isolatedStorageFolder)  );
				}
				// convert object to file
				serializerXml.Serialize(writerXML, ObjectToSave);
				// Set only after Serialize finishes; if it throws, finally closes the writer and
				// the exception propagates.
				isSaved=true;
			}
			finally
			{
				// Clean up memory for IO operation
				if(writerXML!=null)
				{
					writerXML.Close();
				}
			}
			return  isSaved;
		}

		private bool SaveToBinaryFormat(object ObjectToSave,string XMLFilePathName, IsolatedStorageFile isolatedStorageFolder)  
		{
			FileStream  streamObjectToSave=null;
			bool  isSaved=false;
			try
			{
				BinaryFormatter  formatterBinary=new BinaryFormatter();
				if(isolatedStorageFolder==null) 
				{
					//Create save file stream from NOT isolated storage
					streamObjectToSave=new FileStream(XMLFilePathName,FileMode.Create);
				}
				else
				{
					//Create save file stream from isolated storage
					streamObjectToSave=new IsolatedStorageFileStream(XMLFilePathName,FileMode.Create,isolatedStorageFolder);
				}
				formatterBinary.Serialize(streamObjectToSave, ObjectToSave);
				isSaved=true;
			}
			finally
			{
				//Clean up memory for IO operation
				if(streamObjectToSave!=null)
				{
					streamObjectToSave.Close();
				}
			}
			return  isSaved;
		}

		#endregion
	}

	/// <summary>
	/// Binary is 0, so a default or uninitialised SerializedFormatType selects binary, not XML.
	/// </summary>
	public enum SerializedFormatType
	{
		Binary=0,
		Document=1
	}

}
