using System;

namespace Dalvovia.RalreRa.API.Enumerations.API25
{
    /// <summary>
    /// Enumeration of the document's levels
    /// </summary>
    public enum ISHLevel
    {
        /// <summary>
        /// Invalid Level. API call throws ArguementException exception if you specify this value
        /// </summary>
        None = 0,
        /// <summary>
        /// Logical level of the <see cref="ReferenceFields"/> instance
        /// </summary>
        Logical = 1, //LowestValue

        /// <summary>
        /// Version level of the <see cref="ReferenceFields"/> instance
        /// </summary>
        Version = 2,

        /// <summary>
        /// Language level of the <see cref="ReferenceFields"/> instance
        /// </summary>
        Language = 3, 

        /// <summary>
        /// Project specific level of the <see cref="ReferenceFields"/> instance
        /// </summary>
        Project = 4,

        /// <summary>
        /// Project Assignee sepcific level of the <see cref="ReferenceFields"/> instance
        /// </summary>
        ProjectAssignee = 5 //HighestValue
    }
}
