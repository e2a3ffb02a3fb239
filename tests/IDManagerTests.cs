/*
 * Checks how IDManager issues, previews and takes back the IDs of counters added through
 * IDAdministration, in the store file deleted before each test. Most tests use the Ticket counter.
 * Its parts are listed out of Position order, so the sorting by Position is exercised. The
 * expected sequences trace the odometer carry, the released-first queue, and the checks that limit
 * ReleaseID to values already issued and not yet waiting.
 */
using System;
using System.IO;
using System.ServiceModel;
using IDManager.DataContracts;
using IDManager.ServiceImplementation;
using Xunit;

namespace IDManager.Tests
{
    /// <summary>
    /// IIDManager's jobs on counters added through IDAdministration, in the test's store.
    /// </summary>
    public class IDManagerTests
    {
        private readonly IDAdministration _admin = new IDAdministration();
        /// <summary>
        /// The full name is needed because inside IDManager.Tests, IDManager alone names the
        /// namespace, not the class.
        /// </summary>
        private readonly IDManager.ServiceImplementation.IDManager _ids = new IDManager.ServiceImplementation.IDManager();

        public IDManagerTests()
        {
            File.Delete("test-counters.xml");
        }

        /// <summary>
        /// "T", then a letter part A to B, then a digit part 08 to 12 by 2: TA08, TA10, TA12, TB08...
        /// The parts are listed out of Position order.
        /// </summary>
        private static CounterInfo Ticket()
        {
            CounterInfo counter = AdministrationTests.Counter("Ticket");
            counter.CanReleaseID = true;
            // The prefix keeps its default Position, which the expected IDs show coming first.
            FixedComponent prefix = new FixedComponent();
            prefix.Value = "T";
            counter.FixedComponents = new FixedComponent[] { prefix };
            IncrementalComponent letters = new IncrementalComponent();
            letters.StartValue = "A";
            letters.EndValue = "B";
            letters.Step = 1;
            letters.Position = 1;
            counter.IncrementalComponents[0].StartValue = "08";
            counter.IncrementalComponents[0].EndValue = "12";
            counter.IncrementalComponents[0].Step = 2;
            counter.IncrementalComponents[0].Position = 2;
            // The digit part, Position 2, is listed before the letter part, Position 1.
            counter.IncrementalComponents = new IncrementalComponent[] { counter.IncrementalComponents[0], letters };
            return counter;
        }

        private string[] Draw(int count)
        {
            string[] ids = new string[count];
            for (int i = 0; i < count; i++)
            {
                ids[i] = _ids.GetNextID("Ticket", null);
            }
            return ids;
        }

        [Fact]
        public void GetNextIDStepsTheLastPartAndCarriesIntoTheOneBefore()
        {
            _admin.AddCounter(Ticket());
            // The first ID takes each StartValue: TA08. Then the digits go 08+2=10, then 12. The
            // next step, 14, passes EndValue 12, so the digits go back to 08 and the letters carry
            // from A to B: TB08.
            Assert.Equal(new[] { "TA08", "TA10", "TA12", "TB08" }, Draw(4));
            Assert.Equal("TB08", _admin.GetCounters("Ticket", null)[0].CurrentValue);
        }

        [Fact]
        public void GetNextIDOverflowsOnlyWhenTheFirstPartRunsOutAndThenChangesNothing()
        {
            CounterInfo counter = AdministrationTests.Counter("Ticket");
            counter.IncrementalComponents[0].StartValue = "1";
            counter.IncrementalComponents[0].EndValue = "2";
            IncrementalComponent letters = new IncrementalComponent();
            letters.StartValue = "Y";
            letters.EndValue = "ZZ";
            letters.Step = 1;
            letters.Position = 1;
            counter.IncrementalComponents = new IncrementalComponent[] { counter.IncrementalComponents[0], letters };
            _admin.AddCounter(counter);
            // The digit part, left at its default Position, comes first. The test expects the
            // letter part to carry after Z even though its EndValue is ZZ.
            Assert.Equal(new[] { "1Y", "1Z", "2Y", "2Z" }, Draw(4));
            // From 2Z the first part would go to 3, past its EndValue 2, so the counter overflows.
            // The fault leaves the store unsaved, so CurrentValue stays 2Z.
            Assert.Throws<FaultException<CounterOverflowException>>(() => _ids.GetNextID("Ticket", null));
            // ShowNextID runs the same Advance, so it faults too.
            Assert.Throws<FaultException<CounterOverflowException>>(() => _ids.ShowNextID("Ticket", null));
            Assert.Equal("2Z", _admin.GetCounters("Ticket", null)[0].CurrentValue);
        }

        [Fact]
        public void ShowNextIDLeavesTheCounterUnchanged()
        {
            _admin.AddCounter(Ticket());
            Assert.Equal("TA08", _ids.ShowNextID("Ticket", null));
            Assert.Equal("TA08", _ids.ShowNextID("Ticket", null));
            // ShowNextID does not save, so the first real draw still gives TA08.
            Assert.Equal("TA08", _ids.GetNextID("Ticket", null));
            Assert.Equal("TA10", _ids.ShowNextID("Ticket", null));
        }

