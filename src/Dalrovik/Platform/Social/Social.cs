using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Dalrovik.Platform.Social
{
    /// <summary>
    /// A player as the social services describe one; each service has its own subclass.
    /// </summary>
    public class Person
    {
        public string PersonId { get; set; }
        public string Alias { get; set; }
    }

    public class FriendScore
    {
        /// <summary>
        /// Read as the subclass its "$type" tag names (see SerializedTypeBinder).
        /// </summary>
        [JsonConverter(typeof(SerializedTypeBinder))]
        public Person Person { get; set; }
        public long Score { get; set; }
        public long Rank { get; set; }
    }

    /// <summary>
    /// Reads a Person whose JSON carries a "$type" tag, as the type registered for that tag.
    /// </summary>
    public class SerializedTypeBinder : JsonConverter
    {
        private static Dictionary<string, Type> types = new Dictionary<string, Type>();

        public static void RegisterType(string tag, Type type)
        {
            types[tag] = type;
        }

        public override bool CanConvert(Type objectType)
        {
            return typeof(Person).IsAssignableFrom(objectType);
        }

        public override bool CanWrite
        {
            get { return false; }
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
            {
                return null;
            }

            JObject json = JObject.Load(reader);
            Type type;
            if (!types.TryGetValue((string)json["$type"] ?? "", out type))
            {
                type = objectType;
            }
            json.Remove("$type");
            return json.ToObject(type, serializer);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }
    }
}
