/*
 * Base for the match checks. Subclasses record, per key, which component objects supply it
 * (Assigned) and which use it (InUse), then turn mismatches into log entries.
 */
using System.Collections.Generic;
using Dalvovia.RalreRa.BorderControl;
using Dalvovia.RalreRa.Components.ComponentObjects.Base;

namespace Dalvovia.RalreRa.Business.Utilities
{
	abstract internal class MatchList
	{
		public Dictionary<string, List<ComponentObject>> Assigned { get; }
		public Dictionary<string, List<ComponentObject>> InUse { get; }

		protected MatchList()
		{
			Assigned = new Dictionary<string, List<ComponentObject>>();
			InUse = new Dictionary<string, List<ComponentObject>>();
		}

		/// <summary>
		/// Groups objects under a key and creates the list the first time the key is seen. The same
		/// object added twice stays in the list twice, so counts reflect field entries, not
		/// distinct objects.
		/// </summary>
		protected void AddAssignment(string value, ComponentObject componentObject)
		{
			if (Assigned.TryGetValue(value, out var list))
				list.Add(componentObject);
			else
			{
				list = new List<ComponentObject>();
				list.Add(componentObject);

				Assigned.Add(value, list);
			}
		}

		protected void AddInUse(string value, ComponentObject componentObject)
		{
			if (InUse.TryGetValue(value, out var list))
				list.Add(componentObject);
			else
			{
				list = new List<ComponentObject>();
				list.Add(componentObject);

				InUse.Add(value, list);
			}
		}

		abstract public List<LogEntry> GetLogEntries();
	}

}
