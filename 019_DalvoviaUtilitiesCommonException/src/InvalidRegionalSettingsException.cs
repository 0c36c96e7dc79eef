/*
 * Reports that the account running the application uses date-time settings that turned a fixed
 * value into an unexpected result, recording the user name, host name, original value and
 * converted result as parameters.
 */
namespace Dalvovia.Utilities.Common.Exceptions
{
    public class InvalidRegionalSettingsException : DalvoviaException
    {
        public InvalidRegionalSettingsException(string usernameParameter, string hostnameParameter, string valueParameter, string resultParameter)
            : base(ExceptionConstants.ResourceIds.InvalidRegionalSettings)
        {
            // Each placeholder takes one argument from the calls below, e.g. username svc and
            // hostname app01 yield "The user "svc" hosting the application on the Web/App server
            // "app01""; value and result are inserted into their quoted slots the same way.
            BaseDescription = "Please contact your system administrator. The user \"{username}\" hosting the application on the Web/App server \"{hostname}\" is using unsupported date time settings. Conversion of hardcoded value \"{value}\" resulted in unexpected value \"{result}\". Please adjust the short date time format in the Regional Settings of the designated user on the specified Web/App server and restart the application/server.";
            SetParameter("username", usernameParameter);
            SetParameter("hostname", hostnameParameter);
            SetParameter("value", valueParameter);
            SetParameter("result", resultParameter);
        }
        public InvalidRegionalSettingsException(System.Exception innerException, string usernameParameter, string hostnameParameter, string valueParameter, string resultParameter)
            : base(ExceptionConstants.ResourceIds.InvalidRegionalSettings, innerException)
        {
            // Identical template and parameters to the first constructor; only the chained inner
            // exception differs.
            BaseDescription = "Please contact your system administrator. The user \"{username}\" hosting the application on the Web/App server \"{hostname}\" is using unsupported date time settings. Conversion of hardcoded value \"{value}\" resulted in unexpected value \"{result}\". Please adjust the short date time format in the Regional Settings of the designated user on the specified Web/App server and restart the application/server.";
            SetParameter("username", usernameParameter);
            SetParameter("hostname", hostnameParameter);
            SetParameter("value", valueParameter);
            SetParameter("result", resultParameter);
        }
    }
}
