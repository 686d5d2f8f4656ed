/*
 * Holds the fields every history event shares and implements IHistoryItemEvent. Each property is
 * marked XmlAttribute, so XmlSerializer writes it as an attribute rather than a child element.
 */
using System;
using System.Xml.Serialization;


namespace BrabeRen
{
    public abstract class HistoryItemEventBase : IHistoryItemEvent
    {
        [XmlAttribute]
        public DateTime Time { get; set; }
        [XmlAttribute]
        public byte Info { get; set; }
        [XmlAttribute]
        public ushort State { get; set; }
        [XmlAttribute]
        public double DoseRate { get; set; }
        [XmlAttribute]
        public double Dose { get; set; }
        [XmlAttribute]
        public uint DoseTime { get; set; }
        [XmlAttribute]
        public HistoryEventCode Code { get; set; }
    }
}
