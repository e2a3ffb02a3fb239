using System.ServiceModel;
using IDManager.DataContracts;
using IDManager.ServiceContracts;
using IDManager.ServiceImplementation;

namespace IDManager.ServiceContracts
{
    /// <summary>
    /// Client-facing contract for drawing IDs, kept apart from the administration contract so the
    /// two can be exposed separately.
    /// </summary>
    [ServiceContract(Namespace = "urn:minotia.ro:IDManager", Name = "IDManager")]
    public interface IIDManager
    {
        /// <summary>
        /// Generates the next value in the pattern of the given counter.
        /// </summary>
        /// <param name="name">Counter's name.</param>
        /// <param name="context">Counter's context.</param>
        /// <returns> Next id for the given counter.</returns>
        [OperationContract(IsOneWay = false)]
        [FaultContract(typeof(CounterDoesntExistException))]
        [FaultContract(typeof(CounterOverflowException))]
        [FaultContract(typeof(CounterExpiredException))]
        [FaultContract(typeof(InvalidParametersException))]
        [FaultContract(typeof(InvalidValueException))]
        [FaultContract(typeof(CounterNotReleasableException))]
        string GetNextID(string name, NameValuePair[] context);

        /// <summary>
        /// Release an Id specified by the value.
        /// Since the matching value is per pattern, an additional context must be filled in to return the right counter.
        /// </summary>
        /// <param name="name">Counter's name.</param>
        /// <param name="context">Counter's context.</param>
        /// <param name="value">ID's value to be released.</param>
        [OperationContract(IsOneWay = false)]
        [FaultContract(typeof(CounterDoesntExistException))]
        [FaultContract(typeof(CounterOverflowException))]
        [FaultContract(typeof(CounterExpiredException))]
        [FaultContract(typeof(InvalidParametersException))]
        [FaultContract(typeof(InvalidValueException))]
        [FaultContract(typeof(CounterNotReleasableException))]
        void ReleaseID(string name, NameValuePair[] context, string value);

        /// <summary>
        /// Returns the next ID of the given counter.
        /// </summary>
        /// <param name="name">Counter's name.</param>
        /// <param name="context">Counter context.</param>
        /// <returns> The next ID for value. </returns>
        [OperationContract(IsOneWay = false)]
        [FaultContract(typeof(CounterDoesntExistException))]
        [FaultContract(typeof(CounterOverflowException))]
        [FaultContract(typeof(CounterExpiredException))]
        [FaultContract(typeof(InvalidParametersException))]
        [FaultContract(typeof(InvalidValueException))]
        [FaultContract(typeof(CounterNotReleasableException))]
        string ShowNextID(string name, NameValuePair[] context);
    }
}
