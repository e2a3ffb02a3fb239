using System;
using System.Xml.Serialization;
using System.ServiceModel;

namespace IDManager.ServiceImplementation
{
    /// <summary>
    /// These fault details are plain serializable classes, not Exception subclasses, named in
    /// FaultContract attributes and sent inside a service fault.
    /// </summary>
    [Serializable()]
    public class InvalidParametersException
    {
        /// <summary>
        /// The MESSAGE fields are never read; the text that is sent is errorMessage.
        /// </summary>
        private string errorMessage = "Invalid parameters !";
        private static string MESSAGE = "Invalid parameters !";

        public string ErrorMessage
        {
            get { return errorMessage; }
            set { errorMessage = value; }
        }
        public InvalidParametersException(string mes)
        {
            errorMessage = mes;
        }
    }

    /// <summary>
    /// Has no constructor taking a message, so the fixed default text is sent unless ErrorMessage
    /// is set afterwards.
    /// </summary>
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
    /// Raised when an incremental part mixes letters and digits, the case where StrUtil.GetType
    /// returns 0.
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

        /// <summary>
        /// Lets the service send detail about which value was rejected.
        /// </summary>
        public InvalidValueException(string mes)
        {
            errorMessage = mes;
        }

        /// <summary>
        /// Keeps the fixed default text.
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
}
