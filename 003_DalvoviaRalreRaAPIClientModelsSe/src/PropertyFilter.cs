/*
 * List of property selector lambdas; each lambda's member name decides which properties get
 * written.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace Dalvovia.RalreRa.API.ClientModels.Serialization
{
    public class PropertyFilter<T> : List<Expression<Func<T, object>>>
    {
        public PropertyFilter()
        {
            
        }
    }
}
