// Stand-in for TinyJson: string.FromJson<T>() hands on to Newtonsoft.Json, filling public fields (readonly ones too, as TinyJson does).
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace TinyJson
{
    public static class JSONParser
    {
        static readonly JsonSerializerSettings Settings = new JsonSerializerSettings { ContractResolver = new FieldsResolver() };

        public static T FromJson<T>(this string json)
        {
            return JsonConvert.DeserializeObject<T>(json, Settings);
        }

        class FieldsResolver : DefaultContractResolver
        {
            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var property = base.CreateProperty(member, memberSerialization);
                if (member is FieldInfo)
                {
                    property.Writable = true;
                }
                return property;
            }
        }
    }
}
