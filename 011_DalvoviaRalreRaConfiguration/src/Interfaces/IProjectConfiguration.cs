using System;
using System.Collections.Generic;
using Dalvovia.RalreRa.Configuration.Setup.CardTypeSetup;
using Dalvovia.RalreRa.Configuration.Setup.Table;
using Dalvovia.Utilities.Common;
using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Configuration.Interfaces
{
    /// <summary>
    /// The main entry point to the whole project configuration; each setup part is reached through
    /// it.
    /// </summary>
    public interface IProjectConfiguration
    {
        #region GetErrorDescription()
        /// <summary>
        /// Provides the error text of the passed exception.
        /// </summary>
        /// <param name="language">touse language of the Dalvovia exception resource file or .Net Globalization (e.g. "US_us")</param>
        /// <param name="exception">By default only DalvoviaException are handled gracefully by providing the error text.
        /// By providing a custom resource file the base .Net Exception class can be supported.</param>
        /// <returns></returns>
        string GetErrorDescription(string language, Exception exception);

        /// <summary>
        /// handled gracefully by providing the error text based on the provided 
        /// <see cref="Dalvovia.RalreRa.Configuration.APIConfiguration.ExceptionResourceFileName"/>.
        /// By providing a custom resource file the base .Net Exception class can be supported.
        /// </summary>
        /// <param name="language">touse language of the Dalvovia exception resource file or .Net Globalization (e.g. "US_us")</param>
        /// <param name="dalvoviaException">DalvoviaException you want to acquire the error text for.</param>
        /// <returns>General user messages in specified resourcefile which matches the passed exception's variables</returns>
        string GetErrorDescription(string language, DalvoviaException dalvoviaException);
        #endregion GetErrorDescription()

        /// <summary>
        /// Application name of the product.
        /// </summary>
        string ApplicationName { get; }
        /// <summary>
        /// Maximum lifetime for an issued team user authentication cookie, we don't explictly
        /// ask on cookie timeout, we ask for the authentication context to have expired as this
        /// is the check most exposed to back-end service developers.... if the Forms authentication ticket
        /// has expired so will the token give back the authentication context based on the provided typical
        /// token string
        /// </summary>
        TimeSpan AuthenticationContextExpirationPeriod { get; }
        /// <summary>
        /// Named configuration file values, read with a default for missing names.
        /// </summary>
        IConfigurationFileSetup ConfigurationFileSetup { get; }
        /// <summary>
        /// Connection string of the project database.
        /// </summary>
        string ConnectString { get; }
        IDatabaseConfiguration DatabaseConfiguration { get; }
        /// <summary>
        /// Largest segment size used when long text is split up.
        /// </summary>
        int MaximumLongTextSegmentSize { get; }
        /// <summary>
        /// Strings exceeding 4000 ends in a ORA-01461 exception: 
        /// ORA-01461: can bind a LONG value only for insert into a LONG column
        /// </summary>
        int MaximumInStringValue { get; }
        /// <summary>
        /// Lowest event level that gets logged.
        /// </summary>
        EventLevel EventLevel { get; }
        IFolderSetup FolderSetup { get; }
        IPrivilegeSetup PrivilegeSetup { get; }

        #region Product Installation paths
        /// <summary>
        /// Install directory of the product, where the application files live.
        /// </summary>
        string AppDir { get; }
        /// <summary>
        /// Directory for data files of the product.
        /// </summary>
        string DataDir { get; }
        /// <summary>
        /// Directory where plugins are loaded from.
        /// </summary>
        string PluginDir { get; }
        #endregion Product Installation paths

        #region GetMemoryCacheAbsoluteExpiration()
        /// <summary>
        /// Every call gets you a new <see cref="System.TimeSpan"/> object 
        /// incrementd with a configured random value in the configuration file.
        /// The random value is to avoid massive (global) cache removal based on
        /// expiration at the same time .... during high server demand.
        /// </summary>
        /// <returns><see cref="System.TimeSpan"/></returns>
        TimeSpan GetMemoryCacheAbsoluteExpiration();
        /// <summary>
        /// Every call gets you a new <see cref="System.TimeSpan"/> object 
        /// incrementd with a configured random value in the configuration file.
        /// The random value is to avoid massive (global) cache removal based on
        /// expiration at the same time .... during high server demand.
        /// </summary>
        /// <remarks>Generally expiration will take place by or by after the defined
        /// <paramref name="minutes"/>, this based on the implementation of the
        /// expiration strategy/mechanism.</remarks>
        /// <param name="minutes">minutes before expiration occurs, an integer value, e.g. "120" for 2 hours</param>
        /// <returns><see cref="System.TimeSpan"/></returns>
        TimeSpan GetMemoryCacheAbsoluteExpiration(int minutes);
        #endregion GetMemoryCacheAbsoluteExpiration()

        #region Cardtype
       
        /// <summary>
        /// A card type can be looked up by id, by name or by element.
        /// </summary>
        CardType GetCardType(long cardType);
        CardType GetCardType(string cardType);
        CardType GetCardType(CardTypeElement cardType);
        /// <summary>
        /// something similar to GetCardType(string cardType) and GetCardType(long cardType)
        /// This one is more low-level reading from configuration into objects to have it readily available
        /// </summary>
        /// <param name="cardType"></param>
        /// <returns></returns>
        CardTypes GetCardTypes(CardTypeElement cardType);
        #endregion Cardtype

        #region GetColumnDefinition()
        /// <summary>
        /// Looks up one column of one table in the table setup.
        /// </summary>
        ColumnDefinition GetColumnDefinition(string tableName, string columnName);
        #endregion GetColumnDefinition()

        #region FieldDefinitions

        /// <summary>
        /// Returns you the <see cref="IFieldDefinition"/> setup of the requested
        /// Id based on the 'Dalvoviafieldconfig.xml' Once the 'DalvoviaConfiguration' class has been
        /// loaded either via the 'Project.Configuration.[ProjectName]' singleton.
        /// </summary>
        /// <param name="id">Id of the requested 'field'</param>
        /// <returns></returns>
        IFieldDefinition GetFieldDefinition(long id);
        /// <summary>
        /// Returns you the <see cref="IFieldDefinition"/> setup of the requested
        /// Id based on the 'Dalvoviafieldconfig.xml' Once the 'DalvoviaConfiguration' class has been
        /// loaded either via the 'Project.Configuration.[ProjectName]' singleton.
        /// </summary>
        /// <param name="element">Element/Name of the requested 'field'</param>
        /// <returns></returns>
        IFieldDefinition GetFieldDefinition(string element);
        /// <summary>
        /// Returns you the <see cref="IFieldDefinition"/> setup of the requested
        /// Id based on the 'Dalvoviafieldconfig.xml' Once the 'DalvoviaConfiguration' class has been
        /// loaded either via the 'Project.Configuration.[ProjectName]' singleton.
        /// </summary>
        /// <param name="element">Element/Name of the requested 'field'</param>
        /// <param name="fieldDefinition">output <see cref="IFieldDefinition"/> result</param>
        /// <returns>yes/no whether Element/Name of the requested 'field' exists</returns>
        bool TryGetFieldDefinition(string element, out IFieldDefinition fieldDefinition);
        /// <summary>
        /// Returns you <see cref="IFieldDefinition"/> cache-able collection as described
        /// in 'Dalvovia/Dalvoviafieldconfig.xml' Once the 'DalvoviaConfiguration' class has been
        /// loaded either via the 'Project.Configuration.[ProjectName]' singleton
        /// </summary>
        /// <param name="cardType">name of cardtype e.g. "XOBJECT"</param>
        /// <returns><see cref="FieldDefinitions">FieldDefinitions</see> relevant <see cref="IFieldDefinition">IFieldDefinition</see> per cardtype</returns>
        FieldDefinitions GetFieldDefinitions(string cardType);
        /// <summary>
        /// Returns you <see cref="IFieldDefinition"/> cache-able collection as described
        /// in 'Dalvovia/Dalvoviafieldconfig.xml' Once the 'DalvoviaConfiguration' class has been
        /// loaded either via the 'Project.Configuration.[ProjectName]' singleton
        /// </summary>
        /// <param name="cardType">taken from <see cref="CardTypeElement">CardTypeElement</see></param>
        /// <returns><see cref="FieldDefinitions">FieldDefinitions</see> relevant <see cref="IFieldDefinition">IFieldDefinition</see> per cardtype</returns>
        FieldDefinitions GetFieldDefinitions(CardTypeElement cardType);
        #endregion FieldDefinitions

        #region LovDefinitions
        /// <summary>
        /// Returns you <see cref="LOVDefinition">LOVDefinition</see> cache-able collection as described
        /// in 'Dalvovia/LOVConfiguration.xml' Once the 'DalvoviaConfiguration' class or 'LOVSetup' has been
        /// loaded either via the 'Project.Configuration.[ProjectName]' singleton
        /// </summary>
        /// <param name="id">unique identifier of the requested list</param>
        /// <returns><see cref="LOVDefinition">LOVDefinition</see></returns>
        Setup.LOV.LOVDefinition GetLOVDefinition(long id);
        /// <summary>
        /// Returns you <see cref="LOVDefinition">LOVDefinition</see> cache-able collection as described
        /// in 'Dalvovia/LOVConfiguration.xml' Once the 'DalvoviaConfiguration' class or 'LOVSetup' has been
        /// loaded either via the 'Project.Configuration.[ProjectName]' singleton
        /// </summary>
        /// <param name="element">element name of the looked up list e.g. 'ish:namefolding'</param>
        /// <returns><see cref="LOVDefinition">LOVDefinition</see></returns>
        Setup.LOV.LOVDefinition GetLOVDefinition(string element);
        #endregion LovDefinitions

        /// <summary>
        /// A smaller set of field definitions for a card type, for cases that do not need the full
        /// set.
        /// </summary>
        MinimalFields GetMinimalFieldDefinitions(string cardType);
        MinimalFields GetMinimalFieldDefinitions(CardTypeElement cardType);
        /// <summary>
        /// If in the configuration you defined 'cascade-delete' to true, then this method return true
        /// </summary>
        /// <param name="cardType"></param>
        /// <returns></returns>
        bool CascadeDeleteReferences(string cardType);

        /// <summary>
        /// Writes the loaded configuration to the log.
        /// </summary>
        void Log();

        /// <summary>
        /// Registry values of the application, read with a default for missing keys.
        /// </summary>
        IRegistrySetup RegistrySetup { get; }

        #region Search related member
        /// <summary>
        /// Search engine settings and search field names.
        /// </summary>
        ISearchSetup SearchSetup { get; }
        #endregion

        #region TableSetup
        /// <summary>
        /// Table definitions taken from the table configuration.
        /// </summary>
        ITableSetup TableSetup { get; }
        /// <summary>
        /// Maximum lifetime for a transaction, may as well be the maximum
        /// time a DB connection may be used for sending commands w/o getting results 
        /// back, this includes the synconus inserting of blobs of content/themes
        /// </summary>
        TimeSpan TransactionTimeOut { get; }
        #endregion

        #region Locking
        /// <summary>
        /// How many attempts to execute an <see cref="System.Data.IDbCommand"/> will be done before throwing a database exception
        /// </summary>
        int ObjectLockRetries { get; }
        /// <summary>
        /// When acquiring a "Query" Lock, how long a thread should wait before timing out
        /// </summary>
        TimeSpan ObjectLockWaitTimeQuery { get; }
        /// <summary>
        /// Gets the next wait time between <see cref="LockManager.ObjectLockMinWaitTime"/> and <see cref="LockManager.ObjectLockMaxWaitTime"/>
        /// </summary>
        /// <example>When acquiring Query Lock, with first attempt a thread should wait for a while (GetNextLockWaitTime()) using a 'rondom' wait time</example>
        TimeSpan GetNextLockWaitTime();
        /// <summary>
        /// Gets the next wait time [such] that <paramref name="minValue"/> is inclusive and <paramref name="maxValue"/> is exclusive; 
        /// that is, the range of return values includes <paramref name="minValue"/> but not <paramref name="maxValue"/>.
        /// </summary>
        /// <param name="minValue">inclusive</param>
        /// <param name="maxValue">exclusive</param>
        TimeSpan GetNextWaitTime(TimeSpan minValue, TimeSpan maxValue);
        #endregion

        #region Resources based on exceptions
        /// <summary>
        /// provides all languages supported for embedded-resource based exception handling
        /// </summary>
        /// <returns>array of language codes, e.g. string[] {en_US"}</returns>
        List<string> GetExceptionResourceLanguages();
        /// <summary>
        /// Returns the resource or Json file for a language; the prefix defaults to isAuthor.
        /// </summary>
        string GetResourceFile(string language, string resourceFilePrefix = "isAuthor");
        #endregion

        #region Password
        /// <summary>
        /// Password rules: length, age, history, lockout and exempt accounts.
        /// </summary>
        IDalvoviaPasswordSettings DalvoviaPasswordSettings { get; }
        #endregion

        #region URI Resolver 
        /// <summary>
        /// Path of the XML catalog the resolver is set up from.
        /// </summary>
        string XMLCatalogFile { get; }

        /// <summary>
        /// The <see cref="ProjectConfiguration"/> will initialize a <see cref="IXmlResolverUsingCatalog"/> with the setting provided in <see cref="XMLCatalogFile"/>
        /// </summary>
        IXmlResolverUsingCatalog XmlResolver { get; }
        #endregion
        #region Hostname Of The Ralrera
        /// <summary>
        /// get the ralreRa hostName
        /// </summary>
        string HostName { get; }
        #endregion

        /// <summary>
        /// Two flags that change delete behaviour for document objects and publication outputs.
        /// </summary>
        bool DocumentObjDeleteDenyExpandedLogicalObjectDelete { get;}
        bool PublicationOutputDeleteDenyExpandedLogicalObjectDelete { get;}
    }
}
