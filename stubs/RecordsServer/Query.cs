// Stands in for the records server: search and related objects over the store. A query is
// conditions joined by "&&", each "field OP @param" or "alias.field OP @param" with OP "=" or
// "%=" (like, '%' any text); an alias follows a reference (or reverse reference) from the
// searched type or from another alias, and is null when the reference leads nowhere.
using System.Text.Json;
using System.Text.RegularExpressions;

namespace RecordsServer;

public static class Query
{
    private sealed class Alias
    {
        public string Name, Ref;
        public Alias Base;
        public List<TypeDef> Types;
    }

    private sealed class Condition
    {
        public Alias Alias;
        public string Field, Op;
        public object Value;
    }

    private static readonly Regex ConditionForm = new(@"^([A-Za-z_]\w*)(?:\.([A-Za-z_]\w*))?\s*(%=|=)\s*(@\w+)$");

    public static List<Obj> Search(Store store, JsonElement body, Identity who)
    {
        var type = Catalogue.Get(Json.Str(body, "type"));
        var aliases = ResolveAliases(type, Json.Map(body, "aliases"));
        var parameters = new Dictionary<string, object>();
        if (body.TryGetProperty("params", out var ps))
        {
            if (ps.ValueKind != JsonValueKind.Object) throw new Fault(400, "params must be an object");
            foreach (var p in ps.EnumerateObject()) parameters[p.Name] = Json.Plain(p.Value);
        }
        string query = body.TryGetProperty("query", out var q) && q.ValueKind != JsonValueKind.Null ? q.GetString() : null;
        var conditions = string.IsNullOrWhiteSpace(query)
            ? new List<Condition>()
            : query.Split("&&").Select(c => Parse(c.Trim(), type, aliases, parameters)).ToList();

        var hits = store.OfType(type.Name).Where(o => Matches(store, o, aliases, 0, new Dictionary<Alias, Obj>(), conditions, who));
        return Sort(hits, type, Json.Map(body, "sortOrder"), who).ToList();
    }

    /// <summary>Aliases may name one another ("ks.refSeries"), so they are resolved base first.</summary>
    private static List<Alias> ResolveAliases(TypeDef root, Dictionary<string, string> given)
    {
        var done = new List<Alias>();
        var open = new Dictionary<string, string>(given);
        while (open.Count > 0)
        {
            var next = open.FirstOrDefault(kv => !kv.Value.Contains('.') || done.Any(a => a.Name == kv.Value.Split('.')[0]));
            if (next.Key == null) throw new Fault(400, "alias " + open.First().Key + " builds on an unknown alias");
            string[] path = next.Value.Split('.');
            if (path.Length > 2) throw new Fault(400, "alias " + next.Key + ": a reference path is ref or alias.ref");
            var baseAlias = path.Length == 2 ? done.First(a => a.Name == path[0]) : null;
            string refName = path[^1];
            var from = baseAlias?.Types ?? new List<TypeDef> { root };
            var types = from.SelectMany(t => t.Refs.TryGetValue(refName, out var r) ? r.Targets
                    : t.Reverse.TryGetValue(refName, out var b) ? new[] { b.SourceType } : Array.Empty<string>())
                .Distinct().Select(Catalogue.Get).ToList();
            if (types.Count == 0) throw new Fault(400, "alias " + next.Key + ": unknown reference " + refName);
            done.Add(new Alias { Name = next.Key, Ref = refName, Base = baseAlias, Types = types });
            open.Remove(next.Key);
        }
        return done;
    }

