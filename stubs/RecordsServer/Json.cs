// Stands in for the records server: strict reading of the JSON bodies the client sends (camelCase
// names as CommonClient's serializer writes them; an unknown or missing member is an error).
using System.Text.Json;

namespace RecordsServer;

public static class Json
{
    public static void Check(JsonElement e, params string[] allowed)
    {
        if (e.ValueKind != JsonValueKind.Object) throw new Fault(400, "expected a JSON object");
        foreach (var p in e.EnumerateObject())
            if (!allowed.Contains(p.Name)) throw new Fault(400, "unknown member " + p.Name);
    }

    public static string Str(JsonElement e, string name)
    {
        return OptStr(e, name) ?? throw new Fault(400, "missing " + name);
    }

    public static string OptStr(JsonElement e, string name)
    {
        if (!e.TryGetProperty(name, out var v) || v.ValueKind == JsonValueKind.Null) return null;
        if (v.ValueKind != JsonValueKind.String) throw new Fault(400, name + " must be text");
        return v.GetString();
    }

    public static long Long(JsonElement e, string name)
    {
        if (!e.TryGetProperty(name, out var v)) throw new Fault(400, "missing " + name);
        if (v.ValueKind != JsonValueKind.Number || !v.TryGetInt64(out var n)) throw new Fault(400, name + " must be a whole number");
        return n;
    }

    public static bool? Flag(JsonElement e, string name)
    {
        if (!e.TryGetProperty(name, out var v) || v.ValueKind == JsonValueKind.Null) return null;
        if (v.ValueKind != JsonValueKind.True && v.ValueKind != JsonValueKind.False) throw new Fault(400, name + " must be true or false");
        return v.GetBoolean();
    }

    /// <summary>An object of text values, e.g. aliases or sortOrder; absent gives an empty map.</summary>
    public static Dictionary<string, string> Map(JsonElement e, string name)
    {
        var map = new Dictionary<string, string>();
        if (!e.TryGetProperty(name, out var v) || v.ValueKind == JsonValueKind.Null) return map;
        if (v.ValueKind != JsonValueKind.Object) throw new Fault(400, name + " must be an object");
        foreach (var p in v.EnumerateObject())
        {
            if (p.Value.ValueKind != JsonValueKind.String) throw new Fault(400, name + "." + p.Name + " must be text");
            map[p.Name] = p.Value.GetString();
        }
        return map;
    }

    public static HashSet<string> Set(JsonElement e, string name)
    {
        var set = new HashSet<string>();
        if (!e.TryGetProperty(name, out var v) || v.ValueKind == JsonValueKind.Null) return set;
        if (v.ValueKind != JsonValueKind.Array || v.EnumerateArray().Any(x => x.ValueKind != JsonValueKind.String))
            throw new Fault(400, name + " must be a list of text");
        foreach (var x in v.EnumerateArray()) set.Add(x.GetString());
        return set;
    }

    /// <summary>A search parameter: text, whole number, true/false or null.</summary>
    public static object Plain(JsonElement v)
    {
        switch (v.ValueKind)
        {
            case JsonValueKind.String: return v.GetString();
            case JsonValueKind.Number when v.TryGetInt64(out var n): return n;
            case JsonValueKind.True: return true;
            case JsonValueKind.False: return false;
            case JsonValueKind.Null: return null;
            default: throw new Fault(400, "a parameter is text, a whole number, true/false or null");
        }
    }
}
