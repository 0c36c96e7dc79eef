using System;

using Dalvovia.Utilities.Common.Exceptions;

namespace Dalvovia.RalreRa.Configuration
{
  /// <summary>
  /// Redefinition of parent DalvoviaException to signify the calling module
  /// </summary>
  public abstract class ConfigurationException : DalvoviaException
  {
    /// <summary>
    /// Internal constructor making use of translated resourceId
    /// <see cref="DalvoviaException"/> <see cref="ExceptionConstants.ResourceIds"/>
    /// </summary>
    /// <param name="resourceId">Id of resource string to use</param>
    public ConfigurationException(ExceptionConstants.ResourceIds resourceId)
      : base(resourceId, "Configuration")
    { }
    /// <summary>
    /// Internal constructor making use of translated resourceId
    /// </summary>
    /// <param name="resourceId">Id of resource string to use</param>
    /// <param name="innerException">Exception wrapped in this exception.</param>
    public ConfigurationException(ExceptionConstants.ResourceIds resourceId, Exception innerException)
      : base(resourceId, "Configuration", innerException)
    { }
  }
}
