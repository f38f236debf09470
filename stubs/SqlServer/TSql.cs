// Stands in for SQL Server: splits T-SQL into statements and rewrites the T-SQL forms that the
// product code and NHibernate's MsSql2005 dialect send into SQLite's: N'..' strings, [names],
// dbo. and sys. prefixes, TOP n / TOP (@p), ISNULL, SCOPE_IDENTITY(), IDENTITY and (max) columns, and calls
// of inline table functions (CREATE FUNCTION .. RETURNS TABLE AS RETURN (select)).
using System.Text;

namespace SqlServer;

public enum TokKind { Word, Name, Str, Num, Param, Sym }

public sealed class Tok
{
    public TokKind Kind;
    public string Text;
    public Tok(TokKind kind, string text) { Kind = kind; Text = text; }
    public bool Is(string word) => (Kind == TokKind.Word || Kind == TokKind.Sym) && string.Equals(Text, word, StringComparison.OrdinalIgnoreCase);
    public override string ToString() => Text;
}

/// <summary>An inline table function: its parameter names and the SQLite text of its SELECT.</summary>
public sealed record TableFunction(string Name, string[] Parameters, List<Tok> Body);

public static class TSql
{
    public static List<Tok> Tokenize(string sql)
    {
        var toks = new List<Tok>();
        int i = 0, n = sql.Length;
        while (i < n)
        {
            char c = sql[i];
            if (char.IsWhiteSpace(c)) { i++; continue; }
            if (c == '-' && i + 1 < n && sql[i + 1] == '-') { while (i < n && sql[i] != '\n') i++; continue; }
            if (c == '/' && i + 1 < n && sql[i + 1] == '*')
            {
                int end = sql.IndexOf("*/", i + 2, StringComparison.Ordinal);
                if (end < 0) throw new SqlError(113, "Missing end comment mark '*/'.");
                i = end + 2; continue;
            }
            // The N prefix is dropped, so N'..' and '..' give the same string token, unlike SQL
            // Server, which types the first as nvarchar and the second as varchar.
            if ((c == 'N' || c == 'n') && i + 1 < n && sql[i + 1] == '\'') { i++; c = '\''; }
            if (c == '\'')
            {
                var sb = new StringBuilder("'");
                i++;
                while (true)
                {
                    if (i >= n) throw new SqlError(105, "Unclosed quotation mark after the character string '" + sb.ToString(1, sb.Length - 1) + "'.");
                    if (sql[i] == '\'')
                    {
                        if (i + 1 < n && sql[i + 1] == '\'') { sb.Append("''"); i += 2; continue; }
                        i++; break;
                    }
                    sb.Append(sql[i++]);
                }
                toks.Add(new Tok(TokKind.Str, sb.Append('\'').ToString()));
                continue;
            }
            if (c == '[' || c == '"')
            {
                char close = c == '[' ? ']' : '"';
                // The name ends at the first ], unlike SQL Server, where ]] inside brackets stands
                // for one ].
                int end = sql.IndexOf(close, i + 1);
                if (end < 0) throw new SqlError(105, "Unclosed quotation mark after the name '" + sql.Substring(i + 1) + "'.");
                toks.Add(new Tok(TokKind.Name, "\"" + sql.Substring(i + 1, end - i - 1).Replace("\"", "\"\"") + "\""));
                i = end + 1; continue;
            }
            if (c == '@')
            {
                int s = i++;
                while (i < n && (char.IsLetterOrDigit(sql[i]) || sql[i] == '_' || sql[i] == '@' || sql[i] == '#' || sql[i] == '$')) i++;
                toks.Add(new Tok(TokKind.Param, sql.Substring(s, i - s)));
                continue;
            }
            if (char.IsDigit(c) || (c == '.' && i + 1 < n && char.IsDigit(sql[i + 1])))
            {
                int s = i;
                while (i < n && (char.IsDigit(sql[i]) || sql[i] == '.')) i++;
                if (i < n && (sql[i] == 'e' || sql[i] == 'E') && i + 1 < n && (char.IsDigit(sql[i + 1]) || sql[i + 1] == '-' || sql[i + 1] == '+'))
                {
                    i += 2;
                    while (i < n && char.IsDigit(sql[i])) i++;
                }
                toks.Add(new Tok(TokKind.Num, sql.Substring(s, i - s)));
                continue;
            }
            if (char.IsLetter(c) || c == '_' || c == '#')
            {
                int s = i;
                while (i < n && (char.IsLetterOrDigit(sql[i]) || sql[i] == '_' || sql[i] == '#' || sql[i] == '$')) i++;
                toks.Add(new Tok(TokKind.Word, sql.Substring(s, i - s)));
                continue;
            }
            if (i + 1 < n)
            {
                string two = sql.Substring(i, 2);
                if (two is "<>" or "<=" or ">=" or "!=" or "||")
                {
                    toks.Add(new Tok(TokKind.Sym, two));
                    i += 2; continue;
                }
            }
            if ("(),.;=<>+-*/%&|^~".IndexOf(c) < 0)
                throw new SqlError(102, "Incorrect syntax near '" + c + "'.");
            toks.Add(new Tok(TokKind.Sym, c.ToString()));
            i++;
        }
        return toks;
    }

