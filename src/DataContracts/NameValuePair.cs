/*
 * A name and value pair with an ID, used as one entry of a counter's Context. CounterInfo.Clone
 * copies all three members into a new pair, and both serializers write each member as an element.
 */
using System;
using System.Xml.Serialization;

namespace IDManager.DataContracts
{
    [Serializable()]
    [System.Xml.Serialization.XmlType]
    [System.Runtime.Serialization.DataContract]
    public class NameValuePair
    {        private int _id;

        [System.Runtime.Serialization.DataMember]
        [XmlElement]
        public int ID
        {
            get { return _id; }
            set { _id = value; }
        }

        private string name;

        [System.Runtime.Serialization.DataMember]
        [XmlElement]
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        private string val;

        [System.Runtime.Serialization.DataMember]
        [XmlElement]
        public string Value
        {
            get { return val; }
            set { val = value; }
        }
    }}
