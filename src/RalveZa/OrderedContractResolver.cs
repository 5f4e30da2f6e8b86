/*
 * Makes Json.NET write each type's properties in alphabetical order of their JSON names. This
 * replaces the order the base resolver returns, so the output does not depend on member
 * declaration order.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace RalveZa
{
    public class OrderedContractResolver : DefaultContractResolver
    {
        protected override IList<JsonProperty> CreateProperties(System.Type type, MemberSerialization memberSerialization)
        {
            return base.CreateProperties(type, memberSerialization).OrderBy(p => p.PropertyName).ToList ();
        }
    }
}
