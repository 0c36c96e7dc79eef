/*
 * Captures, once at construction, facts about the machine running the code: a host name qualified
 * with the network domain, the fixed role "APP", and the current culture, local time zone and
 * clock. The constructor sets every field through SetApplicationServer and the properties only
 * read them, so LocalDateTime is a snapshot from construction time, not a live clock.
 */
using System;
using System.Globalization;
using System.Net.NetworkInformation;
using Dalvovia.RalreRa.Configuration;

namespace Dalvovia.RalreRa.Components.Settings
{
    public class ServerConfiguration
    {
        private enum ServerRoles {APP,DB};
        private String _serverName;
        private String _serverRole;
        private CultureInfo _cultureInfo;
        private TimeZoneInfo _currentTimeZone;
        private DateTime _localDateTime;

        public String ServerName
        {
            get { return _serverName; }
        }

        public String ServerRole
        {
            get { return _serverRole; }
        }

        public CultureInfo CultureInfo
        {
            get { return _cultureInfo; }
        }

        public TimeZoneInfo CurrentTimeZone
        {
            get { return _currentTimeZone; }
        }

        public DateTime LocalDateTime
        {
            get { return _localDateTime; }
        }

        public ServerConfiguration()
        {
            SetApplicationServer();
        }

        private string GetFullQualifiedDomainName()
        {
            string domainName = IPGlobalProperties.GetIPGlobalProperties().DomainName;
            string hostName = ProjectConfiguration.Current.HostName;
            // Appends the machine's DNS domain to the configured host name unless the name already
            // contains it. For example, host "srv1" with domain "corp.local" gives
            // "srv1.corp.local", while "srv1.corp.local" is kept as is. An empty domain name also
            // leaves the host name unchanged, because Contains("") is true.
            if (!hostName.Contains(domainName))
                return hostName + "." + domainName;
            else
                return hostName;
        }

        private void SetApplicationServer()
        {
            _serverName = this.GetFullQualifiedDomainName();
            // The role string is the enum member's name, so this is "APP".
            _serverRole = ServerRoles.APP.ToString();
            _cultureInfo = CultureInfo.CurrentCulture;
            _currentTimeZone = TimeZoneInfo.Local;
            _localDateTime = DateTime.Now;
        }
    }
}
