using System;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// A class that inherits from ISaverLoader is
/// a resource of save and load operations.
/// Define save and load methods according to your save format.
/// </summary>
internal class BinarySaverLoader : ISaverLoader
{
	public object Read(string from, Type type, out string message)
	{
		object loadedData = null;

		message = string.Empty;
		FileStream stream = null;
		try
		{
			stream = File.Open(from, FileMode.Open);
			BinaryFormatter formatter = new BinaryFormatter();
			formatter.Binder = new SaveTypeBinder(type);
			loadedData = formatter.Deserialize(stream);
		}
		catch (Exception e)
		{
			message = e.ToString();
		}
		finally
		{
			if (stream != null) stream.Close();
		}

		return loadedData;
	}

	public bool Write(string to, Type type, object data, out string message)
	{
		bool success = false;
		message = string.Empty;
		FileStream stream = null;
		try
		{
			stream = File.Create(to);
			BinaryFormatter formatter = new BinaryFormatter();
			formatter.Serialize(stream, data);
			success = true;
		}
		catch (Exception e)
		{
			message = e.ToString();
		}
		finally
		{
			if (stream != null) stream.Close();
		}
		return success;
	}

	/// <summary>
	/// Only lets save data types, primitives and generic collections be deserialized.
	/// </summary>
	sealed class SaveTypeBinder : SerializationBinder
	{
		readonly Assembly allowedAssembly;

		public SaveTypeBinder(Type rootType)
		{
			allowedAssembly = rootType != null ? rootType.Assembly : null;
		}

		public override Type BindToType(string assemblyName, string typeName)
		{
			Type resolved = Type.GetType(typeName + ", " + assemblyName, false);
			if (resolved == null || !IsAllowed(resolved))
				throw new SerializationException("Type not allowed in save data: " + typeName);
			return resolved;
		}

		bool IsAllowed(Type t)
		{
			if (t.IsArray) return IsAllowed(t.GetElementType());
			if (typeof(Delegate).IsAssignableFrom(t)) return false;
			if (t.IsGenericType)
			{
				foreach (Type arg in t.GetGenericArguments())
					if (!IsAllowed(arg)) return false;
				t = t.GetGenericTypeDefinition();
			}
			if (allowedAssembly != null && t.Assembly == allowedAssembly) return true;
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal) || t == typeof(DateTime) || t == typeof(Guid)) return true;
			return t.Namespace == "System.Collections.Generic" && t.Assembly == typeof(object).Assembly;
		}
	}
}


internal class JsonSaverLoader : ISaverLoader
{
	public object Read(string from, Type type, out string message)
	{
		object loadedData = null;
		message = string.Empty;

		try
		{
			string json = File.ReadAllText(from);
			loadedData = JsonUtility.FromJson(json, type);
		}
		catch (Exception e)
		{
			message = e.ToString();
		}

		return loadedData;
	}

	public bool Write(string to, Type type, object data, out string message)
	{
		bool success = false;
		message = string.Empty;

		try
		{
			string json = JsonUtility.ToJson(data, true);
			File.WriteAllText(to, json);
			success = true;
		}
		catch (Exception e)
		{
			message = e.ToString();
		}

		return success;
	}
}


/// <summary>
/// If a save data controller inherits from this class,
/// this will be saved by save system.
/// </summary>
[Serializable]
public abstract class SaveController
{
	[NonSerialized] Action OnSaveRequested;

	public void SetSaveRequestedListener(Action listener)
	{
		OnSaveRequested = listener;
	}
	/// <summary>
	/// Invoking this, data will be saved by save system.
	/// </summary>
	public void SaveRequest()
	{
		OnSaveRequested();
	}
}


/// <summary>
/// Manages save & load resources.
/// The save and load resources will be changed according to Init method.
/// Call Init method before save and load operations executed.
/// </summary>
public class SaveMaster
{
	Type saveType;
	ISaverLoader saver;

	/// <summary>
	/// Use this method for set save type and save format.
	/// </summary>
	/// 
	/// <param name="type">This is class type of all save data.
	/// All save data stores are instances of this type.</param>
	/// 
	/// <param name="format">Do not forget this parameter.</param>
	public void Init(Type type, SaveFormat format)
	{
		saveType = type;
		switch (format)
		{
			case SaveFormat.Binary:
				saver = new BinarySaverLoader();
				break;
			case SaveFormat.XML:
				saver = new XmlSaverLoader();
				break;
			case SaveFormat.JSON:
				saver = new JsonSaverLoader();
				break;
			default:
				throw new NotImplementedException("unknown safe format " + format);
		}
	}
	/// <summary>
	/// Call Load () to access corresponding file of this SaveData.
	/// It returns stored save data.
	/// </summary>
	/// 
	/// <returns>This will returns save data of file path. It will contain all of saved class members.</returns>
	public object Load(string filename)
	{
		string message;
		object savedData = saver.Read(filename, saveType, out message);
		if (savedData == null) Debug.LogWarning(message);

		else if (saveType.IsInstanceOfType(savedData)) return savedData;

		else Debug.LogWarning("Loaded ISaveData is not of Save Type: " + saveType);
		return null;
	}
	/// <summary>
	/// Call Save (), it will save current class members.
	/// </summary>
	/// 
	/// <param name="data">The save data that will be saved.</param>

	public void Save(string filename, object data)
	{
		string message;
		bool success = saver.Write(filename, saveType, data, out message);
		if (!success) Debug.LogWarning(message);
	}


}



internal class XmlSaverLoader : ISaverLoader
{
	public object Read(string from, Type type, out string message)
	{
		object loadedData = null;

		message = string.Empty;
		TextReader stream = null;
		try
		{
			stream = new StreamReader(from);
			XmlSerializer formatter = new XmlSerializer(type);
			XmlReader reader = XmlReader.Create(stream, new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null });
			loadedData = formatter.Deserialize(reader);
		}
		catch (Exception e)
		{
			message = e.ToString();
		}
		finally
		{
			if (stream != null) stream.Close();
		}

		return loadedData;
	}

	public bool Write(string to, Type type, object data, out string message)
	{
		bool success = false;
		message = string.Empty;

		TextWriter stream = null;
		try
		{
			stream = new StreamWriter(to, false);
			XmlSerializer formatter = new XmlSerializer(type);
			formatter.Serialize(stream, data);
			success = true;
		}
		catch (Exception e)
		{
			message = e.ToString();
		}
		finally
		{
			if (stream != null) stream.Close();
		}

		return success;
	}
}
