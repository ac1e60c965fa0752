using System;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace TaldeDex
{
	/// <summary>
	/// An int kept masked in memory, so a memory scanner does not find the plain value. It converts
	/// to and from int implicitly (null reads as 0) and is saved as a plain int.
	/// </summary>
	[Serializable]
	public class ProtectedInt : IXmlSerializable
	{
		private int mask;
		private int masked;

		public ProtectedInt() : this(0)
		{
		}

		public ProtectedInt(int value)
		{
			mask = new Random().Next();
			Set(value);
		}

		public int Get()
		{
			return masked ^ mask;
		}

		public void Set(int value)
		{
			masked = value ^ mask;
		}

		public static implicit operator int(ProtectedInt p)
		{
			return p == null ? 0 : p.Get();
		}

		public static implicit operator ProtectedInt(int value)
		{
			return new ProtectedInt(value);
		}

		public XmlSchema GetSchema()
		{
			return null;
		}

		public void ReadXml(XmlReader reader)
		{
			Set(reader.ReadElementContentAsInt());
		}

		public void WriteXml(XmlWriter writer)
		{
			writer.WriteValue(Get());
		}
	}
}
