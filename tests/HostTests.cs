/*
 * Runs the program under mono in a new temporary working folder. It reads the endpoint URIs the
 * program prints up to its prompt and calls both services through BasicHttpBinding channels. The
 * first run adds a counter and issues 001, then the host is stopped and started again in the same
 * folder. CounterStore resolves a relative store path from the working folder, so the second run
 * is expected to find the same counter and carry on from 001.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.ServiceModel;
using IDManager.DataContracts;
using IDManager.ServiceContracts;
using IDManager.ServiceImplementation;
using Xunit;

namespace IDManager.Tests
{
    /// <summary>
    /// Starts the built program as the README does, in a new working folder, and calls both
    /// services over HTTP.
    /// </summary>
    public class HostTests
    {
        /// <summary>
        /// A random name gives each test instance its own folder, so no earlier store file is read.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        /// <summary>
        /// Starts the host and returns it with the addresses that it printed.
        /// </summary>
        private Process Start(List<string> addresses)
        {
            Directory.CreateDirectory(_folder);
            ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + typeof(IDAdministration).Assembly.Location + "\"");
            info.WorkingDirectory = _folder;
            info.UseShellExecute = false;
            info.RedirectStandardInput = true;
            info.RedirectStandardOutput = true;
            Process process = Process.Start(info);
            string line;
            // Every line before the prompt is taken as an endpoint URI, in the order Program
            // prints them.
            while ((line = process.StandardOutput.ReadLine()) != null && line != "Press Enter to stop.")
            {
                addresses.Add(line);
            }
            // Null means the output ended before the prompt appeared.
            Assert.NotNull(line);
            return process;
        }

        private static void Stop(Process process)
        {
            // The empty line ends Program's wait on ReadLine, so it closes its hosts and exits.
            process.StandardInput.WriteLine();
            Assert.True(process.WaitForExit(20000));
        }

        [Fact]
        public void HostServesBothServicesOverHttpAndKeepsTheStoreAcrossARestart()
        {
            List<string> addresses = new List<string>();
            Process process = Start(addresses);
            IIDAdministration admin = new ChannelFactory<IIDAdministration>(new BasicHttpBinding(), addresses[0]).CreateChannel();
            IIDManager ids = new ChannelFactory<IIDManager>(new BasicHttpBinding(), addresses[1]).CreateChannel();
            CounterInfo counter = AdministrationTests.Counter("Invoice", "Year", "2026");
            counter.CanReleaseID = true;
            try
            {
                Assert.Equal(1, admin.AddCounter(counter));
                Assert.Equal("001", ids.GetNextID("Invoice", counter.Context));
                FaultException<CounterAlreadyExistException> fault = Assert.Throws<FaultException<CounterAlreadyExistException>>(() => admin.AddCounter(AdministrationTests.Counter("Invoice", "Year", "2026")));
                Assert.Equal("Counter Already Exist !", fault.Detail.ErrorMessage);
            }
            finally
            {
                Stop(process);
            }
            // The channels made before the restart are reused, so the second run must serve the
            // same addresses. Start only appends to the list.
            process = Start(addresses);
            try
            {
                Assert.Equal("Invoice", Assert.Single(admin.GetCounters("", null)).Name);
                // 002 shows that the 001 issued before the restart was saved.
                Assert.Equal("002", ids.ShowNextID("Invoice", counter.Context));
                ids.ReleaseID("Invoice", counter.Context, "001");
                Assert.Equal("001", ids.GetNextID("Invoice", counter.Context));
                Assert.Throws<FaultException<CounterDoesntExistException>>(() => ids.GetNextID("Order", null));
            }
            finally
            {
                Stop(process);
                // Deletes the folder together with the store file in it.
                Directory.Delete(_folder, true);
            }
        }
    }
}
