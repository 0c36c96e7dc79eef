using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace Dalvovia.RalreRa.API.ClientModels.Serialization
{
    public static class XPathHelper
    {
        public static string GetElementNameWithoutAttributes(string nextElemenPath)
        {
            if(string.IsNullOrWhiteSpace(nextElemenPath))
            {
                return string.Empty;
            }
            int index = nextElemenPath.IndexOf("[");
            if(index > 0)
            {
                nextElemenPath = nextElemenPath.Substring(0, index);
            }
            nextElemenPath = nextElemenPath.Replace(Environment.NewLine, string.Empty);
            return nextElemenPath.Trim();
        }

        public static List<XAttribute> GetAttributes(string nextElemenPath)
        {
            var attributes = new List<XAttribute>();
            if(string.IsNullOrWhiteSpace(nextElemenPath))
            {
                return attributes;
            }
            int index = nextElemenPath.IndexOf("[");
            if (index > 0)
            {
                var attributeString = nextElemenPath.Substring(index, nextElemenPath.Length - index)
                    .Replace("@", "")
                    .Replace(Environment.NewLine, string.Empty)
                    .Trim();
                var atrributePairs = attributeString.Trim(new [] { '[', ']'})
                    .Split(new [] { "and" }, StringSplitOptions.None);
                foreach (var atrributePair in atrributePairs)
                {
                    // A value containing an equals sign keeps only the part before the second one.
                    var kvps = atrributePair.Split(new [] { '='});
                    if (kvps.Length == 0)
                    {
                        continue;
                    }
                    var name = kvps[0].Trim();
                    string value = string.Empty;
                    if (kvps.Length > 1)
                    {
                        value = kvps[1].Trim(new[] { ' ', '\'', '"' });
                    }
                    var xAttribute = new XAttribute(name, value);
                    attributes.Add(xAttribute);
                }
            }
            return attributes;
        }
    }
}
