using System.ServiceModel;
using IDManager.DataContracts;
using IDManager.ServiceImplementation;


namespace IDManager.ServiceContracts
{
    /// <summary>
    /// Namespace and Name fix the WSDL identity; changing either breaks generated clients.
    /// </summary>
    [ServiceContract(Namespace = "urn:minotia.ro:IDAdministration", Name = "IDAdministration")]
    public interface IIDAdministration
    {
        /// <summary>
        /// Adds a new counter.
        /// </summary>
        /// <param name="counter">Counter to be added.</param>
        [OperationContract(IsOneWay = false)]
        [FaultContract(typeof(InvalidParametersException))]
        [FaultContract(typeof(CounterAlreadyExistException))]
        short AddCounter(CounterInfo counter);

        /// <summary>
        /// Changes the parameters for a counter.
        /// </summary>
        /// <param name="newCounter">Revised counter.</param>
        /// <param name="oldCounter">Counter to be revised.</param>
        [OperationContract(IsOneWay = false)]
        [FaultContract(typeof(InvalidParametersException))]
        [FaultContract(typeof(CounterDoesntExistException))]
        void ReviseCounter(CounterInfo newCounter, CounterInfo oldCounter);

        /// <summary>
        /// Nullifies a specific counter.
        /// </summary>
        /// <param name="name">Counter's name.</param>
        /// <param name="context">Counter conext.</param>
        [OperationContract(IsOneWay = false)]
        [FaultContract(typeof(CounterDoesntExistException))]
        [FaultContract(typeof(InvalidParametersException))]
        void NullifyCounter(string name, NameValuePair[] context);

        /// <summary>
        /// Returns counters that meets given criterias.
        /// </summary>
        /// <param name="name">Counter's name.</param>
        /// <param name="context">Counter's context.</param>
        /// <returns>
        /// Returns the counters found by the search.
        /// </returns>
        [OperationContract(IsOneWay = false)]
        CounterInfo[] GetCounters(string name, NameValuePair[] context);
    }
}
