using System;

public enum SaveFormat
{
	Binary,
	XML,
	JSON
}

// Reads and writes one save file in one format.
public interface ISaverLoader
{
	object Read(string from, Type type, out string message);
	bool Write(string to, Type type, object data, out string message);
}
