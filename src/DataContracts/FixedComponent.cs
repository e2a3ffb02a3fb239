/*
 * Holds one fixed part of a counter's values: an ID, a Name, the Value text and a Position.
 * CounterInfo.Clone copies each of these four members, and none of them is checked when a counter
 * is added or revised.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace IDManager.DataContracts
{
    [Serializable()]
    [System.Runtime.Serialization.DataContract]
    [System.Xml.Serialization.XmlType]
    public class FixedComponent
    {        private int _id;

        [System.Xml.Serialization.XmlElement]
        [System.Runtime.Serialization.DataMember]
        public int ID
        {
            get { return _id; }
            set { _id = value; }
        }

        private string _Name;

        [System.Xml.Serialization.XmlElement]
        [System.Runtime.Serialization.DataMember]
        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        private string _Value;

        [System.Xml.Serialization.XmlElement]
        [System.Runtime.Serialization.DataMember]
        public string Value
        {
            get { return _Value; }
            set { _Value = value; }
        }

        private int _Position;

        /// <summary>
        /// Stored as given; the administration checks never compare it with the positions of other
        /// components.
        /// </summary>
        [System.Xml.Serialization.XmlElement]
        [System.Runtime.Serialization.DataMember]
        public int Position
        {
            get { return _Position; }
            set { _Position = value; }
        }
    }
}
