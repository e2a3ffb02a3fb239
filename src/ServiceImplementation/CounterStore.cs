using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Xml.Serialization;
using IDManager.DataContracts;

namespace IDManager.ServiceImplementation
{
    /// <summary>
    /// A stored counter with the IDs released to it, which wait to be handed out again, the first
    /// released first.
    /// </summary>
    [Serializable()]
    [System.Xml.Serialization.XmlType]
    public class StoredCounter
    {
        private CounterInfo _Counter;

        [System.Xml.Serialization.XmlElement]
        public CounterInfo Counter
        {
            get { return _Counter; }
            set { _Counter = value; }
        }

        private List<string> _ReleasedValues = new List<string>();

        [System.Xml.Serialization.XmlElement]
        public List<string> ReleasedValues
        {
            get { return _ReleasedValues; }
            set { _ReleasedValues = value; }
        }
    }

    /// <summary>
    /// Keeps the counters in one XML file, at the path of the CounterStorePath app setting (a
    /// relative path is taken from the working folder). Every call loads the file and every change
    /// saves it, all under one lock, so two calls at once never issue the same ID.
    /// </summary>
    public static class CounterStore
    {
        private static readonly object _lock = new object();
        private static readonly XmlSerializer _serializer = new XmlSerializer(typeof(List<StoredCounter>));

        /// <summary>
        /// Runs action on the stored counters under the lock; when save is true the list it leaves
        /// is written back. A fault thrown by action leaves the file as it was.
        /// </summary>
        public static T Use<T>(bool save, Func<List<StoredCounter>, T> action)
        {
            lock (_lock)
            {
                string path = Path.GetFullPath(ConfigurationManager.AppSettings["CounterStorePath"]);
                List<StoredCounter> counters = new List<StoredCounter>();
                if (File.Exists(path))
                {
                    using (FileStream stream = File.OpenRead(path))
                    {
                        counters = (List<StoredCounter>)_serializer.Deserialize(stream);
                    }
                }
                T result = action(counters);
                if (save)
                {
                    using (FileStream stream = File.Create(path))
                    {
                        _serializer.Serialize(stream, counters);
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// True when every pair of pairs stands in context, by Name and Value; a null array counts
        /// as empty.
        /// </summary>
        public static bool Holds(NameValuePair[] context, NameValuePair[] pairs)
        {
            return (pairs ?? new NameValuePair[0]).All(p => (context ?? new NameValuePair[0]).Any(c => c.Name == p.Name && c.Value == p.Value));
        }

        /// <summary>
        /// True when counter has this name and this context, the contexts compared as sets.
        /// </summary>
        public static bool Matches(CounterInfo counter, string name, NameValuePair[] context)
        {
            return counter.Name == name && Holds(counter.Context, context) && Holds(context, counter.Context);
        }

        /// <summary>
        /// The stored counter with this name and context; CounterDoesntExistException when none.
        /// </summary>
        public static StoredCounter Find(List<StoredCounter> counters, string name, NameValuePair[] context)
        {
            StoredCounter counter = counters.FirstOrDefault(c => Matches(c.Counter, name, context));
            if (counter == null)
            {
                CounterDoesntExistException fault = new CounterDoesntExistException();
                throw new FaultException<CounterDoesntExistException>(fault, fault.ErrorMessage);
            }
            return counter;
        }

        /// <summary>
        /// The fault for a bad argument, with message as detail and reason.
        /// </summary>
        public static FaultException<InvalidParametersException> InvalidParameters(string message)
        {
            return new FaultException<InvalidParametersException>(new InvalidParametersException(message), message);
        }
    }
}