    /// <summary>Splits a batch into statements at the semicolons outside parentheses.</summary>
    public static List<List<Tok>> Statements(List<Tok> toks)
    {
        var result = new List<List<Tok>>();
        var current = new List<Tok>();
        int depth = 0;
        foreach (var t in toks)
        {
            if (t.Is("(")) depth++;
            if (t.Is(")")) depth--;
            // Only semicolons end a statement here, unlike SQL Server, which also separates
            // statements in a batch that have no semicolon between them.
            if (depth == 0 && t.Is(";"))
            {
                if (current.Count > 0) result.Add(current);
                current = new List<Tok>();
                continue;
            }
            current.Add(t);
        }
        if (current.Count > 0) result.Add(current);
        return result;
    }

    public static string Join(IEnumerable<Tok> toks) => string.Join(" ", toks.Select(t => t.Text));

    /// <summary>Rewrites one statement into SQLite's forms.</summary>
    public static List<Tok> Rewrite(List<Tok> input, Func<string, TableFunction> function)
    {
        var t = new List<Tok>(input);
        // dbo.Name -> Name; sys.name -> sys_name (the catalog views SqlClient's GetSchema reads)
        for (int i = 0; i + 1 < t.Count; i++)
        {
            if ((t[i].Is("dbo") || t[i].Text == "\"dbo\"") && t[i + 1].Is("."))
            {
                t.RemoveRange(i, 2);
                i--;
            }
            else if (t[i].Is("sys") && t[i + 1].Is(".") && i + 2 < t.Count && t[i + 2].Kind == TokKind.Word)
            {
                t[i] = new Tok(TokKind.Word, "sys_" + t[i + 2].Text);
                t.RemoveRange(i + 1, 2);
            }
        }
        bool createTable = t.Count > 1 && t[0].Is("CREATE") && t[1].Is("TABLE");
        for (int i = 0; i < t.Count; i++)
        {
            bool call = i + 1 < t.Count && t[i + 1].Is("(");
            if (call && t[i].Is("ISNULL")) t[i] = new Tok(TokKind.Word, "IFNULL");
            else if (call && t[i].Is("SCOPE_IDENTITY")) t[i] = new Tok(TokKind.Word, "last_insert_rowid");
            else if (t[i].Is("TOP") && i > 0 && (t[i - 1].Is("SELECT") || t[i - 1].Is("DISTINCT")))
            {
                RewriteTop(t, i);
                i--;
            }
            else if (createTable && t[i].Is("IDENTITY")) RewriteIdentity(t, i);
            else if (createTable && t[i].Is("max") && i > 0 && t[i - 1].Is("(")) t[i] = new Tok(TokKind.Num, "-1");
            else if (call && t[i].Kind != TokKind.Sym && function(t[i].Text.Trim('"')) is TableFunction f)
            {
                int close = Close(t, i + 1);
                var args = Split(t.GetRange(i + 2, close - i - 2));
                // Too many arguments also raise 313 here, whereas SQL Server reports that case
                // with a different error.
                if (args.Count != f.Parameters.Length)
                    throw new SqlError(313, "An insufficient number of arguments were supplied for the procedure or function " + f.Name + ".");
                var body = new List<Tok> { new Tok(TokKind.Sym, "(") };
                foreach (var b in f.Body)
                {
                    int p = b.Kind == TokKind.Param ? Array.FindIndex(f.Parameters, x => string.Equals(x, b.Text, StringComparison.OrdinalIgnoreCase)) : -1;
                    if (p < 0) { body.Add(b); continue; }
                    body.Add(new Tok(TokKind.Sym, "("));
                    body.AddRange(args[p]);
                    body.Add(new Tok(TokKind.Sym, ")"));
                }
                body.Add(new Tok(TokKind.Sym, ")"));
                t.RemoveRange(i, close - i + 1);
                t.InsertRange(i, body);
                i += body.Count - 1;
            }
        }
        if (createTable)
        {
            // SQL Server compares text case-insensitively; so do the text columns here.
            for (int i = 2; i < t.Count; i++)
            {
                if (t[i].Kind == TokKind.Word && t[i - 1].Kind != TokKind.Sym && IsTextType(t[i].Text) && (t[i - 1].Kind == TokKind.Name || t[i - 1].Kind == TokKind.Word))
                {
                    int j = i + 1;
                    if (j < t.Count && t[j].Is("(")) j = Close(t, j) + 1;
                    t.Insert(j, new Tok(TokKind.Word, "COLLATE"));
                    t.Insert(j + 1, new Tok(TokKind.Word, "NOCASE"));
                }
            }
        }
        return t;
    }

    static bool IsTextType(string s) => s.ToLowerInvariant() is "nvarchar" or "varchar" or "nchar" or "char" or "ntext" or "text";