        [Fact]
        public void ReleaseIDHandsTheValueOutAgainFirst()
        {
            _admin.AddCounter(Ticket());
            Draw(3);
            _ids.ReleaseID("Ticket", null, "TA10");
            _ids.ReleaseID("Ticket", null, "TA08");
            Assert.Equal("TA10", _ids.ShowNextID("Ticket", null));
            // Released values leave in the order they came in: TA10, then TA08. After that the
            // counter moves on from TA12 to TB08.
            Assert.Equal(new[] { "TA10", "TA08", "TB08" }, Draw(3));
        }

        [Fact]
        public void StrSubReadsTheMissingHighLettersOfTheShorterValueAsA()
        {
            // The expected 1 holds when Z is read as AZ, the value just before BA.
            Assert.Equal(1, StrUtil.StrSub("BA", "Z"));
        }

        /// <summary>
        /// By this point TA08, TA10 and TA12 are issued and TA10 is released. XA10 lacks the T
        /// prefix, and TA09 is not a whole Step from 08. TA06 is below 08, TC08 passes the letter
        /// EndValue B, and TB08 is not yet issued. TA8 lacks the zero padding of 08, and TA10 is
        /// already waiting.
        /// </summary>
        [Theory]
        [InlineData("XA10")]
        [InlineData("TA09")]
        [InlineData("TA06")]
        [InlineData("TC08")]
        [InlineData("TB08")]
        [InlineData("TA8")]
        [InlineData("TA10")]
        public void ReleaseIDRefusesAValueThatWasNotIssuedOrIsWaiting(string value)
        {
            _admin.AddCounter(Ticket());
            Draw(3);
            _ids.ReleaseID("Ticket", null, "TA10");
            FaultException<InvalidValueException> fault = Assert.Throws<FaultException<InvalidValueException>>(() => _ids.ReleaseID("Ticket", null, value));
            Assert.Contains(value, fault.Detail.ErrorMessage);
        }

        [Fact]
        public void ReleaseIDRefusesACounterThatCannotReleaseOrHasIssuedNothing()
        {
            CounterInfo counter = Ticket();
            _admin.AddCounter(counter);
            // Nothing has been issued yet, so even a releasable counter refuses the value.
            Assert.Throws<FaultException<InvalidValueException>>(() => _ids.ReleaseID("Ticket", null, "TA08"));
            counter.CanReleaseID = false;
            // The same counter serves both as the old one to find and as its revision.
            _admin.ReviseCounter(counter, counter);
            Draw(1);
            // The not-releasable check comes before the value is read, so even the issued TA08 is
            // refused this way.
            Assert.Throws<FaultException<CounterNotReleasableException>>(() => _ids.ReleaseID("Ticket", null, "TA08"));
        }

        [Fact]
        public void NullifyCounterDropsItsReleasedValues()
        {
            _admin.AddCounter(Ticket());
            Draw(2);
            _ids.ReleaseID("Ticket", null, "TA08");
            _admin.NullifyCounter("Ticket", null);
            _admin.AddCounter(Ticket());
            // If the released TA08 were still waiting, the second call would give TA08 again, from
            // the fresh counter's first advance, instead of TA10.
            Assert.Equal("TA08", _ids.GetNextID("Ticket", null));
            Assert.Equal("TA10", _ids.GetNextID("Ticket", null));
        }

        [Fact]
        public void LookupRefusesAMissingNameAnUnknownCounterAndOneOutsideItsValidity()
        {
            CounterInfo future = AdministrationTests.Counter("Future");
            future.ValabilityStart = DateTime.Now.AddDays(1);
            CounterInfo past = AdministrationTests.Counter("Past");
            past.ValabilityEnd = DateTime.Now.AddDays(-1);
            CounterInfo open = AdministrationTests.Counter("Open");
            open.ValabilityStart = DateTime.Now.AddDays(-1);
            open.ValabilityEnd = DateTime.Now.AddDays(1);
            _admin.AddCounter(future);
            _admin.AddCounter(past);
            _admin.AddCounter(open);
            Assert.Throws<FaultException<InvalidParametersException>>(() => _ids.ShowNextID("", null));
            // Open is stored without a context, so adding a Year pair makes it a different
            // counter, one that does not exist.
            Assert.Throws<FaultException<CounterDoesntExistException>>(() => _ids.ReleaseID("Open", AdministrationTests.Counter("", "Year", "2026").Context, "001"));
            Assert.Throws<FaultException<CounterExpiredException>>(() => _ids.GetNextID("Future", null));
            Assert.Throws<FaultException<CounterExpiredException>>(() => _ids.GetNextID("Past", null));
            // Within both bounds, the counter issues its first ID.
            Assert.Equal("001", _ids.GetNextID("Open", null));
        }
    }
}
