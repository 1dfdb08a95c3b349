/*
 * Converts between JSON text and plain collections. jsonDecode parses with JsonDocument and walks
 * the tree recursively through ToObject. jsonEncode hands the object to JsonSerializer with
 * relaxed escaping.
 */
using System.Collections;
using System.Text.Json;

/// <summary>
/// JSON to and from Hashtable (objects), ArrayList (arrays), string, double, bool and null, on top
/// of the framework's JSON reader and writer.
/// </summary>
public class KMMiniJSON
{
    private static readonly JsonSerializerOptions _options = new JsonSerializerOptions { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

    /// <summary>
    /// Returns null for text that is not valid JSON.
    /// </summary>
    public static object jsonDecode(string json)
    {
        try
        {
            // The document is disposed after conversion. ToObject has already copied the strings
            // and numbers out of it.
            using (JsonDocument document = JsonDocument.Parse(json))
            {
                return ToObject(document.RootElement);
            }
        }
        catch
        {
            // Any exception gives null, including one for a null argument. The text "null" also
            // decodes to null, so a null result does not by itself mean the text was invalid.
            return null;
        }
    }

    public static string jsonEncode(object json)
    {
        return JsonSerializer.Serialize<object>(json, _options);
    }

    private static object ToObject(JsonElement element)
    {
        switch (element.ValueKind)
        {
            case JsonValueKind.Object:
                var table = new Hashtable();
                foreach (JsonProperty property in element.EnumerateObject())
                {
                    // When a property name repeats, the later value overwrites the earlier one.
                    table[property.Name] = ToObject(property.Value);
                }
                return table;
            case JsonValueKind.Array:
                var list = new ArrayList();
                foreach (JsonElement item in element.EnumerateArray())
                {
                    list.Add(ToObject(item));
                }
                return list;
            case JsonValueKind.String:
                return element.GetString();
            case JsonValueKind.Number:
                // Every number becomes a double, so 3 comes back as 3.0, and integers above 2^53
                // can lose precision.
                return element.GetDouble();
            case JsonValueKind.True:
                return true;
            case JsonValueKind.False:
                return false;
            default:
                // Reached for JSON null.
                return null;
        }
    }
}
