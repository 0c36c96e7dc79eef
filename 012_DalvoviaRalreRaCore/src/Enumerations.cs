using System;
using Dalvovia.RalreRa.Configuration;

namespace Dalvovia.RalreRa.Core
{
	/// <summary>
	/// Chooses whether to filter cards by their active state.
	/// </summary>
	public enum ActivityFilter
	{
		/// <summary>
		///     Instruct the system to not apply this filter in the result de
		/// </summary>
		None = 0,

		/// <summary>
		///     Only return active cards
		/// </summary>
		Active = 1,

		/// <summary>
		///     Only return inactive cards
		/// </summary>
		Inactive = 2
	}

	/// <summary>
	/// Values without explicit numbers follow on from Data = 0, so reordering them changes their
	/// numbers.
	/// </summary>
	public enum BaseFolder
	{
		Data = 0,
		System,
		Favorites,
		EditorTemplate,
		None,
		ISHProject
	}

	/// <summary>
	/// Converts the Core enumerations to and from the text stored in the database.
	/// </summary>
	public static class Enumerations
	{
		/// <summary>Reads a stored progress status; the full text and its one-letter alias are accepted, ignoring case.</summary>
		public static ProgressStatus ConvertToProgressStatus(string value)
		{
			switch ((value ?? string.Empty).ToUpperInvariant())
			{
				case Constants.ProgressStatusSuccess:
				case Constants.ProgressStatusSuccessAlias:
					return ProgressStatus.Success;
				case Constants.ProgressStatusFailed:
				case Constants.ProgressStatusFailedAlias:
					return ProgressStatus.Failed;
				case Constants.ProgressStatusWarning:
				case Constants.ProgressStatusWarningAlias:
					return ProgressStatus.Warning;
				case Constants.ProgressStatusCalculate:
				case Constants.ProgressStatusCalculateAlias:
					return ProgressStatus.Calculate;
				case Constants.ProgressStatusBusy:
				case Constants.ProgressStatusBusyAlias:
					return ProgressStatus.Busy;
				case Constants.ProgressStatusError:
				case Constants.ProgressStatusErrorAlias:
					return ProgressStatus.Error;
				default:
					throw new ArgumentOutOfRangeException("value", "Unknown ProgressStatus '" + value + "' was requested.");
			}
		}

		/// <summary>Gives the stored text of a progress status.</summary>
		public static string ConvertProgressStatusToString(ProgressStatus progressStatus)
		{
			switch (progressStatus)
			{
				case ProgressStatus.Success:
					return Constants.ProgressStatusSuccess;
				case ProgressStatus.Failed:
					return Constants.ProgressStatusFailed;
				case ProgressStatus.Warning:
					return Constants.ProgressStatusWarning;
				case ProgressStatus.Calculate:
					return Constants.ProgressStatusCalculate;
				case ProgressStatus.Busy:
					return Constants.ProgressStatusBusy;
				case ProgressStatus.Error:
					return Constants.ProgressStatusError;
				default:
					throw new ArgumentOutOfRangeException("progressStatus", "Unknown ProgressStatus '" + progressStatus + "' was requested.");
			}
		}

		/// <summary>Reads a stored detail status; the full text and its one-letter alias are accepted, ignoring case.</summary>
		public static DetailStatus ConvertToDetailStatus(string value)
		{
			switch ((value ?? string.Empty).ToUpperInvariant())
			{
				case Constants.DetailStatusSuccess:
				case Constants.DetailStatusSuccessAlias:
					return DetailStatus.Success;
				case Constants.DetailStatusFailed:
				case Constants.DetailStatusFailedAlias:
					return DetailStatus.Failed;
				case Constants.DetailStatusWarning:
				case Constants.DetailStatusWarningAlias:
					return DetailStatus.Warning;
				case Constants.DetailStatusError:
				case Constants.DetailStatusErrorAlias:
					return DetailStatus.Error;
				case Constants.DetailStatusInformation:
				case Constants.DetailStatusInformationAlias:
					return DetailStatus.Information;
				default:
					throw new ArgumentOutOfRangeException("value", "Unknown DetailStatus '" + value + "' was requested.");
			}
		}

		/// <summary>Gives the stored text of a detail status.</summary>
		public static string ConvertDetailStatusToString(DetailStatus detailStatus)
		{
			switch (detailStatus)
			{
				case DetailStatus.Success:
					return Constants.DetailStatusSuccess;
				case DetailStatus.Failed:
					return Constants.DetailStatusFailed;
				case DetailStatus.Warning:
					return Constants.DetailStatusWarning;
				case DetailStatus.Error:
					return Constants.DetailStatusError;
				case DetailStatus.Information:
					return Constants.DetailStatusInformation;
				default:
					throw new ArgumentOutOfRangeException("detailStatus", "Unknown DetailStatus '" + detailStatus + "' was requested.");
			}
		}

		/// <summary>Reads a stored date time kind ("UTC" or "LOCAL", ignoring case).</summary>
		public static DateTimeKind ConvertToDateTimeKind(string value)
		{
			switch ((value ?? string.Empty).ToUpperInvariant())
			{
				case Constants.DateTimeKindUTCName:
					return DateTimeKind.Utc;
				case Constants.DateTimeKindLocalName:
					return DateTimeKind.Local;
				default:
					throw new ArgumentOutOfRangeException("value", "Unknown DateTimeKind '" + value + "' was requested.");
			}
		}

		/// <summary>Gives the stored text of a date time kind; only Utc and Local are stored.</summary>
		public static string ConvertDateTimeKindToString(DateTimeKind dateTimeKind)
		{
			switch (dateTimeKind)
			{
				case DateTimeKind.Utc:
					return Constants.DateTimeKindUTCName;
				case DateTimeKind.Local:
					return Constants.DateTimeKindLocalName;
				default:
					throw new ArgumentOutOfRangeException("dateTimeKind", "Unknown DateTimeKind '" + dateTimeKind + "' was requested.");
			}
		}

		/// <summary>Reads an operator by its member name, ignoring case ("In", "notcontains"); "eq" is Equal.</summary>
		public static FilterFieldValueOperator ToFilterFieldValueOperator(this string value)
		{
			if (string.Equals(value, "eq", StringComparison.OrdinalIgnoreCase))
				return FilterFieldValueOperator.Equal;
			foreach (string name in Enum.GetNames(typeof(FilterFieldValueOperator)))
			{
				if (string.Equals(name, value, StringComparison.OrdinalIgnoreCase))
				{
					return (FilterFieldValueOperator)Enum.Parse(typeof(FilterFieldValueOperator), name);
				}
			}
			throw new ArgumentOutOfRangeException("value", "Unknown FilterFieldValueOperator '" + value + "' was requested.");
		}
	}
}
