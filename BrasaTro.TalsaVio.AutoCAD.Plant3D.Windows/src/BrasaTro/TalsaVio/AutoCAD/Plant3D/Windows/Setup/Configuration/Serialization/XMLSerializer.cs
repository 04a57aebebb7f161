using System;
using System.IO;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace BrasaTro.TalsaVio.AutoCAD.Plant3D.Windows.Setup.Configuration.Serialization
{
	public enum XMLFormat {Binary, Document}

	/// <summary>
	/// Handles all the XML serialization requests.
	/// </summary>
	public static class XMLSerializer
	{
		public static void Save(object objectToSerialize, string filename, bool bBinary)
		{
			if (System.IO.File.Exists(@filename))
				System.IO.File.Delete(@filename);
			
			if (!bBinary)
			{
				System.IO.Stream streamFileXML = null;
				
				try
				{
					streamFileXML = System.IO.File.Open(@filename, FileMode.Create);
					try
					{
                        
						System.Xml.Serialization.XmlSerializer xmlDoc = new System.Xml.Serialization.XmlSerializer(objectToSerialize.GetType());
						xmlDoc.Serialize(streamFileXML, objectToSerialize);
					}
					catch
					{ throw; }
					finally
					{
						if (streamFileXML != null)
							streamFileXML.Dispose();
					}
				}
				catch (System.Exception)
				{ throw; }
				catch
				{ throw; }
			}
			else
			{
				System.IO.Stream streamFileBinary = null;
				
				try
				{
					streamFileBinary = System.IO.File.Open(@filename, System.IO.FileMode.Create);
					try
					{
						System.Runtime.Serialization.Formatters.Binary.BinaryFormatter BF = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
						BF.Serialize(streamFileBinary, objectToSerialize);
					}
					finally
					{
						if (streamFileBinary != null)
							streamFileBinary.Dispose();
					}
				}
				catch (System.Exception)
				{ throw; }
				catch
				{ throw; }
			}
		}
		
		/// <summary>
		/// Opens and de-serializes an object for use
		/// </summary>
		/// <param name="filename">The file to be openned</param>
		/// <param name="objectToSerialize">The object that will result from de-serializing the object</param>
		/// <returns>The de-serialized object</returns>
		/// <remarks> Due to the previous version, the Root Name cannot be reset/used</remarks>
		public static object Open(string filename, object objectToSerialize, out string RootName)
		{			
            System.IO.Stream streamFileXML = null;
			
			try 
			{
				streamFileXML = System.IO.File.Open( @filename, System.IO.FileMode.Open);
				XmlSerializer xmlDoc = new XmlSerializer(objectToSerialize.GetType());

				RootName = "";
				object tempObject = xmlDoc.Deserialize(streamFileXML) ;
				streamFileXML.Close();
				return tempObject;
			}
			catch (SerializationException)
			{
				throw;
			}			
		}

		/// <summary>
		/// Opens and de-serializes an object for use
		/// </summary>
		/// <param name="filename">The file to be openned</param>
		/// <param name="xmlFormat">The format of the file</param>
		/// <param name="objectToSerialize">The object that will result from de-serializing the object</param>
		/// <param name="_fiAccess">What type of Access to use when accessing the file</param>
		/// <returns>The de-serialized object. NULL if fails</returns>
		public static object Open(string filename, XMLFormat xmlFormat, object objectToSerialize, System.IO.FileAccess _fiAccess)
				
		{						
			System.IO.Stream streamFileXML = null;
			try 
			{
                object _objectToSerialize;
				streamFileXML = System.IO.File.Open( @filename, System.IO.FileMode.Open, _fiAccess);
				try
				{
					if (xmlFormat == XMLFormat.Binary)
					{
						System.Runtime.Serialization.Formatters.Binary.BinaryFormatter BF = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
						_objectToSerialize = BF.Deserialize(streamFileXML);
					}
					else
					{
						System.Xml.Serialization.XmlSerializer xmlDoc = new System.Xml.Serialization.XmlSerializer(objectToSerialize.GetType());
						_objectToSerialize = xmlDoc.Deserialize(streamFileXML);
					}
				}
				catch (System.Exception ex)
				{
					_objectToSerialize = null;
					System.Console.WriteLine(ex.Message);
				}
				
				return _objectToSerialize;
			}
			finally
			{
				if (streamFileXML != null)
					streamFileXML.Dispose();
			}
		}
	}
}
