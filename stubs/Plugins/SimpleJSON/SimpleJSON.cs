// Stand-in for SimpleJSON (JSON.Parse, JSONNode, JSONArray): parses with System.Text.Json into
// nodes read by key or index. A key or index that is not there gives a node that compares equal
// to null, whose Value is "" and whose AsInt is 0; JSON null compares equal to null as well.
// Text that is not JSON parses to null.
using System.Globalization;
using System.Text.Json;

namespace SimpleJSON
{
    public static class JSON
    {
        public static JSONNode Parse(string aJSON)
        {
            if (string.IsNullOrEmpty(aJSON))
                return null;
            try
            {
                using (JsonDocument document = JsonDocument.Parse(aJSON))
                {
                    return JSONNode.From(document.RootElement.Clone());
                }
            }
            catch (JsonException)
            {
                return null;
            }
        }
    }

    public class JSONNode
    {
        private readonly JsonElement m_Element;

        private readonly bool m_IsMissing;

        internal JSONNode(JsonElement element, bool isMissing)
        {
            m_Element = element;
            m_IsMissing = isMissing;
        }

        internal static JSONNode From(JsonElement element)
        {
            if (element.ValueKind == JsonValueKind.Array)
                return new JSONArray(element);
            return new JSONNode(element, false);
        }

        private static JSONNode Missing()
        {
            return new JSONNode(default(JsonElement), true);
        }

        /// <summary>
        /// A node that stands for nothing: a missing key or index, or JSON null.
        /// </summary>
        private bool IsNothing
        {
            get { return m_IsMissing || m_Element.ValueKind == JsonValueKind.Null; }
        }

        public JSONNode this[string aKey]
        {
            get
            {
                JsonElement value;
                if (!m_IsMissing && m_Element.ValueKind == JsonValueKind.Object && aKey != null && m_Element.TryGetProperty(aKey, out value))
                    return From(value);
                return Missing();
            }
        }

        public JSONNode this[int aIndex]
        {
            get
            {
                if (!m_IsMissing && m_Element.ValueKind == JsonValueKind.Array && aIndex >= 0 && aIndex < m_Element.GetArrayLength())
                    return From(m_Element[aIndex]);
                return Missing();
            }
        }

        public int Count
        {
            get
            {
                if (m_IsMissing)
                    return 0;
                switch (m_Element.ValueKind)
                {
                    case JsonValueKind.Array:
                        return m_Element.GetArrayLength();
                    case JsonValueKind.Object:
                        int count = 0;
                        foreach (JsonProperty property in m_Element.EnumerateObject())
                            count++;
                        return count;
                    default:
                        return 0;
                }
            }
        }

        /// <summary>
        /// A string's text, a number or boolean as written; "" for anything else.
        /// </summary>
        public string Value
        {
            get
            {
                if (m_IsMissing)
                    return string.Empty;
                switch (m_Element.ValueKind)
                {
                    case JsonValueKind.String:
                        return m_Element.GetString();
                    case JsonValueKind.Number:
                    case JsonValueKind.True:
                    case JsonValueKind.False:
                        // A number gives its text as written, so 1.50 stays "1.50", whereas
                        // SimpleJSON stores a double and gives "1.5".
                        return m_Element.GetRawText();
                    // JSON null gives "" here, whereas SimpleJSON's null node gives the text
                    // "null".
                    default:
                        return string.Empty;
                }
            }
        }

        public int AsInt
        {
            get
            {
                double value;
                if (double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
                    return (int)value;
                return 0;
            }
        }

        public bool AsBool
        {
            get
            {
                bool value;
                // Any Value that is not a boolean gives false here, whereas SimpleJSON gives true
                // for any non-empty Value. So "1" or "yes" reads false here and true there.
                if (bool.TryParse(Value, out value))
                    return value;
                return false;
            }
        }

        public JSONArray AsArray
        {
            get { return this as JSONArray; }
        }

        public static implicit operator string(JSONNode d)
        {
            return (d == null) ? null : d.Value;
        }

        public static bool operator ==(JSONNode a, object b)
        {
            bool aIsNothing = ReferenceEquals(a, null) || a.IsNothing;
            JSONNode bNode = b as JSONNode;
            bool bIsNothing = ReferenceEquals(b, null) || (!ReferenceEquals(bNode, null) && bNode.IsNothing);
            if (aIsNothing || bIsNothing)
                return aIsNothing && bIsNothing;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(JSONNode a, object b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return this == obj;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }

    public class JSONArray : JSONNode
    {
        internal JSONArray(JsonElement element)
            : base(element, false)
        {
        }
    }
}
