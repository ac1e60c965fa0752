/*
 * Measures time since a reset and persists it as whole elapsed seconds, not as a timestamp,
 * through both binary serialization and XML. On load, the saved seconds are subtracted from the
 * current time, so time that passes while the state is not loaded is not counted. For example, if
 * the state is saved 50 seconds after a reset and loaded a day later, GetElapsedTime starts at 50
 * seconds.
 */
using System;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;


namespace TaldeDex.Internal
{
    [System.Serializable]
    public class GameplayTime : ISerializable, IXmlSerializable
    {
        private DateTime lastTime;
        public GameplayTime()
        {
            lastTime = DateTime.Now;
        }

        public GameplayTime(SerializationInfo info, StreamingContext context)
        {
            lastTime = DateTime.Now - new TimeSpan(0, 0, (int)info.GetValue("secsFromLastTime", typeof(int)));
        }
        
        public TimeSpan GetElapsedTime()
        {
            return DateTime.Now - lastTime;
        }

        public void ResetTimer()
        {
            lastTime = DateTime.Now;
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The cast truncates, so 50.9 elapsed seconds are saved as 50.
            info.AddValue("secsFromLastTime", (int)((DateTime.Now - lastTime).TotalSeconds), typeof(int));
        }

        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            reader.Read();
            lastTime = DateTime.Now - new TimeSpan(0, 0, reader.ReadElementContentAsInt());
            reader.ReadEndElement();
        }

        public void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("secsFromLastTime");
            writer.WriteValue((int)((DateTime.Now - lastTime).TotalSeconds));
            writer.WriteEndElement();
        }
    }
}
