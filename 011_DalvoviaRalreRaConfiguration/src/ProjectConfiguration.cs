/*
 * Builds and holds the process-wide configuration: application settings, database connection
 * details, directories, exception texts, and metadata setups loaded through the database
 * configuration. Callers reach one instance through the static Current. Current lazily runs the
 * private constructor, which reads the registry, unless SetProjectConfiguration or the
 * options-based constructor stored an instance first. The private constructor creates
 * RegistrySetup before anything else, because the exception resources, database settings, lock
 * timings and directories are all read from it. It also builds the database configuration before
 * any setup that is given it. The LOV, card-type field, search and privilege setups sit in a
 * shared memory cache, each behind its own lock, and are rebuilt on first use after they expire.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Reflection;
using System.Configuration;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using Microsoft.Extensions.Options;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;
using Dalvovia.RalreRa.Configuration.Database;
using Dalvovia.RalreRa.Configuration.Factories;
using Dalvovia.RalreRa.Configuration.Interfaces;
using Dalvovia.RalreRa.Configuration.Options;
using Dalvovia.RalreRa.Configuration.Setup;
using Dalvovia.RalreRa.Configuration.Setup.CardTypeSetup;
using Dalvovia.RalreRa.Configuration.Setup.Folder;
using Dalvovia.RalreRa.Configuration.Setup.LOV;
using Dalvovia.RalreRa.Configuration.Setup.Privilege;
using Dalvovia.RalreRa.Configuration.Setup.Search;
using Dalvovia.RalreRa.Configuration.Setup.Table;
using Dalvovia.Utilities.Logging;
using Dalvovia.Utilities.Logging.Tokens;

namespace Dalvovia.RalreRa.Configuration
{
  /// <summary>
  /// Although the name suggests differently, this class is not implemented as singleton object.
  /// It is just using a static property which would support getting a global project independent CardFacade for microcopies and enumeration.
  /// </summary>
  public sealed class ProjectConfiguration : IProjectConfiguration
  {
    /// <summary>
    /// Static logger shared by the static initialization code and every instance.
    /// </summary>
    private static readonly ILogService LogService = Dalvovia.Utilities.Logging.LogService.Create();
    /// <summary>
    /// Seeded from the low 32 bits of the current UTC tick count. Random is not thread-safe, so
    /// every draw in GetNextWaitTime happens while holding a lock on this object.
    /// </summary>
    private readonly Random _lockWaitTime;
    /// <summary>
    /// Guards reads and writes of _projectConfiguration in InitializeProjectConfiguration and
    /// SetProjectConfiguration.
    /// </summary>
    private readonly static object LockProjectConfiguration = new object();
    /// <summary>
    /// The instance that Current returns. It is assigned by lazy initialization, by
    /// SetProjectConfiguration, or at the end of the options-based constructor.
    /// </summary>
    private static IProjectConfiguration _projectConfiguration;
    /// <summary>
    /// Time of the last Log call that wrote output. It stays null until the first one, and Log uses
    /// it to write at most once per 15 minutes.
    /// </summary>
    private DateTime? _lastTimeStamp = null;
    /// <summary>
    /// Cache lifetime in minutes for the LOV, card-type field and search setups. The registry path
    /// also uses it as the fallback value of 10 for ObjectLockRetries.
    /// </summary>
    public const int DefaultMemoryCacheAbsoluteExpiration = 10;
    /// <summary>
    /// Cache lifetime in minutes for PrivilegeSetup, so that setup is rebuilt after one minute
    /// rather than ten.
    /// </summary>
    private const int SecurityMemoryCacheAbsoluteExpiration = 1;
    /// <summary>
    /// Each cached setup has its own lock object, so building one setup does not block callers
    /// waiting for another.
    /// </summary>
    private readonly object _lockLovSetup;
    private readonly object _lockCardTypeFieldSetup;
    private readonly object _lockSearchSetup;
    private readonly object _lockPrivilegeSetup;
    /// <summary>
    /// Holds the LOVSetup, CardTypeFieldSetup, SearchSetup and PrivilegeSetup instances under fixed
    /// string keys, each with an absolute expiration.
    /// </summary>
    private readonly ProjectConfigurationCache _memoryCache;
    /// <summary>
    /// Assigned only by the options-based constructor. On the registry path it stays null and
    /// SetDatabaseProperties is never called.
    /// </summary>
    private readonly DatabaseOptions _databaseOptions;
    /// <summary>
    /// Bounds for GetNextLockWaitTime. They are filled from the registry in SetObjectLockSettings
    /// or from options in SetObjectLockWaitTimeMin and SetObjectLockWaitTimeMax.
    /// </summary>
    private TimeSpan _objectLockWaitTimeMin;
    private TimeSpan _objectLockWaitTimeMax;
    /// <summary>
    /// Current gets the static project configuration.
    /// </summary>
    public static IProjectConfiguration Current
    {
      get
      {
        // The null check outside the lock is the fast path. InitializeProjectConfiguration checks
        // again under the lock, so concurrent first callers all receive the same instance.
        return _projectConfiguration ?? InitializeProjectConfiguration();
      }
    }
    
    public string ApplicationName { get; }

    public ITableSetup TableSetup { get; private set; }
    public IFolderSetup FolderSetup { get; private set; }
    /// <summary>
    /// Not stored in a field: every read goes through the cache, so a read after expiry returns a
    /// newly built SearchSetup.
    /// </summary>
    public ISearchSetup SearchSetup => GetSearchSetup();
    /// <summary>
    /// Because the privilege entry expires after one minute, reads more than a minute apart can
    /// return different PrivilegeSetup instances.
    /// </summary>
    public IPrivilegeSetup PrivilegeSetup => GetPrivilegeSetup();
    public IConfigurationFileSetup ConfigurationFileSetup { get; }
    public IRegistrySetup RegistrySetup { get; private set; }

    public IDalvoviaPasswordSettings DalvoviaPasswordSettings { get; private set; }
    private IExceptionResources ExceptionResources { get; }
    public IXmlResolverUsingCatalog XmlResolver { get; }
    public string XMLCatalogFile { get; }
    public string AppDir { get; }
    public string DataDir { get; }
    public string PluginDir { get; }
    public string HostName { get; }
    public TimeSpan TransactionTimeOut { get; private set; }

    /// <summary>
    /// The maximum tries a logicalobject is retried to get out of a database table by an optimistic lock.
    /// </summary>
    public int ObjectLockRetries { get; private set; }
    /// <summary>
    /// The maximum wait timespan is between getting out of the database and waiting and then retrying.
    /// </summary>
    public TimeSpan ObjectLockWaitTimeQuery { get; private set; }

    /// <summary>
    /// The Authentication Context Expiration Period comes as a registry setting.
    /// ProjectConfiguration will set this value to the default of 7 days, if no positive value is read from the registry.
    /// </summary>
    public TimeSpan AuthenticationContextExpirationPeriod { get; private set; }

    public IDatabaseConfiguration DatabaseConfiguration { get; private set; }
    /// <summary>
    /// Computed on every access from the current DatabaseConfiguration, so it reflects whatever
    /// that object normalizes at the time of the call.
    /// </summary>
    public string ConnectString => DatabaseConfiguration.GetNormalizedConnectionString();
    public int MaximumLongTextSegmentSize { get; private set; }
    public int MaximumInStringValue => 1333; // < 4K (1333 * 3) minus some room for other user data
    public bool DocumentObjDeleteDenyExpandedLogicalObjectDelete { get; }
    public bool PublicationOutputDeleteDenyExpandedLogicalObjectDelete { get; }
    public EventLevel EventLevel { get; private set; }
    private static IProjectConfiguration InitializeProjectConfiguration()
    {
      lock (LockProjectConfiguration)
      {
        // A thread that waited on the lock while another thread created the instance returns that
        // instance instead of creating a second one.
        if (_projectConfiguration != null)
        {
          return _projectConfiguration;
        }
        else
        {
          _projectConfiguration = new ProjectConfiguration();
          return _projectConfiguration;
        }
      }
    }

    /// <summary>
    /// Call this method before any call to Current.
    /// </summary>
    /// <param name="projectConfiguration"></param>
    public static void SetProjectConfiguration(IProjectConfiguration projectConfiguration)
    {
      lock (LockProjectConfiguration)
      {
        // Throws once any instance exists, including one created by an earlier read of Current or
        // by the options-based constructor, so this call must come before either.
        if (_projectConfiguration != null)
        {
          throw new InvalidOperationException("ProjectConfiguration was already set");
        }
        _projectConfiguration = projectConfiguration;
      }
    }

    /// <summary>
    /// Constructor will construct a project configuration, if you want a CardFacade use the CardFacadeFactory.
    /// </summary>
    private ProjectConfiguration()
    {
      DateTime utcNow = DateTime.UtcNow;
      _lockWaitTime = new Random((int)utcNow.Ticks);
      _lockLovSetup = new object();
      _lockCardTypeFieldSetup = new object();
      _lockSearchSetup = new object();
      _lockPrivilegeSetup = new object();
      _memoryCache = new ProjectConfigurationCache();
      // HostName is assigned before LogEnvironmentStatistics because that method writes it into
      // the user@host line.
      this.HostName = EnvironmentStatistics.GetHostName();
      var timerToken = LogService.TimerBegin();
      LogEnvironmentStatistics();
      LogService.Info("Initializing ApplicationName...");
      // ApplicationName is required before InitializeRegistrySettings, because RegistrySetup is
      // constructed from it.
      ApplicationName = Helpers.ConfigurationHelper.ApplicationName;
      if (String.IsNullOrEmpty(ApplicationName))
      {
        throw new ConfigurationErrorsException("ApplicationName is not defined in the .config file");
      }
      // Must run before everything below. It creates RegistrySetup, which the exception resources,
      // database settings, delete flags, catalog file and directories all read.
      InitializeRegistrySettings();

      LogService.Info("Initializing ConfigurationFileSetup...");
      ConfigurationFileSetup = new ConfigurationFileSetup();
      LogService.TimerLap(timerToken, "ConfigurationFileSetup");

      LogService.Info("Initializing ExceptionResources...");
      // When the ResourceDir setting is absent, the exception resources receive an empty directory
      // string.
      ExceptionResources = new ExceptionResources(this.RegistrySetup["ResourceDir", ""]);
      LogService.TimerLap(timerToken, "ExceptionResources");

      // The database settings must exist first, because InitializeDatabaseObjects passes
      // DatabaseConfiguration to FolderSetup and LOVSetup.
      InitializeDatabaseSettings();
      // Eagerly builds the table, folder, LOV and card-type field setups. SearchSetup and
      // PrivilegeSetup are built only on the first read of their properties.
      InitializeDatabaseObjects();

      // Optional performance/backwards compatible settings
      DocumentObjDeleteDenyExpandedLogicalObjectDelete = IshConverter.ToBoolean(RegistrySetup["DALVOVIA_RALRERA_DocumentObjDelete_DenyExpandedLogicalObjectDelete", "false"]);
      PublicationOutputDeleteDenyExpandedLogicalObjectDelete = IshConverter.ToBoolean(RegistrySetup["DALVOVIA_RALRERA_PublicationOutputDelete_DenyExpandedLogicalObjectDelete", "false"]);

      LogService.Info("Initializing XmlResolverUsingOASISCatalog...");
      XMLCatalogFile = RegistrySetup["XMLCatalogFile", ""];
      // When XMLCatalogFile is not configured, the resolver is created with an empty path.
      XmlResolver = new XmlResolverUsingCatalog(XMLCatalogFile);
      LogService.TimerEnd(timerToken, "XmlResolverUsingOASISCatalog");

      AppDir = RegistrySetup["AppDir", ""];
      DataDir = RegistrySetup["DataDir", ""];
      // With an empty AppDir this yields the relative path "Plugins" and a separator.
      PluginDir = Path.Combine(AppDir, "Plugins" + Path.DirectorySeparatorChar);

      LogService.Info($"Finished initializing ProjectConfiguration for '{ApplicationName}'.");
      // _lastTimeStamp is still null here, so this first Log call always writes.
      Log();
    }

    /// <summary>
    /// This constructor exits for test coverage and dependecy injection
    /// </summary>
    /// <param name="fileSystemOptions"></param>
    /// <param name="applicationOptionsMonitor"></param>
    /// <param name="databaseOptionsMonitor"></param>
    /// <param name="passwordSettings"></param>
    /// <param name="configurationFileSetup"></param>
    /// <param name="xmlResolverUsingCatalog"></param>
    /// <param name="exceptionResources"></param>
    [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification="Reason for exclusion : This isn't ours to dispose.")]
    public ProjectConfiguration(IOptions<FileSystemOptions> fileSystemOptions,
                                IOptionsMonitor<ApplicationOptions> applicationOptionsMonitor,
                                IOptionsMonitor<DatabaseOptions> databaseOptionsMonitor,
                                IDalvoviaPasswordSettings passwordSettings,
                                IConfigurationFileSetup configurationFileSetup,
                                IXmlResolverUsingCatalog xmlResolverUsingCatalog,
                                IExceptionResources exceptionResources,
                                IDatabaseConfiguration databaseConfiguration,
                                IFolderSetup folderSetup,
                                ITableSetup tableSetup,
                                ISearchSetup searchSetup,
                                ILOVSetup lovSetup,
                                ICardTypeFieldSetup cardTypeFieldSetup)
    {

      // Creates the same lock objects, random generator and cache as the registry constructor.
      // Nothing in this constructor reads the registry.
      DateTime utcNow = DateTime.UtcNow;
      _lockWaitTime = new Random((int)utcNow.Ticks);
      _lockLovSetup = new object();
      _lockCardTypeFieldSetup = new object();
      _lockSearchSetup = new object();
      _lockPrivilegeSetup = new object();
      _memoryCache = new ProjectConfigurationCache();
      // Both monitors are read once through CurrentValue, so option changes reported later are not
      // applied to this instance.
      _databaseOptions = databaseOptionsMonitor.CurrentValue;

      var applicationOptions = applicationOptionsMonitor.CurrentValue;
      ApplicationName = applicationOptions.Name;
      EventLevel = applicationOptions.EventAppLevel;
      DocumentObjDeleteDenyExpandedLogicalObjectDelete = applicationOptions.DocumentObjDeleteDenyExpandedLogicalObjectDelete;
      PublicationOutputDeleteDenyExpandedLogicalObjectDelete = applicationOptions.PublicationOutputDeleteDenyExpandedLogicalObjectDelete;
      // No setting names the context timeout here, so it is the registry path's default of 7 days.
      AuthenticationContextExpirationPeriod = TimeSpan.FromDays(7);

      // HostName is set before LogEnvironmentStatistics for the same reason as in the registry
      // constructor.
      HostName = EnvironmentStatistics.GetHostName();
      LogEnvironmentStatistics();
      this.DatabaseConfiguration = databaseConfiguration;
      this.FolderSetup = folderSetup;
      DalvoviaPasswordSettings = passwordSettings;
      this.ConfigurationFileSetup = configurationFileSetup;
      this.ExceptionResources = exceptionResources;
      XmlResolver = xmlResolverUsingCatalog;

      TableSetup = tableSetup;
      // Seeds the cache with the injected setups so the first lookups do not construct new ones.
      // After ten minutes the entries expire and the getters construct LOVSetup,
      // CardTypeFieldSetup and SearchSetup themselves. The getters cast cached values to those
      // concrete classes, so an injected object of another type makes the cast throw
      // InvalidCastException. PrivilegeSetup is not seeded and is built on first read.
      AddToMemoryCache(searchSetup);
      AddToMemoryCache(lovSetup);
      AddToMemoryCache(cardTypeFieldSetup);
      
      // Copies the long-text limit, transaction timeout, lock wait bounds, retries and query wait
      // time from DatabaseOptions. The long-text limit throws above 1400.
      SetDatabaseProperties();

      XMLCatalogFile = fileSystemOptions.Value.XMLCatalogFile;
      
      AppDir = fileSystemOptions.Value.AppDir;
      DataDir = fileSystemOptions.Value.DataDir;
      PluginDir = Path.Combine(AppDir, "Plugins" + Path.DirectorySeparatorChar);

      Log();

      // Makes this instance the one Current returns, replacing any earlier instance without
      // checking. Any later SetProjectConfiguration call will throw.
      _projectConfiguration = this;
    }

    [SuppressMessage("Microsoft.Design", "CA1031:Do not catch general exception types", Justification = "throwing an exception out of this method isn't the right thing to do. At most log that there is a bug in the translating code")]
    public string GetErrorDescription(string language, Exception exception)
    {
      // Only DalvoviaException messages are translated through the resources. Any other exception
      // returns its own Message regardless of language.
      if (exception is DalvoviaException dalvoviaException)
        return GetErrorDescription(language, dalvoviaException);
      return exception.Message;
    }

    public string GetErrorDescription(string language, DalvoviaException dalvoviaException)
    {
      // Choosing the message for the language and the exception is done entirely inside
      // ExceptionResources.
      return ExceptionResources.GetMessage(language, dalvoviaException);
    }

    public void Log()
    {
      // Any exception, including one raised while reading DatabaseConfiguration, is swallowed, so
      // a logging failure never reaches the caller.
      try
      {
        DateTime? utcNow = DateTime.UtcNow;
        bool doLogging = true;
        if (_lastTimeStamp != null)
        {
          var timeSpan = utcNow.Value.Subtract(_lastTimeStamp.Value);
          // Throttle example: the first call logs and stamps the time. A call 10 minutes later
          // returns early. A call 16 minutes after the stamp logs again and moves the stamp.
          if (timeSpan.TotalMinutes < 15)
          {
            doLogging = false;
          }
        }
        if (!doLogging)
        {
          return;
        }
        string name = HostName + "::" + ApplicationName;
        LogService.Info($"{name} pid[{Process.GetCurrentProcess().Id.ToString()}] threadId[{Environment.CurrentManagedThreadId.ToString()}]");
        LogService.Info($"{name}::DatabaseTypeName[{DatabaseConfiguration.BaseDatabaseType.ToString()}]");
        LogService.Info($"{name}::Database{DatabaseConfiguration?.ToString()}");
        // The stamp moves only after all three lines are written, so an attempt that threw leaves
        // the throttle unchanged and the next call tries again.
        _lastTimeStamp = utcNow;
      }
      catch
      {
      }
    }

    public TimeSpan GetMemoryCacheAbsoluteExpiration()
    {
      // Gives 10 minutes, the lifetime used for every cached setup except PrivilegeSetup.
      return GetMemoryCacheAbsoluteExpiration(DefaultMemoryCacheAbsoluteExpiration);
    }
    public TimeSpan GetMemoryCacheAbsoluteExpiration(int minutes)
    {
      return TimeSpan.FromMinutes(minutes);
    }

    public TimeSpan GetNextLockWaitTime()
    {
      // Draws a random delay between the configured lock wait bounds. With the registry defaults
      // of 0.5 and 2 seconds, the result lies between 500 and 1999 milliseconds.
      return GetNextWaitTime(_objectLockWaitTimeMin, _objectLockWaitTimeMax);
    }
    public TimeSpan GetNextWaitTime(TimeSpan minValue, TimeSpan maxValue)
    {
      lock (this._lockWaitTime)
      {
        // Convert.ToInt32 rounds the milliseconds and throws OverflowException beyond the int
        // range, which is about 24.8 days. Random.Next excludes the upper bound, returns minValue
        // when both bounds are equal, and throws ArgumentOutOfRangeException when min exceeds max.
        return TimeSpan.FromMilliseconds(this._lockWaitTime.Next(Convert.ToInt32(minValue.TotalMilliseconds),
                                                                 Convert.ToInt32(maxValue.TotalMilliseconds)));
      }
    }
    public List<string> GetExceptionResourceLanguages()
    {
      // Queries the languages with the same prefix that GetResourceFile uses by default.
      return ExceptionResources.GetSupportedLanguages("isAuthor");
    }

    public string GetResourceFile(string language, string resourceFilePrefix = "isAuthor")
    {
      return ExceptionResources.GetResourceFile(language, resourceFilePrefix);
    }
    public LOVDefinition GetLOVDefinition(string element)
    {
      // Each lookup fetches the LOVSetup from the cache, building it first if the entry has
      // expired.
      return GetLovSetup().LovDefinitions[element];
    }
    public LOVDefinition GetLOVDefinition(long id)
    {
      return GetLovSetup().LovDefinitions[id];
    }
    public IFieldDefinition GetFieldDefinition(string element)
    {
      // Each lookup fetches the CardTypeFieldSetup from the cache, building it first if the entry
      // has expired.
      return GetCardTypeFieldSetup().FieldDefinitions[element];
    }
    public bool TryGetFieldDefinition(string element, out IFieldDefinition fieldDefinition)
    {
      // The try form over the same FieldDefinitions collection that GetFieldDefinition indexes.
      return GetCardTypeFieldSetup().FieldDefinitions.TryGetValue(element, out fieldDefinition);
    }
    public IFieldDefinition GetFieldDefinition(long id)
    {
      return GetCardTypeFieldSetup().FieldDefinitions[id];
    }
    public ColumnDefinition GetColumnDefinition(string tableName, string columnName)
    {
      // TableSetup is not cached. It is fixed for the life of this instance once a constructor
      // assigns it.
      return TableSetup[tableName][columnName];
    }
    public CardType GetCardType(string cardType)
    {
      // Every card-type accessor resolves the full definition through the cached
      // CardTypeFieldSetup and returns one part of it.
      return GetCardTypeFullDefinition(cardType).CardType;
    }
    public CardType GetCardType(long cardType)
    {
      return GetCardTypeFullDefinition(cardType).CardType;
    }
    public CardType GetCardType(CardTypeElement cardType)
    {
      return GetCardTypeFullDefinition(cardType).CardType;
    }
    public FieldDefinitions GetFieldDefinitions(string cardType)
    {
      return GetCardTypeFullDefinition(cardType).Definitions;
    }
    public FieldDefinitions GetFieldDefinitions(CardTypeElement cardType)
    {
      return GetCardTypeFullDefinition(cardType).Definitions;
    }
    public MinimalFields GetMinimalFieldDefinitions(string cardType)
    {
      return GetCardTypeFullDefinition(cardType).MinimalFields;
    }
    public MinimalFields GetMinimalFieldDefinitions(CardTypeElement cardType)
    {
      return GetCardTypeFullDefinition(cardType).MinimalFields;
    }
    public bool CascadeDeleteReferences(string cardType)
    {
      return GetCardTypeFullDefinition(cardType).CascadeDeleteReferences;
    }
    public CardTypes GetCardTypes(CardTypeElement cardType)
    {
      // Wraps the single resolved card type in a new collection.
      CardTypes cardTypes = new CardTypes();
      cardTypes.Add(this.GetCardType(cardType));
      return cardTypes;
    }

    private void InitializeRegistrySettings()
    {
      LogService.Info("Initializing RegistrySetup...");
      // RegistrySetup is constructed from ApplicationName, which is why the constructor checks
      // that name first.
      RegistrySetup = new RegistrySetup(ApplicationName);
      // EventAppLevel is parsed case-insensitively and defaults to "Debug". A value that names no
      // EventLevel member makes Enum.Parse throw ArgumentException, which aborts construction.
      EventLevel = (EventLevel)Enum.Parse(typeof(EventLevel), RegistrySetup["EventAppLevel", "Debug"], true);

      LogService.Info("Initializing DalvoviaPasswordSettings...");
      DalvoviaPasswordSettings = new DalvoviaPasswordSettings(RegistrySetup);

      // The timeout is counted in days. For example, "3" gives 3 days, while "0", a negative value
      // or a missing setting gives 7 days.
      int contextTimeout = IshConverter.ToInteger("DALVOVIA_RALRERA_ContextTimeOut", RegistrySetup["DALVOVIA_RALRERA_ContextTimeOut", "0"]);
      if (contextTimeout > 0)
      {
        AuthenticationContextExpirationPeriod = TimeSpan.FromDays(contextTimeout);
        LogService.Info($"contextTimeOut[{contextTimeout.ToString()}]");
      }
      else
      {
        AuthenticationContextExpirationPeriod = TimeSpan.FromDays(7);
      }
    }

    private void InitializeDatabaseSettings()
    {
      // The name is lowercased with the invariant culture. "SQLServer2019" becomes
      // "sqlserver2019", which starts with "sqlserver" and selects SQLServer. "Oracle" becomes
      // "oracle", which matches exactly. "oracle19" or an empty value throws
      // NotImplementedException.
      string databaseType = RegistrySetup["ComponentName", ""].ToLower(CultureInfo.InvariantCulture);
      LogService.Info("Initializing DatabaseSettings...");
      BaseDatabaseType baseDatabaseType;
            if (databaseType.StartsWith("sqlserver", StringComparison.InvariantCulture))
            {
                baseDatabaseType = BaseDatabaseType.SQLServer;
            }
            else if (databaseType == "oracle")
      {
        baseDatabaseType = BaseDatabaseType.Oracle;
      }
      else
      {
        throw new NotImplementedException("Unknown component name");
      }
      string ralreraConnect = RegistrySetup["Connect", ""];

      var t = LogService.TimerBegin();
      // The factory receives the database type, the Connect string and the whole RegistrySetup,
      // and returns the database-specific configuration.
      DatabaseConfiguration = DatabaseFactory.GenerateDatabaseConfiguration(baseDatabaseType, ralreraConnect, RegistrySetup);
      LogService.TimerLap(t, "DatabaseConfiguration");
      // Defaults to 1333 when the setting is missing. For example, 1400 is accepted and 1401
      // throws InvalidParameterException.
      this.MaximumLongTextSegmentSize = IshConverter.ToInteger("DALVOVIA_RALRERA_MaxLongTextSegmentSize", RegistrySetup["DALVOVIA_RALRERA_MaxLongTextSegmentSize", 1333.ToString(CultureInfo.InvariantCulture)]);

      if (MaximumLongTextSegmentSize > 1400)
      {
        throw new InvalidParameterException("DALVOVIA_RALRERA_MaxLongTextSegmentSize", this.MaximumLongTextSegmentSize.ToString(CultureInfo.InvariantCulture),
                                                "The value exceeds the maximum allowed value of " + 1400.ToString() + " characters.");
      }

      // These calls run after DatabaseConfiguration is assigned, because SetObjectLockSettings
      // takes its query wait default from the database type.
      SetTransactionTimeOut();
      SetObjectLockSettings();
    }

    private void SetTransactionTimeOut()
    {
      // The timeout is counted in minutes. "30" gives 30 minutes, while 0, a negative value or a
      // missing setting falls back to DefaultValues.Database.TransactionTimeout.
      int transactionTimeout = IshConverter.ToInteger("DALVOVIA_RALRERA_TransactionTimeOut", RegistrySetup["DALVOVIA_RALRERA_TransactionTimeOut", "0"]);
      if (transactionTimeout > 0)
      {
        this.TransactionTimeOut = TimeSpan.FromMinutes(transactionTimeout);
        LogService.Info($"transactionTimeOut[{transactionTimeout.ToString()}]");
      }
      else
      {
        this.TransactionTimeOut = DefaultValues.Database.TransactionTimeout;
      }
    }

    private void SetObjectLockSettings()
    {
      string objectLockWaitTimeMin = RegistrySetup["DALVOVIA_RALRERA_ObjectLockWaitTimeMin", ""];
      if (string.IsNullOrEmpty(objectLockWaitTimeMin))
      {
        // A missing or empty minimum uses 0.5 seconds. Values are logged only when they were set
        // explicitly.
        objectLockWaitTimeMin = "00:00:00.500";
      }
      else
      {
        LogService.Info($"objectLockWaitTimeMin[{objectLockWaitTimeMin}]");
      }
      // The text is parsed in invariant TimeSpan format, so "00:00:01.5" means 1.5 seconds and
      // unparsable text throws. The minimum and maximum are not compared here; GetNextWaitTime
      // throws later if the minimum exceeds the maximum.
      if (!TimeSpan.TryParse(objectLockWaitTimeMin, CultureInfo.InvariantCulture, out _objectLockWaitTimeMin))
      {
        throw new InvalidParameterException("DALVOVIA_RALRERA_ObjectLockWaitTimeMin", objectLockWaitTimeMin, "");
      }

      string objectLockWaitTimeMax = RegistrySetup["DALVOVIA_RALRERA_ObjectLockWaitTimeMax", ""];
      if (string.IsNullOrEmpty(objectLockWaitTimeMax))
      {
        objectLockWaitTimeMax = "00:00:02";
      }
      else
      {
        LogService.Info($"objectLockWaitTimeMax[{objectLockWaitTimeMax}]");
      }
      if (!TimeSpan.TryParse(objectLockWaitTimeMax, CultureInfo.InvariantCulture, out _objectLockWaitTimeMax))
      {
        throw new InvalidParameterException("DALVOVIA_RALRERA_ObjectLockWaitTimeMax", objectLockWaitTimeMax, "");
      }
      // Only a positive value is used. Zero, a negative value or a missing setting gives 10, the
      // value of DefaultMemoryCacheAbsoluteExpiration.
      int objectLockRetries = IshConverter.ToInteger("DALVOVIA_RALRERA_ObjectLockRetries", RegistrySetup["DALVOVIA_RALRERA_ObjectLockRetries", "0"]);
      if (objectLockRetries > 0)
      {
        ObjectLockRetries = objectLockRetries;
        LogService.Info($"objectLockRetries[{objectLockRetries.ToString()}]");
      }
      else
      {
        ObjectLockRetries = DefaultMemoryCacheAbsoluteExpiration;
      }

      string ralreraObjectLockWaittimeQuery = RegistrySetup["Dalvovia_RalreRa_ObjectLockWaitTimeQuery", ""];
      // An empty or missing value falls through to a default chosen by database type.
      if (!string.IsNullOrEmpty(ralreraObjectLockWaittimeQuery))
      {
        LogService.Info($"objectLockWaitTimeQuery[{ralreraObjectLockWaittimeQuery}]");
        if (!TimeSpan.TryParse(ralreraObjectLockWaittimeQuery, CultureInfo.InvariantCulture, out TimeSpan tmpObjectLockWaitTimeQuery))
        {
          throw new InvalidParameterException("Dalvovia_RalreRa_ObjectLockWaitTimeQuery", ralreraObjectLockWaittimeQuery, "");
        }
        ObjectLockWaitTimeQuery = tmpObjectLockWaitTimeQuery;
      }
      else
      {
        // Every database type other than SQLServer receives the Oracle default.
        ObjectLockWaitTimeQuery = DatabaseConfiguration.BaseDatabaseType switch
        {
          BaseDatabaseType.SQLServer => DatabaseConfigurationSqlServer.DefaultObjectLockWaitTimeQuery,
          _ => DatabaseConfigurationOracle.DefaultObjectLockWaitTimeQuery,
        };
      }
    }

    private void SetDatabaseProperties()
    {
      // Unlike the registry path, option values are taken as they are: nothing is parsed, zero is
      // not replaced by a default, and only the long-text size is range-checked.
      SetMaxLongTextSegmentSize();
      SetTransactionTimeout();
      SetObjectLockWaitTimeMin();
      SetObjectLockWaitTimeMax();
      SetObjectLockRetries();
      SetObjectLockWaitTimeQuery();
    }

    private void SetObjectLockWaitTimeQuery()
    {
      ObjectLockWaitTimeQuery = _databaseOptions.ObjectLockWaitTimeQuery;
      LogService.Info($"objectLockWaitTimeQuery[{this.ObjectLockWaitTimeQuery}]");
    }

    private void SetObjectLockRetries()
    {
      // A value of zero from the options is kept, whereas the registry path would replace it with
      // 10.
      ObjectLockRetries = _databaseOptions.ObjectLockRetries;
      LogService.Info($"objectLockRetries[{this.ObjectLockRetries}]");
    }

    private void SetObjectLockWaitTimeMax()
    {
      _objectLockWaitTimeMax = _databaseOptions.ObjectLockWaitTimeMax;
      LogService.Info($"objectLockWaitTimeMax[{this._objectLockWaitTimeMax}]");
    }

    private void SetObjectLockWaitTimeMin()
    {
      _objectLockWaitTimeMin = _databaseOptions.ObjectLockWaitTimeMin;
      LogService.Info($"objectLockWaitTimeMin[{this._objectLockWaitTimeMin}]");
    }

    private void SetTransactionTimeout()
    {
      TransactionTimeOut = _databaseOptions.TransactionTimeOut;
      LogService.Info($"transactionTimeOut[{_databaseOptions.TransactionTimeOut.ToString()}]");
    }

    private void SetMaxLongTextSegmentSize()
    {
      MaximumLongTextSegmentSize = _databaseOptions.MaxLongTextSegmentSize;
      // Same limit as the registry path: for example, 1400 passes and 1401 throws.
      if (MaximumLongTextSegmentSize > 1400)
      {
        throw new InvalidParameterException("MaxLongTextSegmentSize", MaximumLongTextSegmentSize.ToString(CultureInfo.CurrentCulture),
                                                "The value exceeds the maximum allowed value of " + 1400.ToString() + " characters.");
      }
    }

    private void InitializeDatabaseObjects()
    {
      // TableSetup and FolderSetup are stored in properties for the life of the instance. The LOV
      // and card-type field setups go into the cache and expire.
      InitializeTableSetup();
      InitializeFolderSetup();
      InitializeLovSetup();
      InitializeCardTypeFieldSetup();
    }

    private void InitializeTableSetup()
    {
      var t = LogService.TimerBegin();
      LogService.Info("Initializing {0}...", nameof(TableSetup));
      this.TableSetup = new TableSetup();
      LogService.TimerLap(t, nameof(TableSetup));
    }

    private void InitializeFolderSetup()
    {
      var t = LogService.TimerBegin();
      LogService.Info("Initializing {0}...", nameof(FolderSetup));
      this.FolderSetup = new FolderSetup(DatabaseConfiguration);
      LogService.TimerLap(t, nameof(FolderSetup));
    }
    
    private LOVSetup GetLovSetup()
    {
      // Fast path under the lock. On a miss the lock is released and the initializer reacquires it
      // and checks again, so two threads that miss together build only one LOVSetup.
      lock (_lockLovSetup)
      {
        if (_memoryCache.TryGetValue("LOVSetup", out var lovSetup))
        {
          return (LOVSetup)lovSetup;
        }
      }

      return this.InitializeLovSetup();
    }

    private LOVSetup InitializeLovSetup()
    {
      // The timer starts before the lock, so the logged lap includes any time spent waiting for
      // it.
      var timerToken = LogService.TimerBegin();
      lock (_lockLovSetup)
      {
        if (_memoryCache.TryGetValue("LOVSetup", out var lovSetup))
        {
          return (LOVSetup)lovSetup;
        }
        else
        {
          LogService.Info("Initializing {0}...", nameof(LOVSetup));
          LOVSetup lov = new LOVSetup(this.DatabaseConfiguration);
          LogService.TimerLap(timerToken, nameof(LOVSetup));
          // Stored with the default ten-minute lifetime. The cast assumes the entry under this key
          // is a LOVSetup.
          return (LOVSetup)_memoryCache.GetOrSetValue("LOVSetup", lov, GetMemoryCacheAbsoluteExpiration());
        }
      }
    }

    /// <summary>
    ///   Add an existing LOVSetup to avoid old one to be created upon first request.
    /// </summary>
    /// <param name="lovSetup">Setup to avoid generating old one</param>
    private void AddToMemoryCache(ILOVSetup lovSetup)
    {
      lock (_lockLovSetup)
      {
        // Takes the same lock as the LOV getter and initializer, so seeding cannot interleave with
        // a concurrent build.
        if (_memoryCache.TryGetValue("LOVSetup", out var lovSetupCache) == false) //Only setting if not already set by another thread
        {
          _memoryCache.GetOrSetValue("LOVSetup", lovSetup, GetMemoryCacheAbsoluteExpiration());
        }
      }
    }

    private CardTypeFieldSetup GetCardTypeFieldSetup()
    {
      lock (this._lockCardTypeFieldSetup)
      {
        if (_memoryCache.TryGetValue("CardTypeFieldSetup", out var cardTypeFieldSetup))
        {
          return (CardTypeFieldSetup)cardTypeFieldSetup;
        }
      }

      return InitializeCardTypeFieldSetup();
    }

    private CardTypeFieldSetup InitializeCardTypeFieldSetup()
    {
      var timerToken = LogService.TimerBegin();
      // Double-checked like the LOV path: the entry is rechecked under the lock before a new setup
      // is built.
      lock (this._lockCardTypeFieldSetup)
      {
        if (_memoryCache.TryGetValue("CardTypeFieldSetup", out var cardTypeFieldSetup))
        {
          return (CardTypeFieldSetup)cardTypeFieldSetup;
        }
        else
        {
          LogService.Info("Initializing {0}...", nameof(CardTypeFieldSetup));
          // Unlike LOVSetup, this setup is given the whole configuration rather than only
          // DatabaseConfiguration.
          CardTypeFieldSetup ctFieldSetup = new CardTypeFieldSetup(this);
          LogService.TimerLap(timerToken, nameof(CardTypeFieldSetup));
          return (CardTypeFieldSetup)_memoryCache.GetOrSetValue("CardTypeFieldSetup", ctFieldSetup, GetMemoryCacheAbsoluteExpiration());
        }
      }
    }

    /// <summary>
    ///   Add an existing CardTypeFieldSetup to avoid old one to be created upon first request.
    /// </summary>
    /// <param name="cardTypeFieldSetup">Setup to avoid generating old one</param>
    private void AddToMemoryCache(ICardTypeFieldSetup cardTypeFieldSetup)
    {
      lock (_lockCardTypeFieldSetup)
      {
        // Takes the same lock as GetCardTypeFieldSetup and InitializeCardTypeFieldSetup.
        if (!_memoryCache.TryGetValue("CardTypeFieldSetup", out _)) //Only setting if not already set by another thread
        {
          _memoryCache.GetOrSetValue("CardTypeFieldSetup", cardTypeFieldSetup, GetMemoryCacheAbsoluteExpiration());
        }
      }
    }

    private CardTypeFullDefinition GetCardTypeFullDefinition(string element)
    {
      // The entry read from CardTypeDefinitions is cast, so every entry must be a
      // CardTypeFullDefinition.
      return (CardTypeFullDefinition)this.GetCardTypeFieldSetup().CardTypeDefinitions[element];
    }
    private CardTypeFullDefinition GetCardTypeFullDefinition(long id)
    {
      return (CardTypeFullDefinition)this.GetCardTypeFieldSetup().CardTypeDefinitions[id];
    }
    private CardTypeFullDefinition GetCardTypeFullDefinition(CardTypeElement cardType)
    {
      return (CardTypeFullDefinition)this.GetCardTypeFieldSetup().CardTypeDefinitions[cardType];
    }

    private SearchSetup GetSearchSetup()
    {
      lock (_lockSearchSetup)
      {
        if (_memoryCache.TryGetValue("SearchSetup", out var searchSetup))
        {
          return (SearchSetup)searchSetup;
        }
      }

      return InitializeSearchSetup();
    }

    private SearchSetup InitializeSearchSetup()
    {
      var timerToken = LogService.TimerBegin();
      // Double-checked like the LOV path, so concurrent first reads of SearchSetup build one
      // instance.
      lock (_lockSearchSetup)
      {
        if (_memoryCache.TryGetValue("SearchSetup", out var searchSetup))
        {
          return (SearchSetup)searchSetup;
        }
        else
        {
          LogService.Info("Initializing {0}...", nameof(SearchSetup));
          // Built lazily here, on the first read of the SearchSetup property, unless the options
          // constructor seeded one.
          SearchSetup search = new SearchSetup(this);
          LogService.TimerLap(timerToken, nameof(SearchSetup));
          return (SearchSetup)_memoryCache.GetOrSetValue("SearchSetup", search, GetMemoryCacheAbsoluteExpiration());
        }
      }
    }

    /// <summary>
    ///   Add an existing SearchSetup to avoid found one to be created upon first request.
    ///   If two threads are racing to call this function, the first one creates the item, and the second one just returns the cached value.
    /// </summary>
    /// <param name="searchSetup">Setup to avoid generating found one</param>
    private void AddToMemoryCache(ISearchSetup searchSetup)
    {
      lock (_lockSearchSetup)
      {
        if (_memoryCache.TryGetValue("SearchSetup", out _) == false) // Only setting if not already set by another thread
        {
          _memoryCache.GetOrSetValue("SearchSetup", searchSetup, GetMemoryCacheAbsoluteExpiration());
        }
      }
    }

    private PrivilegeSetup GetPrivilegeSetup()
    {
      lock (_lockPrivilegeSetup)
      {
        if (_memoryCache.TryGetValue("PrivilegeSetup", out var privilegeSetup))
        {
          return (PrivilegeSetup)privilegeSetup;
        }
      }

      return InitializePrivilegeSetup();
    }

    // If two threads are racing to call this function, the first one creates the item, and the second one just returns the cached value.
    private PrivilegeSetup InitializePrivilegeSetup()
    {
      var timerToken = LogService.TimerBegin();
      lock (_lockPrivilegeSetup)
      {
        // Rechecks under the lock, since another thread may have built the entry between the
        // getter's miss and this point.
        if (_memoryCache.TryGetValue("PrivilegeSetup", out var privilegeSetup))
        {
          return (PrivilegeSetup)privilegeSetup;
        }
        else
        {
          LogService.Info("Initializing {0}...", nameof(PrivilegeSetup));
          PrivilegeSetup privilege = new PrivilegeSetup(this);
          LogService.TimerEnd(timerToken, nameof(PrivilegeSetup));
          // Cached for one minute only, through SecurityMemoryCacheAbsoluteExpiration, so
          // privileges are rebuilt far more often than the other setups.
          return (PrivilegeSetup)_memoryCache.GetOrSetValue("PrivilegeSetup", privilege, GetMemoryCacheAbsoluteExpiration(SecurityMemoryCacheAbsoluteExpiration));
        }
      }
    }
    
    [SuppressMessage("Microsoft.Design", "CA1031:Do not catch general exception types", Justification = "Any exceptions shouldn't fail other msession related code, logging is important any message is okay though")]
    private void LogEnvironmentStatistics()
    {
      // Each block has its own try/catch, so a failure drops only its own log line and the
      // remaining blocks still run.
      try
      {
        LogService.Info("Process[" + Process.GetCurrentProcess().ProcessName + "] pid[" + Process.GetCurrentProcess().Id.ToString() + "] intPtrSize[" + IntPtr.Size.ToString() + "]");
        LogService.Info(Environment.UserDomainName + @"\" + Environment.UserName + "@" + HostName);
      }
      catch
      { }
      try
      {
        StringBuilder logAssemblies = new StringBuilder();
        logAssemblies.Append("EntryAssembly[");
        try
        {
          // GetEntryAssembly can return null when there is no managed entry point. In that case
          // the brackets stay empty.
          var entryAssembly = Assembly.GetEntryAssembly();
          if (entryAssembly != null)
          {
            FileObject entryAssemblyFo = GenerateFileObject(entryAssembly.Location);
            logAssemblies.Append(entryAssemblyFo.FilePath + @""" " + entryAssemblyFo.FileVersion);
          }
        }
        catch { }
        logAssemblies.Append("] ");
        
        logAssemblies.Append("CallingAssembly[");
        // A failure for one assembly leaves its brackets empty while the others are still logged.
        try
        {
          FileObject callingAssemblyFo = GenerateFileObject(Assembly.GetCallingAssembly().Location);
          logAssemblies.Append(callingAssemblyFo.FilePath + @""" " + callingAssemblyFo.FileVersion);
        }
        catch { }
        logAssemblies.Append("] ");

        logAssemblies.Append("ExecutingAssembly[");
        try
        {
          FileObject executingAssemblyFo = GenerateFileObject(Assembly.GetExecutingAssembly().Location);
          logAssemblies.Append(executingAssemblyFo.FilePath + @""" " + executingAssemblyFo.FileVersion);
        }
        catch { }
        logAssemblies.Append("] ");

        LogService.Info(logAssemblies.ToString());
      }
      catch
      { }
      try
      {
        // Reports the file version of the assembly that defines DateTime, which is the core
        // runtime library.
        FileObject dotNetFo = GenerateFileObject(Assembly.GetAssembly(typeof(DateTime)).Location);
        LogService.Info("OS[" + Environment.OSVersion.VersionString + "] .NET[" + dotNetFo.FileVersionInfo.FileVersion + "]");
      }
      catch
      { }
      try
      {
        StringBuilder logHardware = new StringBuilder();
        logHardware.Append("ProcessorCount[" + Environment.ProcessorCount.ToString() + "] ");
        try
        {
          // Windows sets PROCESSOR_ARCHITEW6432 only for a 32-bit process on 64-bit Windows;
          // otherwise this bracket is empty.
          logHardware.Append("ProcessorArchitectureW6432[" + Environment.GetEnvironmentVariable("PROCESSOR_ARCHITEW6432") + "] ");
          logHardware.Append("ProcessorArchitecture[" + Environment.GetEnvironmentVariable("PROCESSOR_ARCHITECTURE") + "]");
        }
        catch
        {
          logHardware.Append("ProcessorArchitecture[" + Environment.GetEnvironmentVariable("PROCESSOR_ARCHITECTURE") + "]");
        }
        LogService.Info(logHardware.ToString());
      }
      catch
      { }
    }

    private static FileObject GenerateFileObject(string filePath)
    {
      // Exceptions thrown while creating the FileObject are caught by the try blocks of the
      // calling code.
      return new FileObject(filePath);
    }
  }
}
