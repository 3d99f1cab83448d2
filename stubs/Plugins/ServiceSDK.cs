// Stands in for the maker's web-service SDK (Britetro.ServiceSDK): a query parameter and the
// helper that joins parameters into the query part of a web-service URL.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Britetro.ServiceSDK.Data
{
    public class Parameter
    {
        public string Name;
        public string Value;

        public Parameter(string name, string value) { Name = name; Value = value; }
    }
}

namespace Britetro.ServiceSDK.Common
{
    using Britetro.ServiceSDK.Data;

    public static class ParameterUtils
    {
        /// <summary>"name=value&amp;name2=value2", values URL-escaped; the caller puts the '?' in front.</summary>
        public static string GetParamesQuery(List<Parameter> parameters) =>
            string.Join("&", parameters.Select(p => p.Name + "=" + Uri.EscapeDataString(p.Value ?? "")));
    }
}
