// Stand-in for the Windows Runtime JSON API (Windows.Data.Json), which is not available off
// Windows: exactly the types and members PATMOBILE calls, parsing with Newtonsoft.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Windows.Data.Json
{
    internal interface IJsonValue
    {
        JsonObject GetObject();
        string GetString();
    }

    internal class JsonArray : IEnumerable<IJsonValue>
    {
        private readonly List<IJsonValue> _items = new List<IJsonValue>();

        /// <summary>
        /// On text that is not a JSON array it returns false and leaves an empty array.
        /// </summary>
        public static bool TryParse(string input, out JsonArray result)
        {
            result = new JsonArray();
            JArray array;
            try
            {
                array = JArray.Parse(input);
            }
            catch (JsonException)
            {
                return false;
            }
            foreach (JToken token in array)
            {
                result._items.Add(new JsonValue(token));
            }
            return true;
        }

        public IEnumerator<IJsonValue> GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    internal class JsonObject
    {
        private readonly JObject _object;

        internal JsonObject(JObject o)
        {
            _object = o;
        }

        public bool TryGetValue(string key, out IJsonValue value)
        {
            JToken token;
            if (_object.TryGetValue(key, out token))
            {
                value = new JsonValue(token);
                return true;
            }
            value = null;
            return false;
        }
    }

    /// <summary>
    /// As in WinRT, GetObject and GetString throw when the value is of another JSON type.
    /// </summary>
    internal class JsonValue : IJsonValue
    {
        private readonly JToken _token;

        internal JsonValue(JToken token)
        {
            _token = token;
        }

        public JsonObject GetObject()
        {
            if (_token.Type != JTokenType.Object)
            {
                throw new InvalidOperationException("The JSON value is not an object.");
            }
            return new JsonObject((JObject)_token);
        }

        public string GetString()
        {
            if (_token.Type != JTokenType.String)
            {
                throw new InvalidOperationException("The JSON value is not a string.");
            }
            return (string)_token;
        }
    }
}
