// Small replacement for the SimpleJSON library (namespace SimpleJSON): the members this game calls,
// handing the parsing on to System.Text.Json.
using System.Text.Json;

namespace SimpleJSON
{
    public static class JSON
    {
        public static JSONNode Parse(string aJSON)
        {
            return new JSONNode(JsonDocument.Parse(aJSON).RootElement);
        }
    }

    // A missing key gives an empty node: its Value is "" and its AsInt 0.
    public class JSONNode
    {
        private readonly JsonElement element;

        internal JSONNode(JsonElement element)
        {
            this.element = element;
        }

        public JSONNode this[string aKey]
        {
            get
            {
                JsonElement child = default(JsonElement);
                if (element.ValueKind == JsonValueKind.Object)
                {
                    element.TryGetProperty(aKey, out child);
                }
                return new JSONNode(child);
            }
        }

        public string Value
        {
            get
            {
                switch (element.ValueKind)
                {
                    case JsonValueKind.String:
                        return element.GetString();
                    case JsonValueKind.Number:
                    case JsonValueKind.True:
                    case JsonValueKind.False:
                        return element.GetRawText();
                    // A JSON null gives an empty string here, where SimpleJSON's null node gives
                    // the text "null".
                    default:
                        return "";
                }
            }
        }

        public int AsInt
        {
            get
            {
                double number;
                double.TryParse(Value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out number);
                return (int)number;
            }
        }
    }
}
