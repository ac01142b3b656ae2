// Stand-in for SimpleJSON (the single-file Unity JSON library): JSON.Parse gives a node; an object
// node's Dictionary holds its members by key (values are nodes), as the cross-promo storage reads it.
using System.Collections.Generic;
using System.Text.Json;

namespace SimpleJSON
{
    public class JSONNode
    {
        protected readonly JsonElement element;

        internal JSONNode(JsonElement element) { this.element = element; }

        public JSONObject AsObject => this as JSONObject;

        public override string ToString() => element.GetRawText();

        internal static JSONNode From(JsonElement element) =>
            element.ValueKind == JsonValueKind.Object ? new JSONObject(element) : new JSONNode(element);
    }

    public class JSONObject : JSONNode
    {
        internal JSONObject(JsonElement element) : base(element)
        {
            foreach (var property in element.EnumerateObject())
            {
                Dictionary[property.Name] = From(property.Value);
            }
        }

        public Dictionary<string, object> Dictionary { get; } = new Dictionary<string, object>();
    }

    public static class JSON
    {
        public static JSONNode Parse(string aJSON)
        {
            using (var doc = JsonDocument.Parse(aJSON))
            {
                return JSONNode.From(doc.RootElement.Clone());
            }
        }
    }
}
