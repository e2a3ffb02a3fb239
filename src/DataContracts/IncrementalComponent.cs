/*
 * Holds one changing part of a counter's values: its Name and ID, the StartValue and EndValue that
 * bound it, a Step and a Position, and a CurrentValue text. The administration checks require
 * StartValue and EndValue to be non-empty and of one kind, either both made only of letters or
 * both free of letters. They also require the start not to be above the end when compared by
 * StrUtil.StrCom.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace IDManager.DataContracts
{
    [Serializable]
    [System.Runtime.Serialization.DataContract]
    [System.Xml.Serialization.XmlType]
    public class IncrementalComponent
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

        private string _StartValue;

        [System.Xml.Serialization.XmlElement]
        [System.Runtime.Serialization.DataMember]
        public string StartValue
        {
            get { return _StartValue; }
            set { _StartValue = value; }
        }

        private string _EndValue;

        /// <summary>
        /// Shorter strings compare lower under StrCom, so "9" as start and "10" as end pass the
        /// check even though "9" sorts after "1" as text.
        /// </summary>
        [System.Xml.Serialization.XmlElement]
        [System.Runtime.Serialization.DataMember]
        public string EndValue
        {
            get { return _EndValue; }
            set { _EndValue = value; }
        }

        private int _Step;

        /// <summary>
        /// Must be at least 1 for the counter to be accepted.
        /// </summary>
        [System.Xml.Serialization.XmlElement]
        [System.Runtime.Serialization.DataMember]
        public int Step
        {
            get { return _Step; }
            set { _Step = value; }
        }

        private int _Position;

        [System.Xml.Serialization.XmlElement]
        [System.Runtime.Serialization.DataMember]
        public int Position
        {
            get { return _Position; }
            set { _Position = value; }
        }

        private string _CurrentValue;

        [System.Xml.Serialization.XmlElement]
        [System.Runtime.Serialization.DataMember]
        public string CurrentValue
        {
            get { return _CurrentValue; }
            set { _CurrentValue = value; }
        }
    }
}
