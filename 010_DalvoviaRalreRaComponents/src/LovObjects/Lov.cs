/*
 * Wraps core LOV records as Components objects that carry their own LovValues collection, and
 * groups several of them in LovList keyed by LOV Id. A Lov is built from a core LOV or a
 * LOVDefinition, with or without a starting value set, and values can be merged in later. Lov.Get
 * loads the core LOV by element. LovList converts a core list one entry at a time and enumerates
 * its Lov objects through DictionaryEnumerator.
 */
using System.Collections.Generic;
using Dalvovia.RalreRa.Configuration;
using Dalvovia.RalreRa.Configuration.Setup.LOV;
using Dalvovia.RalreRa.Core.Management;

using Dalvovia.Utilities.Common;

namespace Dalvovia.RalreRa.Components.LovObjects
{
    public class Lov : Dalvovia.RalreRa.Core.Management.LOV
    {
        public LovValues Values { get; private set; }

        #region Constructors used for ties in Components

        /// <summary>
        /// Starts with an empty LovValues, so Values is not null after either single-argument
        /// constructor.
        /// </summary>
        public Lov(Dalvovia.RalreRa.Core.Management.LOV lov) : base(lov)
        {
            Values = new LovValues();
        }

        public Lov(LOVDefinition lovDefinition) : base(lovDefinition.Id, lovDefinition.Element)
        {
            Values = new LovValues();
        }

        /// <summary>
        /// Keeps the given collection as it is, so later Add calls change the caller's instance,
        /// and passing null leaves Values null until the next Add.
        /// </summary>
        public Lov(Dalvovia.RalreRa.Core.Management.LOV lov, LovValues values) : base(lov)
        {
            Values = values;
        }

        public Lov(LOVDefinition lovDefinition, LovValues values) : base(lovDefinition.Id, lovDefinition.Element)
        {
            Values = values;
        }

        #endregion

        public void Add(LovValues lovValues)
        {
            // A null or empty Values is replaced by the passed collection itself rather than
            // merged, so the Lov and the caller then share one instance.
            if (Values == null)
            {
                Values = lovValues;
                return;
            }
            if (Values.Count == 0)
            {
                Values = lovValues;
                return;
            }
            // Otherwise each value goes through LovValues.Add, which throws when its Id is already
            // present.
            foreach (LovValue value in lovValues)
                Values.Add(value);
        }

        public void Add(LovValue lovValue)
        {
            if (Values == null)
                Values = new LovValues();
            Values.Add(lovValue);
        }

        /// <summary>
        /// Get a lov from the database by element.
        /// </summary>
        /// <param name="element">Element to retrieve</param>
        /// <returns>Lov</returns>
        public static Lov Get(string element)
        {
            LOVValueManagement lovValueManagement = new LOVValueManagement();
            // Only the LOV itself is fetched here, so the returned Lov starts with an empty
            // Values.
            return new Lov(lovValueManagement.GetLov(element));
        }
    }


    /// <summary>
    /// Describes a list of LovObjects
    /// </summary>
    public class LovList
    {
        private Dictionary<long, Lov> _lovs;

        /// <summary>
        /// Constructor of LovList
        /// </summary>
        public LovList()
        {
            _lovs = new Dictionary<long, Lov>();
        }

        /// <summary>
        /// Add a lov object to the list.
        /// </summary>
        /// <param name="lov">lov</param>
        public void Add(Lov lov)
        {
            // Dictionary.Add throws when a Lov with the same Id is already in the list.
            _lovs.Add(lov.Id, lov);
        }


        /// <summary>
        /// Add a lov list (Core) to the list.
        /// </summary>
        /// <param name="list">Lov</param>
        public void Add(List<Dalvovia.RalreRa.Core.Management.LOV> list)
        {
            foreach (Dalvovia.RalreRa.Core.Management.LOV lov in list)
            {
                this.Add(new Lov(lov));
            }
        }

        /// <summary>
        /// GetEnumerator method
        /// </summary>
        /// <returns></returns>
        public IEnumerator<Lov> GetEnumerator()
        {
            return new DictionaryEnumerator<long, Lov>(_lovs);
        }

    }
}
