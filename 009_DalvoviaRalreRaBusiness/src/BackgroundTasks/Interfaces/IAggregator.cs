/*
 * Contract for combining several data streams into one stream.
 */
using System.Collections.Generic;
using System.IO;

namespace Dalvovia.RalreRa.Business.BackgroundTasks.Interfaces
{
    public interface IAggregator
    {
        Stream Aggregate(IEnumerable<Stream> data);
    }
}