    private static Condition Parse(string text, TypeDef root, List<Alias> aliases, Dictionary<string, object> parameters)
    {
        var m = ConditionForm.Match(text);
        if (!m.Success) throw new Fault(400, "cannot read the condition '" + text + "'");
        Alias alias = null;
        string field = m.Groups[1].Value;
        if (m.Groups[2].Success)
        {
            alias = aliases.FirstOrDefault(a => a.Name == field) ?? throw new Fault(400, "unknown alias " + field);
            field = m.Groups[2].Value;
        }
        var types = alias?.Types ?? new List<TypeDef> { root };
        if (field != "id" && !types.Any(t => t.Fields.ContainsKey(field) || t.Refs.ContainsKey(field)))
            throw new Fault(400, "unknown field " + string.Join("/", types.Select(t => t.Name)) + "." + field);
        string param = m.Groups[4].Value;
        if (!parameters.TryGetValue(param, out var value)) throw new Fault(400, "parameter " + param + " is not given");
        return new Condition { Alias = alias, Field = field, Op = m.Groups[3].Value, Value = value };
    }

    /// <summary>True when some binding of the aliases (each a related object, or null when there is none) meets every condition.</summary>
    private static bool Matches(Store store, Obj o, List<Alias> aliases, int i, Dictionary<Alias, Obj> bound, List<Condition> conditions, Identity who)
    {
        if (i == aliases.Count) return conditions.All(c => Test(c, c.Alias == null ? o : bound[c.Alias], who));
        var alias = aliases[i];
        var from = alias.Base == null ? o : bound[alias.Base];
        var candidates = from == null ? new List<Obj>() : store.Follow(from, alias.Ref).ToList();
        if (candidates.Count == 0) candidates.Add(null);
        foreach (var candidate in candidates)
        {
            bound[alias] = candidate;
            if (Matches(store, o, aliases, i + 1, bound, conditions, who)) return true;
        }
        return false;
    }

    private static bool Test(Condition c, Obj o, Identity who)
    {
        object value = o == null ? null : Store.ValueOf(o, c.Field, who);
        if (c.Value == null || value == null) return c.Value == null && value == null;
        if (c.Op == "%=")
            return value is string s && c.Value is string pattern
                && Regex.IsMatch(s, "^" + Regex.Escape(pattern).Replace("%", ".*").Replace("_", ".") + "$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        return value.Equals(c.Value);
    }

    private static IEnumerable<Obj> Sort(IEnumerable<Obj> hits, TypeDef type, Dictionary<string, string> order, Identity who)
    {
        var sorted = hits.OrderBy(o => 0);
        foreach (var kv in order)
        {
            if (kv.Key != "id" && !type.Fields.ContainsKey(kv.Key)) throw new Fault(400, "cannot sort on unknown field " + type.Name + "." + kv.Key);
            if (kv.Value != "asc" && kv.Value != "desc") throw new Fault(400, "sort order is asc or desc, not " + kv.Value);
            string field = kv.Key;
            sorted = kv.Value == "asc"
                ? sorted.ThenBy(o => Store.ValueOf(o, field, who), Values)
                : sorted.ThenByDescending(o => Store.ValueOf(o, field, who), Values);
        }
        return sorted.ThenBy(o => o.Id);
    }

    private static readonly Comparer<object> Values = Comparer<object>.Create((a, b) =>
        a == null || b == null ? (a == null ? 0 : 1) - (b == null ? 0 : 1)
        : a is long x && b is long y ? x.CompareTo(y)
        : string.CompareOrdinal(a.ToString(), b.ToString()));

    /// <summary>Objects of relatedType tied to the object through refField, read from either end.</summary>
    public static List<Obj> Related(Store store, JsonElement body)
    {
        var o = store.Get(Json.Long(body, "id"), Json.Str(body, "type"));
        var related = Catalogue.Get(Json.Str(body, "relatedType"));
        string refField = Json.Str(body, "refField");
        if (related.Refs.TryGetValue(refField, out var r) && r.Targets.Contains(o.Type.Name))
            return store.OfType(related.Name).Where(x => x.Refs.TryGetValue(refField, out var v) && v == o.Id).ToList();
        if ((o.Type.Refs.TryGetValue(refField, out var f) && f.Targets.Contains(related.Name))
            || (o.Type.Reverse.TryGetValue(refField, out var b) && b.SourceType == related.Name))
            return store.Follow(o, refField).Where(x => x.Type == related).ToList();
        throw new Fault(400, refField + " does not tie " + o.Type.Name + " to " + related.Name);
    }
}
