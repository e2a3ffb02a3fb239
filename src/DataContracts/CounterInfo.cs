/*
 * Describes one counter as a data contract that both the XML serializer and the data contract
 * serializer can write. It holds the counter's ID and Name, the Context pairs that tell counters
 * of the same name apart, the incremental and fixed components of its values, a Valability start
 * and end, whether IDs may be released, and a CurrentValue string. Clone builds a copy that shares
 * no array, component or context object with the source. A caller can therefore change the copy's
 * arrays and their elements without touching the original.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace IDManager.DataContracts
{
    [Serializable()]
    [System.Xml.Serialization.XmlType]
    [System.Runtime.Serialization.DataContract]
    public class CounterInfo
    {
        private int _id;

        /// <summary>
        /// Set by the administration service when the counter is added, one above the highest
        /// stored ID, and kept when the counter is revised, so any value the caller puts here is
        /// overwritten.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [System.Xml.Serialization.XmlElement]
        public int ID
        {
            get { return _id; }
            set { _id = value; }
        }

        private string _Name;

        [System.Runtime.Serialization.DataMember]
        [System.Xml.Serialization.XmlElement]
        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        private NameValuePair[] _Context;

        /// <summary>
        /// Name and value pairs that, together with Name, identify the counter in the store; adding
        /// a second counter with the same name and context is refused.
        /// </summary>
        [System.Xml.Serialization.XmlElement]
        [System.Runtime.Serialization.DataMember]
        public NameValuePair[] Context
        {
            get { return _Context; }
            set { _Context = value; }
        }

        private IncrementalComponent[] _IncrementalComponents;

        /// <summary>
        /// Must hold at least one element to pass the administration checks, each with start and
        /// end values of one kind and a step of at least 1.
        /// </summary>
        [System.Xml.Serialization.XmlElement]
        [System.Runtime.Serialization.DataMember]
        public IncrementalComponent[] IncrementalComponents
        {
            get { return _IncrementalComponents; }
            set { _IncrementalComponents = value; }
        }

        private FixedComponent[] _FixedComponents;

        [System.Runtime.Serialization.DataMember]
        [System.Xml.Serialization.XmlElement]
        public FixedComponent[] FixedComponents
        {
            get { return _FixedComponents; }
            set { _FixedComponents = value; }
        }
        private DateTime _ValabilityStart;

        [System.Xml.Serialization.XmlElement]
        [System.Runtime.Serialization.DataMember]
        public DateTime ValabilityStart
        {
            get { return _ValabilityStart; }
            set { _ValabilityStart = value; }
        }

        private DateTime _ValabilityEnd;

        [System.Runtime.Serialization.DataMember]
        [System.Xml.Serialization.XmlElement]
        public DateTime ValabilityEnd
        {
            get { return _ValabilityEnd; }
            set { _ValabilityEnd = value; }
        }

        private bool _CanReleaseID;

        [System.Xml.Serialization.XmlElement]
        [System.Runtime.Serialization.DataMember]
        public bool CanReleaseID
        {
            get { return _CanReleaseID; }
            set { _CanReleaseID = value; }
        }

        private string _CurrentValue;

        [System.Runtime.Serialization.DataMember]
        [System.Xml.Serialization.XmlElement]
        public string CurrentValue
        {
            get { return _CurrentValue; }
            set { _CurrentValue = value; }
        }

        /// <summary>
        /// Copies each scalar member directly and rebuilds each array with new element objects
        /// whose fields are copied one by one; a null array stays null in the copy. Strings are
        /// shared, which is harmless because they are immutable. A member later added to
        /// CounterInfo or to a component class stays at its default in the copy unless it is also
        /// copied here.
        /// </summary>
        public CounterInfo Clone()
        {
            CounterInfo _new = new CounterInfo();
            _new.CanReleaseID = this.CanReleaseID;

            // Every element's fields are read, so the arrays must not hold null entries when Clone
            // is called.
            if (this.Context != null)
            {
                List<NameValuePair> _contextList = new List<NameValuePair>();
                foreach (NameValuePair context in this.Context)
                {
                    NameValuePair _newContext = new NameValuePair();
                    _newContext.ID = context.ID;
                    _newContext.Name = context.Name;
                    _newContext.Value = context.Value;
                    _contextList.Add(_newContext);
                }
                _new.Context = _contextList.ToArray();
            }

            _new.CurrentValue = this.CurrentValue;

            if (this.FixedComponents != null)
            {
                List<FixedComponent> _fixedList = new List<FixedComponent>();
                foreach (FixedComponent fc in this.FixedComponents)
                {
                    FixedComponent _newFc = new FixedComponent();
                    _newFc.ID = fc.ID;
                    _newFc.Name = fc.Name;
                    _newFc.Value = fc.Value;
                    _newFc.Position = fc.Position;
                    _fixedList.Add(_newFc);
                }
                _new.FixedComponents = _fixedList.ToArray();
            }

            if (this.IncrementalComponents != null)
            {
                List<IncrementalComponent> _incrementalList = new List<IncrementalComponent>();
                foreach (IncrementalComponent inc in this.IncrementalComponents)
                {
                    IncrementalComponent _newInc = new IncrementalComponent();
                    _newInc.ID = inc.ID;
                    _newInc.Name = inc.Name;
                    _newInc.StartValue = inc.StartValue;
                    _newInc.CurrentValue = inc.CurrentValue;
                    _newInc.EndValue = inc.EndValue;
                    _newInc.Step = inc.Step;
                    _newInc.Position = inc.Position;
                    _incrementalList.Add(_newInc);
                }
                _new.IncrementalComponents = _incrementalList.ToArray();
            }
            
            _new.ID = this.ID;            
            _new.Name = this.Name;
            _new.ValabilityEnd = this.ValabilityEnd;
            _new.ValabilityStart = this.ValabilityStart;

            return _new;
        }
    }}
