// Stand-in for the System.Net.Json library: JsonObject and JsonObjectCollection over a Newtonsoft.Json token.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace System.Net.Json
{
    /// <summary>
    /// A JSON value. It wraps a Newtonsoft token, so a JsonObject taken from inside another one
    /// shares its data: a change through either is seen by both.
    /// </summary>
    public class JsonObject
    {
        public JToken Token { get; }

        public JsonObject(JToken token)
        {
            Token = token ?? throw new ArgumentNullException(nameof(token));
        }

        /// <summary>
        /// Wraps a token: a JSON object becomes a JsonObjectCollection, anything else a JsonObject.
        /// </summary>
        public static JsonObject From(JToken token)
        {
            if (token == null) return null;
            if (token is JObject obj) return new JsonObjectCollection(obj);
            return new JsonObject(token);
        }

        /// <summary>
        /// Parses JSON text; throws JsonReaderException on text that is not JSON.
        /// </summary>
        public static JsonObject Parse(string text)
        {
            return From(JToken.Parse(text));
        }

        /// <summary>
        /// The indented JSON text.
        /// </summary>
        public override string ToString()
        {
            return Token.ToString(Formatting.Indented);
        }
    }

    /// <summary>
    /// A JSON object: named values.
    /// </summary>
    public class JsonObjectCollection : JsonObject
    {
        public JsonObjectCollection(JObject obj) : base(obj)
        {
        }
    }
}
