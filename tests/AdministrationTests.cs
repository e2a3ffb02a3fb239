/*
 * Checks IDAdministration's adding, revising, removing and listing of counters in a store file
 * that the constructor deletes before each test. IDManagerTests uses the same file, so the
 * assembly-wide setting runs tests one at a time. The expected IDs and faults show that a name
 * with a context picks out one counter, the context compared as a set. Listing only needs each
 * given pair to be present.
 */
using System.IO;
using System.ServiceModel;
using IDManager.DataContracts;
using IDManager.ServiceImplementation;
using Xunit;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace IDManager.Tests
{
    /// <summary>
    /// IIDAdministration's jobs on the store of the test's App.config, emptied before each test.
    /// </summary>
    public class AdministrationTests
    {
        private readonly IDAdministration _admin = new IDAdministration();

        public AdministrationTests()
        {
            // File.Delete does nothing when the file is absent, so the first test also starts with
            // an empty store.
            File.Delete("test-counters.xml");
        }

        /// <summary>
        /// A counter with one incremental part, 001 to 999, and the given context pairs.
        /// </summary>
        public static CounterInfo Counter(string name, params string[] pairs)
        {
            CounterInfo counter = new CounterInfo();
            counter.Name = name;
            // Pairs are read two at a time, name then value. An odd last string is dropped, and no
            // pairs give an empty array rather than null.
            counter.Context = new NameValuePair[pairs.Length / 2];
            for (int i = 0; i < counter.Context.Length; i++)
            {
                counter.Context[i] = new NameValuePair();
                counter.Context[i].Name = pairs[2 * i];
                counter.Context[i].Value = pairs[2 * i + 1];
            }
            IncrementalComponent part = new IncrementalComponent();
            part.StartValue = "001";
            part.EndValue = "999";
            part.Step = 1;
            counter.IncrementalComponents = new IncrementalComponent[] { part };
            return counter;
        }

        [Fact]
        public void AddCounterGivesNextIdAndRefusesTheSameNameAndContext()
        {
            // IDs are expected to count up from 1 in the order the counters are added.
            Assert.Equal(1, _admin.AddCounter(Counter("Invoice", "Year", "2026", "Shop", "1")));
            // A context that holds only some of another counter's pairs still names a different
            // counter.
            Assert.Equal(2, _admin.AddCounter(Counter("Invoice", "Year", "2026")));
            // The same pairs in another order name the same counter.
            Assert.Throws<FaultException<CounterAlreadyExistException>>(() => _admin.AddCounter(Counter("Invoice", "Shop", "1", "Year", "2026")));
            CounterInfo noContext = Counter("Order");
            noContext.Context = null;
            Assert.Equal(3, _admin.AddCounter(Counter("Order")));
            // A null context and an empty one count as the same, since CounterStore.Holds reads
            // null as empty.
            Assert.Throws<FaultException<CounterAlreadyExistException>>(() => _admin.AddCounter(noContext));
        }

        [Fact]
        public void ReviseCounterReplacesTheStoredCounterKeepingItsId()
        {
            _admin.AddCounter(Counter("Invoice"));
            _admin.AddCounter(Counter("Order", "Year", "2026"));
            CounterInfo revised = Counter("Bill", "Year", "2027");
            // The old counter is found by its name and context, and the revised one takes its
            // place under the same ID.
            _admin.ReviseCounter(revised, Counter("Order", "Year", "2026"));
            Assert.Empty(_admin.GetCounters("Order", null));
            CounterInfo stored = Assert.Single(_admin.GetCounters("Bill", null));
            Assert.Equal(2, stored.ID);
            Assert.Equal("2027", stored.Context[0].Value);
        }

        [Fact]
        public void ReviseCounterRefusesAMissingOldCounterAndAnotherCountersName()
        {
            _admin.AddCounter(Counter("Invoice"));
            _admin.AddCounter(Counter("Order"));
            // A null old counter is a bad argument, not a missing counter.
            Assert.Throws<FaultException<InvalidParametersException>>(() => _admin.ReviseCounter(Counter("Bill"), null));
            // Invoice is stored without a context, so Invoice with a Year pair does not exist.
            Assert.Throws<FaultException<CounterDoesntExistException>>(() => _admin.ReviseCounter(Counter("Bill"), Counter("Invoice", "Year", "2026")));
            // Renaming Invoice to Order would match the stored Order's name and empty context.
            Assert.Throws<FaultException<InvalidParametersException>>(() => _admin.ReviseCounter(Counter("Order"), Counter("Invoice")));
            Assert.Throws<FaultException<InvalidParametersException>>(() => _admin.ReviseCounter(Counter(""), Counter("Invoice")));
            // Revising a counter into itself clashes with nothing, so no fault is expected.
            _admin.ReviseCounter(Counter("Invoice"), Counter("Invoice"));
        }

        [Fact]
        public void NullifyCounterRemovesOnlyThatCounter()
        {
            _admin.AddCounter(Counter("Invoice", "Year", "2026", "Shop", "1"));
            _admin.AddCounter(Counter("Invoice"));
            // The context is given in reverse order and still matches the first counter.
            _admin.NullifyCounter("Invoice", Counter("", "Shop", "1", "Year", "2026").Context);
            Assert.Equal(2, Assert.Single(_admin.GetCounters("Invoice", null)).ID);
            // A subset of a stored context does not match it.
            Assert.Throws<FaultException<CounterDoesntExistException>>(() => _admin.NullifyCounter("Invoice", Counter("", "Year", "2026").Context));
            Assert.Throws<FaultException<InvalidParametersException>>(() => _admin.NullifyCounter("", null));
        }

        [Fact]
        public void GetCountersFiltersByNameAndByEachGivenPair()
        {
            _admin.AddCounter(Counter("Invoice", "Year", "2026", "Shop", "1"));
            _admin.AddCounter(Counter("Invoice", "Year", "2026"));
            _admin.AddCounter(Counter("Order", "Shop", "1"));
            Assert.Equal(3, _admin.GetCounters("", null).Length);
            // With no name, listing keeps every counter whose context includes Shop 1, with extra
            // pairs allowed: IDs 1 and 3.
            Assert.Equal(2, _admin.GetCounters(null, Counter("", "Shop", "1").Context).Length);
            Assert.Equal(1, Assert.Single(_admin.GetCounters("Invoice", Counter("", "Shop", "1").Context)).ID);
            Assert.Empty(_admin.GetCounters("Invoice", Counter("", "Shop", "2").Context));
        }

        [Theory]
        [InlineData("", "999", 1, "no start or end value")]
        [InlineData("A1", "Z9", 1, "Incremental Components can only be numeric or alphabetoc!")]
        [InlineData("001", "ZZZ", 1, "different kinds")]
        [InlineData("B", "A", 1, "start value is above")]
        [InlineData("001", "999", 0, "step is below 1")]
        public void AddCounterChecksEachIncrementalPart(string start, string end, int step, string fault)
        {
            CounterInfo counter = Counter("Invoice");
            counter.IncrementalComponents[0].StartValue = start;
            counter.IncrementalComponents[0].EndValue = end;
            counter.IncrementalComponents[0].Step = step;
            // Assert.Contains matches a substring, so each row needs only a phrase from the
            // fault's message.
            Assert.Contains(fault, Assert.Throws<FaultException<InvalidParametersException>>(() => _admin.AddCounter(counter)).Detail.ErrorMessage);
            // The refused counter must not reach the store.
            Assert.Empty(_admin.GetCounters("", null));
        }

        [Fact]
        public void AddCounterRefusesACounterWithoutNameOrIncrementalPart()
        {
            CounterInfo noPart = Counter("Invoice");
            noPart.IncrementalComponents = new IncrementalComponent[0];
            // A null counter, an empty name and a counter with no incremental part are each
            // refused as bad arguments.
            Assert.Throws<FaultException<InvalidParametersException>>(() => _admin.AddCounter(null));
            Assert.Throws<FaultException<InvalidParametersException>>(() => _admin.AddCounter(Counter("")));
            Assert.Throws<FaultException<InvalidParametersException>>(() => _admin.AddCounter(noPart));
        }
    }
}
