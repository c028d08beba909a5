/*
 * Persists one object of type T as an XML string under a single key in SecurePlayerPrefs. The
 * constructor loads at once, and Get hands back that loaded instance. Save serializes the given
 * object with XmlSerializer into UTF-8 bytes, turns them into a string, stores it and flushes.
 */
namespace SecPlayerPrefs
{
	using System;
	using System.IO;
	using System.Xml.Serialization;
	using System.Text;
	using System.Xml;

	public class SecureDataManager<T> where T : new()
	{
		private T stats;

		private string key;

		public SecureDataManager(string filename){
			key = filename;
			stats = Load ();
		}

		public T Get(){
			return stats;
		}

		private T Load()
		{
			// A missing key yields a default-constructed T, which the new() constraint permits.
			if (!SecurePlayerPrefs.HasKey (key))
				return new T ();

			string xmlString = SecurePlayerPrefs.GetString(key, string.Empty);

			return DeserializeObject(xmlString);
		}

		/// <summary>
		/// Save does not update the stored field, so Get keeps returning the instance loaded in the
		/// constructor.
		/// </summary>
		public void Save(T stats)
		{
			string xmlString = SerializeObject(stats);

			SecurePlayerPrefs.SetString (key, xmlString);

			SecurePlayerPrefs.Save ();
		}

		private string SerializeObject(T pObject)
		{
			MemoryStream memoryStream = new MemoryStream();
			XmlSerializer xs = new XmlSerializer(typeof(T));
			XmlTextWriter xmlTextWriter = new XmlTextWriter(memoryStream, Encoding.UTF8);
			xs.Serialize(xmlTextWriter, pObject);
			// ToArray copies the whole written buffer regardless of the stream position.
			memoryStream = (MemoryStream)xmlTextWriter.BaseStream;
			return UTF8ByteArrayToString(memoryStream.ToArray());
		}

		private T DeserializeObject(string pXmlizedString)
		{
			XmlSerializer xs = new XmlSerializer(typeof(T));
			MemoryStream memoryStream = new MemoryStream(StringToUTF8ByteArray(pXmlizedString));
			return (T)xs.Deserialize(memoryStream);
		}

		private static String UTF8ByteArrayToString(Byte[] characters)
		{
			UTF8Encoding encoding = new UTF8Encoding();
			return encoding.GetString(characters);
		}
		private static Byte[] StringToUTF8ByteArray(String pXmlString)
		{
			UTF8Encoding encoding = new UTF8Encoding();
			return encoding.GetBytes(pXmlString);
		}
	}
}
