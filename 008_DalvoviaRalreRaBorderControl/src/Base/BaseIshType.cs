using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Interfaces;
namespace Dalvovia.RalreRa.BorderControl.Base
{
	/// <summary>
	/// Base class for all ISHTypes that provide an API between the various components of the software.
	/// </summary>
	public abstract class BaseIshType
	{
		/// <summary>
		/// Null means the global configuration is used, looked up again on each read of
		/// Configuration.
		/// </summary>
		private readonly IProjectConfiguration _configuration;

		/// <summary>
		/// Enumerated value of the type of the current ISHType.
		/// </summary>
		public ISHType ISHType { get; protected set; }

		/// <summary>
		/// The configured project if external implementation is used or when plugins are used otherwise the global project configuration is used.
		/// </summary>
		protected IProjectConfiguration Configuration
		{
			get
			{
				// Obtain a local configuration reference if one exists, and 
				// if it does not, obtain it from the ProjectConfiguration class
				return _configuration ?? ProjectConfiguration.Current;
			}
		}

		/// <summary>
		/// Strictly create BaseIshType based on the string value of the type itself.
		/// Although this should ONLY be called by the constructors of derived classes.
		/// </summary>
		/// <param name="configuration"></param>
		protected BaseIshType(IProjectConfiguration configuration = null)
		{
			_configuration = configuration;
		}

		/// <summary>
		/// Output the type as a string, mimicking the string values in our API.
		/// </summary>
		/// <returns>American Standard Code for Information Interchange character string for the ISHType</returns>
		public override string ToString()
		{
			// The text follows ISHType, which derived classes may change after construction.
			return RalreRa.Configuration.Enumerations.ToStringFast(ISHType);
		}

		/// <summary>
		/// The hashcode of the base class refers to the hashcode of its string representation.
		/// We don't expect anybody to modify the hashcode of an ISHType, but just in case...
		/// </summary>
		public override int GetHashCode()
		{
			// Two instances with the same ISHType get the same hash code. Changing ISHType changes
			// the hash, so an instance should not be changed while it is a key in a hashed
			// collection. On runtimes that randomize string hashing this value differs between
			// processes.
			return ToString().GetHashCode();
		}
	}
}
