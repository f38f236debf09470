// Stands in for the records server: the in-memory store of typed objects that push changes and
// search, related objects and extract read, with screening and closing, and the uploaded files.
using System.Globalization;
using System.Text.Json;

namespace RecordsServer;

/// <summary>A refused request, answered with its HTTP status and message.</summary>
public sealed class Fault : Exception
{
    public int Status;

    public Fault(int status, string message) : base(message) { Status = status; }
}

/// <summary>Who a token was issued to, with the screening codes they may read and grant.</summary>
public sealed class Identity
{
    public string Name, RealUserId, EffectiveUserId;
    public HashSet<string> Roles = new(), AccessCodes = new(), AccessCodesGrant = new();

    public bool CanSee(string code) => code == null || AccessCodes.Contains(code) || AccessCodesGrant.Contains(code);

    public bool CanGrant(string code) => AccessCodesGrant.Contains(code);
}

public sealed class Obj
{
    public long Id;
    public TypeDef Type;
    public Dictionary<string, object> Fields = new();
    public Dictionary<string, long> Refs = new();
    public string ScreeningCode;
    public bool Closed;

    public Obj Copy() => new() { Id = Id, Type = Type, Fields = new(Fields), Refs = new(Refs), ScreeningCode = ScreeningCode, Closed = Closed };
}

public sealed class Store
{
    private Dictionary<long, Obj> objects = new();
    private long nextId = 1;

    /// <summary>Uploaded files and asynchronous extracts, by id.</summary>
    public readonly Dictionary<string, (string Name, byte[] Data)> Files = new();

    private void AddListValue(string list, string value)
    {
        var o = Add(Catalogue.Get("ListValue"));
        o.Fields["listName"] = list;
        o.Fields["value"] = value;
    }

    private Obj Add(TypeDef type)
    {
        var o = new Obj { Id = nextId++, Type = type };
        objects[o.Id] = o;
        return o;
    }

    public IEnumerable<Obj> OfType(string type) => objects.Values.Where(o => o.Type.Name == type).OrderBy(o => o.Id);

    public Obj Get(long id, string type)
    {
        if (!objects.TryGetValue(id, out var o)) throw new Fault(404, "no object with id " + id);
        if (type != null && o.Type.Name != type) throw new Fault(400, "object " + id + " is a " + o.Type.Name + ", not a " + type);
        return o;
    }

    /// <summary>The objects a reference of o leads to: its target, or for a reverse reference the objects pointing at o.</summary>
    public IEnumerable<Obj> Follow(Obj o, string refName)
    {
        if (o.Type.Refs.ContainsKey(refName))
            return o.Refs.TryGetValue(refName, out var id) && objects.TryGetValue(id, out var target) ? new[] { target } : Array.Empty<Obj>();
        if (o.Type.Reverse.TryGetValue(refName, out var back))
            return OfType(back.SourceType).Where(x => x.Refs.TryGetValue(back.SourceField, out var v) && v == o.Id);
        return Array.Empty<Obj>();
    }

    /// <summary>An object lies inside the target of its first parent reference that holds a value.</summary>
    private static long? ParentOf(Obj o)
    {
        foreach (var r in o.Type.Refs.Values)
            if (r.Parent && o.Refs.TryGetValue(r.Name, out var id)) return id;
        return null;
    }

    public IEnumerable<Obj> Children(Obj o) => objects.Values.Where(c => ParentOf(c) == o.Id).OrderBy(c => c.Id);

    public List<Obj> Subtree(Obj o)
    {
        var all = new List<Obj> { o };
        for (int i = 0; i < all.Count; i++) all.AddRange(Children(all[i]));
        return all;
    }

    public bool Referenced(Obj o) => objects.Values.Any(x => x.Refs.ContainsValue(o.Id));

    /// <summary>A field's value as the identity sees it: id, a reference's id, or a field hidden (null) when screened from them.</summary>
    public static object ValueOf(Obj o, string field, Identity who)
    {
        if (field == "id") return o.Id;
        if (o.Refs.TryGetValue(field, out var id)) return id;
        return who.CanSee(o.ScreeningCode) && o.Fields.TryGetValue(field, out var v) ? v : null;
    }

