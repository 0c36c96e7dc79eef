/*
 * Forms the shared base for the library's error types: each instance carries a resource id from
 * ExceptionConstants, a type label, a dictionary of named parameters and a list of related-info
 * entries. Every non-serialization constructor fills this state through Initialize, after which
 * subclass constructors assign BaseDescription and call SetParameter. Message and InvariantMessage
 * look up resource text keyed by the id's enum name and substitute the parameters into it, while
 * ResolveVariables() does the same on BaseDescription. GetObjectData and the serialization
 * constructor carry the extra state under matching keys.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Text;
using Dalvovia.Utilities.Common.Exceptions.RelatedInfo.Base;
using Dalvovia.Utilities.Common.Exceptions.Resources;

namespace Dalvovia.Utilities.Common.Exceptions
{
    [Serializable]
    public abstract class DalvoviaException : Exception, IInternalException
    {
        /// <summary>
        /// Holds the id given at construction or restored from serialized data; an id whose numeric
        /// value is zero is treated as not initialized.
        /// </summary>
        private ExceptionConstants.ResourceIds _resourceId;
        private string _exceptionType;

        public ExceptionConstants.ResourceIds ResourceId
        {
            // Throws through CheckInitialized instead of returning a zero id, so Resource and
            // ErrorNumber, which read this property, throw as well.
            get
            {
                CheckInitialized();
                return _resourceId;
            }
        }

        ExceptionConstants.ResourceIds IInternalException.InternalResourceId
        {
            get { return ResourceId; }
        }

        Exception IInternalException.Exception
        {
            get { return this; }
        }

        public string Resource
        {
            get { return ResourceId.ToString(); }
        }
        public int ErrorNumber
        {
            get { return (int)ResourceId; }
        }

        /// <summary>
        /// Created empty in Initialize; keys are placeholder names without braces, and values are
        /// the text substituted for them.
        /// </summary>
        public Dictionary<string, string> Parameters { get; private set; }
        public string ExceptionType
        {
            get
            {
                CheckInitialized();
                return _exceptionType;
            }
        }
        public override string Message
        {
            // Reads the resource string named "RalreRaServerException_ErrorCodes_" plus the id's
            // enum name for the current UI culture, then fills its placeholders from Parameters;
            // the bare id name handed to the base Exception is therefore not what callers see
            // here.
            get { return ResolveVariables(RalreRaServerErrorCodes.ResourceManager.GetString("RalreRaServerException_ErrorCodes_" + Resource)); }
        }
        public string InvariantMessage
        {
            // Same lookup as Message but forced to the invariant culture, so the text does not
            // change with the caller's UI language.
            get { return ResolveVariables(RalreRaServerErrorCodes.ResourceManager.GetString("RalreRaServerException_ErrorCodes_" + Resource, CultureInfo.InvariantCulture)); }
        }
        public string BaseDescription
        {
            get { return _baseDescription; }
            set { _baseDescription = value; }
        }

        /// <summary>
        /// Provides additional information about the specifics of the exception via
        /// a list of BaseRelatedInfo or derived instances.
        /// Clients can use this member to catch exceptions, display a user friendly message
        /// and then provide additional detailed information to users via one or more hyperlinks.
        /// <example>
        /// try
        /// {
        ///    .....    
        ///  }
        ///  catch(DalvoviaException exc)
        ///  {
        ///      ShowInfoToUser(string UserMessage, exception.RelatedInfo); // using my own routine
        ///  }    
        /// </example>
        /// </summary>
        public List<BaseRelatedInfo> RelatedInfo { get; private set; }

        /// <summary>
        /// Starts empty, so ResolveVariables() yields an empty string until a subclass assigns its
        /// template.
        /// </summary>
        private string _baseDescription = String.Empty;

        protected DalvoviaException(ExceptionConstants.ResourceIds resourceId, string exceptionType) : base(resourceId.ToString())
        {
            Initialize(resourceId, exceptionType);
        }

        protected DalvoviaException(ExceptionConstants.ResourceIds resourceId, string exceptionType, Exception innerException)
           : base(resourceId.ToString(), innerException)
        {
            Initialize(resourceId, exceptionType);
        }

        /// <summary>
        /// Without an explicit type name, ExceptionType defaults to "DalvoviaException".
        /// </summary>
        protected DalvoviaException(ExceptionConstants.ResourceIds resourceId)
           : this(resourceId, "DalvoviaException")
        {
        }

        protected DalvoviaException(ExceptionConstants.ResourceIds resourceId, Exception innerException)
           : this(resourceId, "DalvoviaException", innerException)
        {
        }

        //
        // Summary:
        //     Initializes a new instance of the System.Exception class with serialized data.
        //
        // Parameters:
        //   info:
        //     The object that holds the serialized object data.
        //
        //   context:
        //     The contextual information about the source or destination.
        //
        // Exceptions:
        //   System.ArgumentNullException:
        //     The info parameter is null.
        //
        //   System.Runtime.Serialization.SerializationException:
        //     The class name is null or System.Exception.HResult is zero (0).
        protected DalvoviaException(SerializationInfo info, StreamingContext context)
           : base(info, context)
        {
            // These keys must match the ones written in GetObjectData, otherwise GetValue throws
            // during deserialization.
            _resourceId = (ExceptionConstants.ResourceIds)info.GetValue("DalvoviaException.ResourceId", typeof(ExceptionConstants.ResourceIds));
            _exceptionType = info.GetString("DalvoviaException.ExceptionType");
            Parameters = (Dictionary<string, string>)info.GetValue("DalvoviaException.Parameters", typeof(Dictionary<string, string>));
            RelatedInfo = (List<BaseRelatedInfo>)info.GetValue("DalvoviaException.RelatedInfo", typeof(List<BaseRelatedInfo>));
        }

        // Needed to make GetObjectData from Exception base class work
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Base data is written first, then the four fields this class adds, each under a key
            // prefixed with "DalvoviaException.".
            base.GetObjectData(info, context);
            info.AddValue("DalvoviaException.ResourceId", _resourceId);
            info.AddValue("DalvoviaException.ExceptionType", _exceptionType);
            info.AddValue("DalvoviaException.Parameters", Parameters);
            info.AddValue("DalvoviaException.RelatedInfo", RelatedInfo);
        }


        /// <summary>
        /// Adds the name or overwrites an existing entry, so setting the same name twice keeps only
        /// the last value.
        /// </summary>
        public void SetParameter(string parameterName, string parameterValue)
        {
            if (Parameters.ContainsKey(parameterName))
            {
                Parameters[parameterName] = parameterValue;
            }
            else
            {
                Parameters.Add(parameterName, parameterValue);
            }
        }

        public string GetParameter(string parameterName)
        {
            // An empty name returns an empty string; a name that was never set makes the
            // dictionary indexer throw KeyNotFoundException.
            if (parameterName.Length == 0) return "";
            return Parameters[parameterName];
        }

        public string ListParameters()
        {
            StringBuilder sbParameters = new StringBuilder("");
            foreach (KeyValuePair<string, string> keyValuePair in Parameters)
            {
                // Each entry becomes one line, e.g. value=abc produces "value"="abc" followed by a
                // CRLF.
                sbParameters.Append("\"" + keyValuePair.Key + "\"=\"" + keyValuePair.Value + "\"" + "\r\n");
            }
            return sbParameters.ToString();
        }

        public string ResolveVariables()
        {
            return ResolveVariables(BaseDescription);
        }
        public string ResolveVariables(string message)
        {
            foreach (KeyValuePair<string, string> keyValuePair in Parameters)
            {
                // Replaces every "{name}" occurrence with its value, e.g. "The value \"{value}\"
                // already exists." with value=abc becomes "The value \"abc\" already exists.";
                // placeholders without a matching parameter stay as they are, and a null value
                // removes its placeholder.
                message = message.Replace("{" + keyValuePair.Key + "}", keyValuePair.Value);
            }
            return message;
        }
        private void Initialize(ExceptionConstants.ResourceIds resourceId, string exceptionType)
        {
            _resourceId = resourceId;
            // Fresh collections for each instance, so subclass constructors can call SetParameter
            // as soon as the base constructor returns.
            Parameters = new Dictionary<string, string>();
            _exceptionType = exceptionType;
            RelatedInfo = new List<BaseRelatedInfo>();
        }
        private bool IsInitialized()
        {
            // Compares the enum with zero; an id whose numeric value is zero therefore makes
            // ResourceId and ExceptionType throw.
            return _resourceId != 0;
        }
        private void CheckInitialized()
        {
            if (!IsInitialized())
                throw new Exception("The DalvoviaException is not initialized");
        }
    }
}
