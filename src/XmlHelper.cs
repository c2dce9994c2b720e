/*
 * Converts objects to and from XML text with XmlSerializer; the overloads without a serializer
 * build one from the object's runtime type or the given type.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

public class XmlHelper
{
	public static string ToXml(object o)
	{
		// Uses o.GetType(), so o must not be null.
		return XmlHelper.ToXml(o, new XmlSerializer(o.GetType()));
	}

	public static string ToXml(object o, XmlSerializer serializer)
	{
		string result;
		using (StringWriter stringWriter = new StringWriter())
		{
			serializer.Serialize(stringWriter, o);
			result = stringWriter.ToString();
		}
		return result;
	}

	/// <summary>
	/// Returns object, so callers cast the result to type; a text that does not parse gives null.
	/// </summary>
	public static object ByXml(string s, Type type)
	{
		return XmlHelper.ByXml(s, type, new XmlSerializer(type));
	}

	public static object ByXml(string s, Type type, XmlSerializer serializer)
	{
		object result;
		// The reader has no XmlResolver, so external resources referenced by the text are not
		// resolved.
		using (StringReader stringReader = new StringReader(s))
		using (XmlReader xmlReader = XmlReader.Create(stringReader, new XmlReaderSettings { XmlResolver = null }))
		{
			try {
				// Deserialize reports bad input as InvalidOperationException; other exception
				// types still propagate.
				result = serializer.Deserialize(xmlReader);
			} catch (InvalidOperationException) {
				result = null;
			}
		}
		return result;
	}
}