    /// <summary>One entry of SearchResults: the object's visible fields, its references and its meta.</summary>
    public Dictionary<string, object> Result(Obj o, Identity who)
    {
        bool visible = who.CanSee(o.ScreeningCode);
        var fields = new Dictionary<string, object> { ["id"] = o.Id };
        if (visible) foreach (var kv in o.Fields) fields[kv.Key] = kv.Value;
        return new Dictionary<string, object>
        {
            ["object"] = fields,
            ["refs"] = o.Refs,
            ["meta"] = new Dictionary<string, object>
            {
                ["type"] = o.Type.Name,
                ["writable"] = o.Closed || !visible || o.Type.ReadOnly ? new List<string>() : o.Type.Writable.ToList(),
                ["screened"] = o.ScreeningCode != null ? o.Type.Fields.Keys.ToList() : new List<string>(),
                ["canDelete"] = !o.Closed && !o.Type.ReadOnly && !Referenced(o),
            },
        };
    }

    /// <summary>Runs a batch of push actions as one: all of them take effect, or none. Returns temporary id -> server id.</summary>
    public Dictionary<string, long> Push(JsonElement actions, Identity who)
    {
        if (actions.ValueKind != JsonValueKind.Array) throw new Fault(400, "actions must be a list");
        var saved = objects.ToDictionary(kv => kv.Key, kv => kv.Value.Copy());
        long savedNext = nextId;
        var mapped = new Dictionary<string, long>();
        try
        {
            foreach (var entry in actions.EnumerateArray())
            {
                if (entry.ValueKind != JsonValueKind.Object || entry.EnumerateObject().Count() != 1)
                    throw new Fault(400, "each action is an object with one entry");
                var action = entry.EnumerateObject().First();
                Apply(action.Name, action.Value, mapped, who);
            }
            return mapped;
        }
        catch
        {
            objects = saved;
            nextId = savedNext;
            throw;
        }
    }

    private static readonly Dictionary<string, string[]> ActionFields = new()
    {
        ["create"] = new[] { "id", "type", "fields" },
        ["update"] = new[] { "id", "type", "fields" },
        ["move"] = new[] { "id", "type", "reference", "from", "to" },
        ["screen"] = new[] { "id", "type", "code" },
        ["unscreen"] = new[] { "id", "type" },
        ["delete"] = new[] { "id", "type" },
    };

    private void Apply(string kind, JsonElement a, Dictionary<string, long> mapped, Identity who)
    {
        if (!ActionFields.TryGetValue(kind, out var allowed)) throw new Fault(400, "unknown push action " + kind);
        Json.Check(a, allowed);
        var type = Catalogue.Get(Json.Str(a, "type"));
        if (type.ReadOnly) throw new Fault(400, type.Name + " objects are kept by the server");
        if (!a.TryGetProperty("id", out var idElement)) throw new Fault(400, kind + " needs an id");
        Obj o;
        if (kind == "create" && idElement.ValueKind == JsonValueKind.String)
        {
            string temp = idElement.GetString();
            if (mapped.ContainsKey(temp)) throw new Fault(409, "temporary id " + temp + " is created twice");
            o = Add(type);
            mapped[temp] = o.Id;
        }
        else
        {
            o = Get(Resolve(idElement, mapped), type.Name);
        }

        switch (kind)
        {
            case "create":
            case "update":
                Writable(o);
                if (a.TryGetProperty("fields", out var fields)) SetFields(o, fields, mapped);
                Check(o);
                break;
            case "move":
                Writable(o);
                string reference = Json.Str(a, "reference");
                if (!type.Refs.TryGetValue(reference, out var r)) throw new Fault(400, "unknown reference " + type.Name + "." + reference);
                long from = Json.Long(a, "from"), to = Json.Long(a, "to");
                if (!o.Refs.TryGetValue(reference, out var current) || current != from)
                    throw new Fault(409, type.Name + " " + o.Id + " is not in " + from + " through " + reference);
                o.Refs[reference] = Target(o, r, to);
                break;
            case "screen":
                Screen(o, Json.Str(a, "code"), false, who);
                break;
            case "unscreen":
                Unscreen(o, false, who);
                break;
            case "delete":
                Writable(o);
                if (Referenced(o)) throw new Fault(409, type.Name + " " + o.Id + " still has objects that refer to it");
                objects.Remove(o.Id);
                break;
        }
    }

    private static long Resolve(JsonElement id, Dictionary<string, long> mapped)
    {
        if (id.ValueKind == JsonValueKind.Number) return id.GetInt64();
        if (id.ValueKind == JsonValueKind.String && mapped.TryGetValue(id.GetString(), out var server)) return server;
        throw new Fault(400, "unknown temporary id " + id);
    }

    private static void Writable(Obj o)
    {
        if (o.Closed) throw new Fault(409, o.Type.Name + " " + o.Id + " is closed");
    }

