using UnityEngine;
using System;
using System.IO;
using System.Xml.Serialization;

/// <summary>
/// Keeps one object of type T in an xml file under Application.persistentDataPath (the card lock
/// list "&lt;server&gt;&lt;role&gt;Lock.xml", the pending payment order "168Order.xml"), written and read
/// with XmlSerializer.
/// </summary>
public static class GXmlSaveLoad<T>
{
	/// <summary>
	/// The object kept in fileName, or default(T) when the file is missing or cannot be read: null
	/// for a list (the caller then starts an empty one), an empty record for a struct.
	/// </summary>
	public static T LoadXml(string fileName)
	{
		string path = GetPath(fileName);
		if (!File.Exists(path))
		{
			return default(T);
		}
		try
		{
			using (FileStream fs = File.OpenRead(path))
			{
				XmlSerializer serializer = new XmlSerializer(typeof(T));
				return (T)serializer.Deserialize(fs);
			}
		}
		catch (Exception e)
		{
			D.log("GXmlSaveLoad LoadXml error : " + fileName + " " + e.Message);
			return default(T);
		}
	}

	/// <summary>Writes data to fileName, replacing what was there.</summary>
	public static void SaveXML(string fileName, T data)
	{
		using (FileStream fs = File.Create(GetPath(fileName)))
		{
			XmlSerializer serializer = new XmlSerializer(typeof(T));
			serializer.Serialize(fs, data);
		}
	}

	/// <summary>Removes fileName if it exists.</summary>
	public static void DeleteXML(string fileName)
	{
		string path = GetPath(fileName);
		if (File.Exists(path))
		{
			File.Delete(path);
		}
	}

	private static string GetPath(string fileName)
	{
		return Path.Combine(Application.persistentDataPath, fileName);
	}
}