    // SELECT [DISTINCT] TOP n | TOP (expr) ... -> SELECT ... LIMIT expr, at the end of that SELECT.
    static void RewriteTop(List<Tok> t, int i)
    {
        List<Tok> count;
        int after;
        if (i + 1 < t.Count && t[i + 1].Is("("))
        {
            int close = Close(t, i + 1);
            count = t.GetRange(i + 1, close - i);
            after = close + 1;
        }
        else if (i + 1 < t.Count && (t[i + 1].Kind == TokKind.Num || t[i + 1].Kind == TokKind.Param))
        {
            count = new List<Tok> { t[i + 1] };
            after = i + 2;
        }
        else throw new SqlError(102, "Incorrect syntax near 'TOP'.");
        // TOP .. PERCENT and TOP .. WITH TIES are refused, though SQL Server accepts both.
        if (after < t.Count && (t[after].Is("PERCENT") || t[after].Is("WITH")))
            throw new SqlError(102, "Incorrect syntax near '" + t[after].Text + "'.");
        int end = after, depth = 0;
        for (; end < t.Count; end++)
        {
            if (t[end].Is("(")) depth++;
            else if (t[end].Is(")") && --depth < 0) break;
        }
        t.Insert(end, new Tok(TokKind.Word, "LIMIT"));
        t.InsertRange(end + 1, count);
        t.RemoveRange(i, after - i);
    }

    // col int IDENTITY(1,1) [NOT NULL] [PRIMARY KEY] -> col INTEGER PRIMARY KEY AUTOINCREMENT [NOT NULL]
    static void RewriteIdentity(List<Tok> t, int i)
    {
        // Only int and bigint are accepted, unlike SQL Server, which also takes smallint, tinyint,
        // and decimal or numeric with scale 0.
        if (i < 1 || !(t[i - 1].Is("int") || t[i - 1].Is("bigint")))
            throw new SqlError(2749, "Identity column must be of data type int or bigint.");
        t[i - 1] = new Tok(TokKind.Word, "INTEGER");
        int end = i + 1;
        if (end < t.Count && t[end].Is("(")) end = Close(t, end) + 1;
        // The seed and increment in IDENTITY(seed, increment) are dropped, so SQLite numbers rows
        // from 1 in steps of 1, whatever values SQL Server would have used.
        t.RemoveRange(i, end - i);
        t.InsertRange(i, new[] { new Tok(TokKind.Word, "PRIMARY"), new Tok(TokKind.Word, "KEY"), new Tok(TokKind.Word, "AUTOINCREMENT") });
        for (int j = i + 3; j + 1 < t.Count && !t[j].Is(",") && !t[j].Is(")"); j++)
        {
            if (t[j].Is("PRIMARY") && t[j + 1].Is("KEY")) { t.RemoveRange(j, 2); break; }
        }
    }

    public static int Close(List<Tok> t, int open)
    {
        int depth = 0;
        for (int i = open; i < t.Count; i++)
        {
            if (t[i].Is("(")) depth++;
            else if (t[i].Is(")") && --depth == 0) return i;
        }
        throw new SqlError(102, "Incorrect syntax near '" + t[t.Count - 1].Text + "'.");
    }

    public static List<List<Tok>> Split(List<Tok> t)
    {
        var parts = new List<List<Tok>>();
        if (t.Count == 0) return parts;
        var current = new List<Tok>();
        int depth = 0;
        foreach (var x in t)
        {
            if (x.Is("(")) depth++;
            if (x.Is(")")) depth--;
            if (depth == 0 && x.Is(",")) { parts.Add(current); current = new List<Tok>(); continue; }
            current.Add(x);
        }
        parts.Add(current);
        return parts;
    }

    /// <summary>CREATE FUNCTION [dbo.]Name(@a type, ...) RETURNS TABLE AS RETURN (select).</summary>
    public static TableFunction ParseFunction(List<Tok> t)
    {
        int i = 2;
        if (t.Count > 4 && t[2].Is("dbo") && t[3].Is(".")) i = 4;
        if (t.Count < i + 3 || !t[i + 1].Is("("))
            throw new SqlError(102, "Incorrect syntax near 'FUNCTION'.");
        string name = t[i].Text.Trim('"');
        int close = Close(t, i + 1);
        var parameters = Split(t.GetRange(i + 2, close - i - 2)).Select(p => p[0].Text).ToArray();
        int k = close + 1;
        if (!(k + 4 < t.Count && t[k].Is("RETURNS") && t[k + 1].Is("TABLE") && t[k + 2].Is("AS") && t[k + 3].Is("RETURN")))
            throw new SqlError(102, "Incorrect syntax near '" + name + "': only inline table functions are known here.");
        var body = t.GetRange(k + 4, t.Count - k - 4);
        if (body[0].Is("(") && Close(body, 0) == body.Count - 1) body = body.GetRange(1, body.Count - 2);
        return new TableFunction(name, parameters, body);
    }
}