    private long Target(Obj o, RefDef r, long id)
    {
        var target = Get(id, null);
        if (!r.Targets.Contains(target.Type.Name))
            throw new Fault(400, o.Type.Name + "." + r.Name + " refers to " + string.Join(" or ", r.Targets) + ", not " + target.Type.Name);
        if (target.Id == o.Id) throw new Fault(400, o.Type.Name + "." + r.Name + " refers to the object itself");
        if (r.Parent && target.Closed) throw new Fault(409, target.Type.Name + " " + target.Id + " is closed");
        return target.Id;
    }

    private void SetFields(Obj o, JsonElement fields, Dictionary<string, long> mapped)
    {
        if (fields.ValueKind != JsonValueKind.Object) throw new Fault(400, "fields must be an object");
        foreach (var p in fields.EnumerateObject())
        {
            bool isNull = p.Value.ValueKind == JsonValueKind.Null;
            if (o.Type.Fields.TryGetValue(p.Name, out var f))
            {
                if (isNull) o.Fields.Remove(p.Name);
                else o.Fields[p.Name] = Value(o.Type, f, p.Value);
            }
            else if (o.Type.Refs.TryGetValue(p.Name, out var r))
            {
                if (isNull) o.Refs.Remove(p.Name);
                else o.Refs[p.Name] = Target(o, r, Resolve(p.Value, mapped));
            }
            else
            {
                throw new Fault(400, "unknown field " + o.Type.Name + "." + p.Name);
            }
        }
    }

    private static object Value(TypeDef type, FieldDef f, JsonElement v)
    {
        string name = type.Name + "." + f.Name;
        switch (f.Kind)
        {
            case Kind.Date:
                if (v.ValueKind != JsonValueKind.String || !DateTimeOffset.TryParse(v.GetString(), CultureInfo.InvariantCulture, DateTimeStyles.None, out _))
                    throw new Fault(400, name + " takes a date");
                return v.GetString();
            default:
                if (v.ValueKind != JsonValueKind.String) throw new Fault(400, name + " takes text");
                if (f.Kind == Kind.Code && !f.Codes.ContainsKey(v.GetString())) throw new Fault(400, "'" + v.GetString() + "' is not a code of " + name);
                return v.GetString();
        }
    }

    /// <summary>The rules an object must meet after each create or update.</summary>
    private void Check(Obj o)
    {
        foreach (var rule in o.Type.Required)
            if (!rule.Split('|').Any(n => o.Fields.ContainsKey(n) || o.Refs.ContainsKey(n)))
                throw new Fault(400, o.Type.Name + " needs " + rule.Replace("|", " or "));
        if (o.Fields.TryGetValue("referenceDocumentFile", out var file) && !Files.ContainsKey((string)file))
            throw new Fault(400, "no uploaded file with id " + file);
        if (o.Fields.TryGetValue("keyword", out var keyword)
            && !OfType("ListValue").Any(l => (string)l.Fields["listName"] == Catalogue.KeywordList && (string)l.Fields["value"] == (string)keyword))
            AddListValue(Catalogue.KeywordList, (string)keyword);
    }

    public void Screen(Obj o, string code, bool recursive, Identity who)
    {
        if (!Catalogue.ScreeningCodes.ContainsKey(code)) throw new Fault(400, "unknown screening code " + code);
        if (!who.CanGrant(code)) throw new Fault(403, "you may not grant screening code " + code);
        foreach (var x in recursive ? Subtree(o) : new List<Obj> { o }) x.ScreeningCode = code;
    }

    public void Unscreen(Obj o, bool recursive, Identity who)
    {
        var screened = (recursive ? Subtree(o) : new List<Obj> { o }).Where(x => x.ScreeningCode != null).ToList();
        if (screened.Count == 0) throw new Fault(409, o.Type.Name + " " + o.Id + " is not screened");
        var denied = screened.FirstOrDefault(x => !who.CanGrant(x.ScreeningCode));
        if (denied != null) throw new Fault(403, "you may not lift screening code " + denied.ScreeningCode);
        foreach (var x in screened) x.ScreeningCode = null;
    }

    /// <summary>Closes the object (and with recursive everything inside it): it takes no more changes or children. Sets the type's status field.</summary>
    public void Close(Obj o, bool recursive, string code)
    {
        Writable(o);
        if (code != null && (o.Type.StatusField == null || !o.Type.Fields[o.Type.StatusField].Codes.ContainsKey(code)))
            throw new Fault(400, "'" + code + "' is not a status code of " + o.Type.Name);
        foreach (var x in recursive ? Subtree(o) : new List<Obj> { o })
        {
            if (x.Closed) continue;
            x.Closed = true;
            if (x.Type.StatusField != null) x.Fields[x.Type.StatusField] = x == o && code != null ? code : x.Type.ClosedCode;
        }
    }
}
