using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace Battle_Royale
{
	// Deep copy of a [Serializable] object graph, private fields included.
	public static class ObjectCopier
	{
		public static T Clone<T>(this T source)
		{
			if (source == null) return default(T);
			var formatter = new BinaryFormatter();
			using (var stream = new MemoryStream())
			{
				formatter.Serialize(stream, source);
				stream.Position = 0;
				return (T)formatter.Deserialize(stream);
			}
		}
	}
}
