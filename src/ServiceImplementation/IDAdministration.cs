/*
 * Implements the administration service over a shared list of stored counters reached through
 * CounterStore.Use, and defines the fault detail classes that its operations and the ID service
 * declare. Each detail class carries an ErrorMessage preset to its own text. AddCounter reports a
 * duplicate by throwing a FaultException that wraps such a detail, and bad input is reported by
 * throwing what CounterStore.InvalidParameters returns. Adding and revising validate the incoming
 * counter with Check and reject a name and context pair that another stored counter already has;
 * nullifying removes an entry and GetCounters filters the list.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using System.ServiceModel;
using IDManager.DataContracts;
using IDManager.ServiceContracts;

namespace IDManager.ServiceImplementation
{
    /// <summary>
    /// The fault detail classes are plain serializable types, not Exception subclasses, and travel
    /// as the detail of a FaultException. ErrorMessage starts at the class's fixed text and can be
    /// replaced through the setter or, where one exists, the message constructor.
    /// </summary>
    [Serializable()]
    public class InvalidParametersException
    {
        private string errorMessage = "Invalid parameters !";
        private static string MESSAGE = "Invalid parameters !";

        public string ErrorMessage
        {
            get { return errorMessage; }
            set { errorMessage = value; }
        }
        /// <summary>
        /// With only this constructor the class has no parameterless one, so a message must always
        /// be given.
        /// </summary>
        public InvalidParametersException(string mes)
        {
            errorMessage = mes;
        }
    }

    [Serializable()]
    public class CounterAlreadyExistException
    {
        const string MESSAGE = "Counter Already Exist !";
        private string errorMessage = "Counter Already Exist !";

        public string ErrorMessage
        {
            get { return errorMessage; }
            set { errorMessage = value; }
        }
    }

    [Serializable()]
    public class ReviseCounterException
    {
        private string errorMessage = "Invalid parameters !";
        private static string MESSAGE = "Invalid parameters !";

        public string ErrorMessage
        {
            get { return errorMessage; }
            set { errorMessage = value; }
        }
        public ReviseCounterException(string mes)
        {
            errorMessage = mes;
        }
    }

    [Serializable()]
    public class CounterDoesntExistException
    {
        const string MESSAGE = "Counter Doesnt Exist !";
        private string errorMessage = "Counter Doesnt Exist !";

        public string ErrorMessage
        {
            get { return errorMessage; }
            set { errorMessage = value; }
        }
    }

    [Serializable()]
    public class CounterOverflowException
    {
        const string MESSAGE = "Counter Overflow !";
        private string errorMessage = "Counter Overflow !";

        public string ErrorMessage
        {
            get { return errorMessage; }
            set { errorMessage = value; }
        }
    }

    /// <summary>
    /// Check uses its ErrorMessage as the text of an invalid-parameters fault when a component's
    /// start or end mixes letters with other characters.
    /// </summary>
    [Serializable()]
    public class InvalidIncrementalCompoment
    {
        const string MESSAGE = "Incremental Components can only be numeric or alphabetoc!";
        private string errorMessage = "Incremental Components can only be numeric or alphabetoc!";

        public string ErrorMessage
        {
            get { return errorMessage; }
            set { errorMessage = value; }
        }
    }

    [Serializable()]
    public class CounterExpiredException
    {
        const string MESSAGE = "Counter Expired !";
        private string errorMessage = "Counter Expired !";

        public string ErrorMessage
        {
            get { return errorMessage; }
            set { errorMessage = value; }
        }
    }

    [Serializable()]
    public class InvalidValueException
    {
        const string MESSAGE = "Invalid Value !";
        private string errorMessage = "Invalid Value !";

        public string ErrorMessage
        {
            get { return errorMessage; }
            set { errorMessage = value; }
        }

        public InvalidValueException(string mes)
        {
            errorMessage = mes;
        }

        /// <summary>
        /// Keeps the preset "Invalid Value !" text.
        /// </summary>
        public InvalidValueException()
        {
        }
    }

    [Serializable()]
    public class CounterNotReleasableException
    {
        const string MESSAGE = "Counter Not Releasable !";
        private string errorMessage = "Counter Not Releasable !";

        public string ErrorMessage
        {
            get { return errorMessage; }
            set { errorMessage = value; }
        }
    }

    [Serializable()]
    public class UnknownEntityTypeException
    {
        const string MESSAGE = "Unknown entity type.";
        private string errorMessage = "Unknown entity type.";

        public string ErrorMessage
        {
            get { return errorMessage; }
            set { errorMessage = value; }
        }
    }

    /// <summary>
    /// The administration service: adds, revises, removes and lists the counters of the store.
    /// </summary>
    public class IDAdministration : IIDAdministration
    {
        /// <summary>
        /// Stores counter with the next free ID and returns that ID.
        /// </summary>
        public short AddCounter(CounterInfo counter)
        {
            // Check runs before CounterStore.Use is called, so an invalid counter is refused
            // before the list is reached.
            Check(counter);
            // true is passed by every operation here that changes the list; GetCounters, which
            // only reads, passes false.
            return CounterStore.Use(true, counters =>
            {
                // Name and context together identify a counter, so a second one with both equal is
                // refused with a CounterAlreadyExistException detail carrying its preset message.
                if (counters.Any(c => CounterStore.Matches(c.Counter, counter.Name, counter.Context)))
                {
                    CounterAlreadyExistException fault = new CounterAlreadyExistException();
                    throw new FaultException<CounterAlreadyExistException>(fault, fault.ErrorMessage);
                }
                // IDs run one above the highest stored ID, starting at 1 for an empty store, and
                // any ID set by the caller is overwritten. With IDs 1 and 3 stored the new counter
                // gets 4; if counter 3 is later nullified, the next one added gets 2.
                counter.ID = counters.Count == 0 ? 1 : counters.Max(c => c.Counter.ID) + 1;
                StoredCounter stored = new StoredCounter();
                stored.Counter = counter;
                counters.Add(stored);
                return (short)counter.ID;
            });
        }

        /// <summary>
        /// Replaces the stored counter that oldCounter names with newCounter, keeping its ID.
        /// </summary>
        public void ReviseCounter(CounterInfo newCounter, CounterInfo oldCounter)
        {
            // oldCounter is tested here because its Name and Context are read for the lookup;
            // newCounter is validated by Check inside the Use call.
            if (oldCounter == null)
            {
                throw CounterStore.InvalidParameters("The counter to revise is missing.");
            }
            CounterStore.Use(true, counters =>
            {
                StoredCounter stored = CounterStore.Find(counters, oldCounter.Name, oldCounter.Context);
                Check(newCounter);
                // The counter being revised is left out of the duplicate test, so a revision that
                // keeps the same name and context is accepted.
                if (counters.Any(c => c != stored && CounterStore.Matches(c.Counter, newCounter.Name, newCounter.Context)))
                {
                    throw CounterStore.InvalidParameters("Another counter has that name and context.");
                }
                // The stored entry keeps its ID, but its whole CounterInfo is replaced by
                // newCounter rather than merged, so any member newCounter leaves unset is lost.
                newCounter.ID = stored.Counter.ID;
                stored.Counter = newCounter;
                // The result is discarded; it only gives the lambda a value to return.
                return true;
            });
        }

        /// <summary>
        /// Removes the counter with this name and context from the store, with its released IDs.
        /// </summary>
        public void NullifyCounter(string name, NameValuePair[] context)
        {
            // Only the name is required; context is passed on as given, null included.
            if (string.IsNullOrEmpty(name))
            {
                throw CounterStore.InvalidParameters("The counter's name is missing.");
            }
            // The entry Find returns is taken out of the list, so if it held the highest ID,
            // AddCounter can give that ID out again.
            CounterStore.Use(true, counters => counters.Remove(CounterStore.Find(counters, name, context)));
        }

        /// <summary>
        /// Every counter with this name (any when it is empty) whose context holds each given pair.
        /// </summary>
        public CounterInfo[] GetCounters(string name, NameValuePair[] context)
        {
            // No input is checked: a null or empty name matches every counter, and the context
            // filter is left to CounterStore.Holds.
            return CounterStore.Use(false, counters => counters
                .Select(c => c.Counter)
                .Where(c => (string.IsNullOrEmpty(name) || c.Name == name) && CounterStore.Holds(c.Context, context))
                .ToArray());
        }

        /// <summary>
        /// The checks that a counter must pass to be added or to replace another.
        /// </summary>
        private static void Check(CounterInfo counter)
        {
            // A counter needs a non-empty Name; Context and FixedComponents are not checked at
            // all.
            if (counter == null || string.IsNullOrEmpty(counter.Name))
            {
                throw CounterStore.InvalidParameters("The counter or its name is missing.");
            }
            // At least one incremental component is required.
            if (counter.IncrementalComponents == null || counter.IncrementalComponents.Length == 0)
            {
                throw CounterStore.InvalidParameters("The counter has no incremental component.");
            }
            foreach (IncrementalComponent part in counter.IncrementalComponents)
            {
                if (string.IsNullOrEmpty(part.StartValue) || string.IsNullOrEmpty(part.EndValue))
                {
                    throw CounterStore.InvalidParameters("An incremental component has no start or end value.");
                }
                // GetType returns 0 for a value mixing letters with other characters, and such a
                // value is refused: "A1" fails, while "AA" and "10" pass.
                int type = StrUtil.GetType(part.StartValue);
                if (type == 0 || StrUtil.GetType(part.EndValue) == 0)
                {
                    throw CounterStore.InvalidParameters(new InvalidIncrementalCompoment().ErrorMessage);
                }
                // Start and end must be of one kind: "A" to "10" is refused because the first is
                // all letters and the second has none.
                if (type != StrUtil.GetType(part.EndValue))
                {
                    throw CounterStore.InvalidParameters("An incremental component's start and end values are of different kinds.");
                }
                // StrCom orders by length first, so "9" to "10" passes and "B" to "A" fails; an
                // equal start and end pass.
                if (StrUtil.StrCom(part.StartValue, part.EndValue) > 0)
                {
                    throw CounterStore.InvalidParameters("An incremental component's start value is above its end value.");
                }
                // A step of 0 or less is refused.
                if (part.Step < 1)
                {
                    throw CounterStore.InvalidParameters("An incremental component's step is below 1.");
                }
            }
        }
    }
}
