// Stand-in for the publisher SDK's PlatformJSON: a JSON object of named fields (strings, numbers,
// booleans, nested objects as PlatformJSON), read from text and written back as text. Text that is
// not a JSON object reads as an empty object.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Json;

public class PlatformJSON
{
    public Dictionary<string, object> fields = new Dictionary<string, object>();

    public PlatformJSON()
    {
    }

    public PlatformJSON(string text)
    {
        try
        {
            using (JsonDocument doc = JsonDocument.Parse(text ?? string.Empty))
            {
                if (doc.RootElement.ValueKind == JsonValueKind.Object)
                {
                    Read(doc.RootElement);
                }
            }
        }
        catch (JsonException)
        {
        }
    }

    void Read(JsonElement obj)
    {
        foreach (JsonProperty p in obj.EnumerateObject())
        {
            fields[p.Name] = Value(p.Value);
        }
    }

    static object Value(JsonElement e)
    {
        switch (e.ValueKind)
        {
            case JsonValueKind.Object:
                PlatformJSON child = new PlatformJSON();
                child.Read(e);
                return child;
            case JsonValueKind.String:
                return e.GetString();
            case JsonValueKind.Number:
                long l;
                return e.TryGetInt64(out l) ? (object)l : e.GetDouble();
            case JsonValueKind.True:
                return true;
            case JsonValueKind.False:
                return false;
            default:
                return null;
        }
    }

    public object this[string key]
    {
        get
        {
            object value;
            return fields.TryGetValue(key, out value) ? value : null;
        }
        set
        {
            fields[key] = value;
        }
    }

    public string ToString(string key)
    {
        object value = this[key];
        return value == null ? string.Empty : value.ToString();
    }

    public int ToInt(string key)
    {
        return Convert.ToInt32(this[key]);
    }

    public string serialized
    {
        get
        {
            using (MemoryStream stream = new MemoryStream())
            {
                using (Utf8JsonWriter writer = new Utf8JsonWriter(stream))
                {
                    Write(writer);
                }
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }
    }

    void Write(Utf8JsonWriter writer)
    {
        writer.WriteStartObject();
        foreach (KeyValuePair<string, object> field in fields)
        {
            writer.WritePropertyName(field.Key);
            object v = field.Value;
            if (v == null) writer.WriteNullValue();
            else if (v is PlatformJSON) ((PlatformJSON)v).Write(writer);
            else if (v is bool) writer.WriteBooleanValue((bool)v);
            else if (v is int || v is long) writer.WriteNumberValue(Convert.ToInt64(v));
            else if (v is float || v is double) writer.WriteNumberValue(Convert.ToDouble(v));
            else writer.WriteStringValue(v.ToString());
        }
        writer.WriteEndObject();
    }
}
