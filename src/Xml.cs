using System.IO;
using System.Xml.Serialization;

/// <summary>
/// XML text of an object as XmlSerializer writes it; the loaders read it back from files.
/// </summary>
internal static class Xml
{
	internal static string Serialize<T>(T value)
	{
		var writer = new StringWriter();
		new XmlSerializer(typeof(T)).Serialize(writer, value);
		return writer.ToString();
	}
}
