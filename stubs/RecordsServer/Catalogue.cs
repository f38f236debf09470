// Stands in for the records server: the catalogue of the Noark 5 object types it keeps, with
// their fields, references, code lists and screening codes. Names follow the callers
// (RMSClient's N5Constants, NoarkClient).
namespace RecordsServer;

public enum Kind { Text, Date, Code }

public sealed class FieldDef
{
    public string Name;
    public Kind Kind;
    public Dictionary<string, string> Codes;
}

/// <summary>A reference field: holds the id of one object of a target type. A parent reference places the object inside its target.</summary>
public sealed class RefDef
{
    public string Name;
    public string[] Targets;
    public bool Parent;
}

/// <summary>A reference read backwards: the objects of SourceType whose SourceField holds this object's id.</summary>
public sealed class ReverseDef
{
    public string Name;
    public string SourceType;
    public string SourceField;
}

public sealed class TypeDef
{
    public string Name;
    public bool ReadOnly;
    public readonly Dictionary<string, FieldDef> Fields = new();
    public readonly Dictionary<string, RefDef> Refs = new();
    public readonly Dictionary<string, ReverseDef> Reverse = new();
    /// <summary>Each entry names a field or reference, or alternatives joined by '|', that must hold a value.</summary>
    public readonly List<string> Required = new();
    /// <summary>The status field and code that closing sets, if the type has one.</summary>
    public string StatusField, ClosedCode;

    public TypeDef(string name) { Name = name; }

    public TypeDef Text(params string[] names) { foreach (var n in names) Fields[n] = new FieldDef { Name = n, Kind = Kind.Text }; return this; }
    public TypeDef Date(params string[] names) { foreach (var n in names) Fields[n] = new FieldDef { Name = n, Kind = Kind.Date }; return this; }
    public TypeDef Code(string name, Dictionary<string, string> codes) { Fields[name] = new FieldDef { Name = name, Kind = Kind.Code, Codes = codes }; return this; }
    public TypeDef Ref(string name, bool parent, params string[] targets) { Refs[name] = new RefDef { Name = name, Parent = parent, Targets = targets }; return this; }
    public TypeDef Back(string name, string sourceType, string sourceField) { Reverse[name] = new ReverseDef { Name = name, SourceType = sourceType, SourceField = sourceField }; return this; }
    public TypeDef Require(params string[] names) { Required.AddRange(names); return this; }
    public TypeDef Closes(string statusField, string code) { StatusField = statusField; ClosedCode = code; return this; }
    public TypeDef Locked() { ReadOnly = true; return this; }

    /// <summary>Field names a caller may write: plain fields and forward references.</summary>
    public IEnumerable<string> Writable => Fields.Keys.Concat(Refs.Keys);
}

public static class Catalogue
{
    // Code lists, as N5Constants names them (code -> full name).
    public static readonly Dictionary<string, string> NoteType = new() { ["MER"] = "Merknad", ["IMER"] = "Intern merknad" };
    public static readonly Dictionary<string, string> CorrespondencePartyType = new()
    {
        ["EA"] = "Avsender", ["EM"] = "Mottaker", ["EK"] = "Kopimottaker", ["GM"] = "Gruppemottaker", ["IA"] = "Intern avsender", ["IM"] = "Intern mottaker", ["IK"] = "Intern kopimottaker",
    };
    public static readonly Dictionary<string, string> RecordType = new()
    {
        ["I"] = "Inngående dokument", ["U"] = "Utgående dokument", ["N"] = "Organinternt dokument for oppfølging", ["X"] = "Organinternt dokument uten oppfølging", ["S"] = "Saksframlegg",
    };
    public static readonly Dictionary<string, string> FondsStatus = new() { ["O"] = "Opprettet", ["A"] = "Avsluttet" };
    public static readonly Dictionary<string, string> VariantFormat = new() { ["P"] = "Produksjonsformat", ["A"] = "Arkivformat" };
    public static readonly Dictionary<string, string> AssociatedWithRecordAs = new() { ["H"] = "Hoveddokument", ["V"] = "Vedlegg" };
    public static readonly Dictionary<string, string> CaseStatus = new()
    {
        ["B"] = "Under behandling", ["A"] = "Avsluttet", ["U"] = "Utgår", ["R"] = "Opprettet av saksbehandler", ["P"] = "Unntatt prosesstyring", ["S"] = "Avsluttet av saksbehandler", ["F"] = "Ferdig fra saksbehandler",
    };

    /// <summary>The screening codes this server knows, each with its description.</summary>
    public static readonly Dictionary<string, string> ScreeningCodes = new()
    {
        ["13"] = "Taushetsplikt, offentleglova § 13",
        ["14"] = "Organinterne dokument, offentleglova § 14",
        ["15"] = "Dokument innhenta utanfrå, offentleglova § 15",
        ["P"] = "Personalsak",
    };

    /// <summary>The list that ListValue objects for keywords belong to; it grows as keywords are written.</summary>
    public const string KeywordList = "Keyword.keyword";

    public static readonly List<TypeDef> Types = new()
    {
        new TypeDef("Fonds").Text("title").Code("fondsStatus", FondsStatus)
            .Back("refFondsCreator", "FondsCreator", "refFonds").Require("title").Closes("fondsStatus", "A"),
        new TypeDef("FondsCreator").Text("fondsCreatorId", "fondsCreatorName").Ref("refFonds", true, "Fonds")
            .Require("fondsCreatorId", "fondsCreatorName", "refFonds"),
        new TypeDef("Series").Text("title").Ref("refFonds", true, "Fonds").Ref("refKlassificationSystem", false, "KlassificationSystem")
            .Require("title", "refFonds"),
        new TypeDef("KlassificationSystem").Text("title")
            .Back("refSeries", "Series", "refKlassificationSystem").Require("title"),
        new TypeDef("Klass").Text("classId", "title")
            .Ref("refParent", true, "Klass").Ref("refKlassificationSystem", true, "KlassificationSystem")
            .Back("refChildren", "Klass", "refParent").Require("classId", "title", "refKlassificationSystem"),
        new TypeDef("Folder").Text("title")
            .Ref("refParent", true, "Folder", "CaseFile").Ref("refSeries", true, "Series").Ref("refKlass", false, "Klass")
            .Back("refExtId", "ExtId", "refFile").Require("title", "refSeries|refParent"),
        new TypeDef("CaseFile").Text("title", "officialTitle", "administrativeUnit")
            .Date("caseDate").Code("caseStatus", CaseStatus)
            .Ref("refSeries", true, "Series").Ref("refKlass", false, "Klass")
            .Back("refExtId", "ExtId", "refFile").Require("title", "refSeries").Closes("caseStatus", "A"),
        new TypeDef("CaseParty").Text("casePartyRole", "name").Ref("refCaseFile", true, "CaseFile")
            .Require("name", "refCaseFile"),
        new TypeDef("BasicRecord").Text("title")
            .Ref("refFile", true, "CaseFile", "Folder").Back("refExtId", "ExtId", "refRecord").Require("title", "refFile"),
        new TypeDef("RegistryEntry").Text("title").Code("recordType", RecordType)
            .Ref("refFile", true, "CaseFile").Back("refExtId", "ExtId", "refRecord")
            .Require("title", "recordType", "refFile"),
        new TypeDef("CorrespondenceParty").Text("name").Code("correspondencePartyType", CorrespondencePartyType)
            .Ref("refRegistryEntry", true, "RegistryEntry").Require("name", "correspondencePartyType", "refRegistryEntry"),
        new TypeDef("DocumentDescription").Text("title").Code("associatedWithRecordAs", AssociatedWithRecordAs)
            .Ref("refRecord", true, "BasicRecord", "RegistryEntry").Back("refExtId", "ExtId", "refDocumentDescription")
            .Require("title", "associatedWithRecordAs", "refRecord"),
        // referenceDocumentFile holds the id of a file sent to dots/v1/upload.
        new TypeDef("DocumentObject").Text("referenceDocumentFile", "format").Code("variantFormat", VariantFormat)
            .Ref("refDocumentDescription", true, "DocumentDescription").Require("referenceDocumentFile", "variantFormat", "refDocumentDescription"),
        new TypeDef("Note").Text("noteText").Code("noteType", NoteType)
            .Ref("refFile", true, "CaseFile", "Folder").Ref("refRecord", true, "BasicRecord", "RegistryEntry").Ref("refDocumentDescription", true, "DocumentDescription")
            .Require("noteText", "refFile|refRecord|refDocumentDescription"),
        new TypeDef("Keyword").Text("keyword")
            .Ref("refFile", true, "CaseFile", "Folder").Ref("refRecord", true, "BasicRecord", "RegistryEntry")
            .Require("keyword", "refFile|refRecord"),
        new TypeDef("ExtId").Text("system", "extId")
            .Ref("refFile", true, "CaseFile", "Folder").Ref("refRecord", true, "BasicRecord", "RegistryEntry").Ref("refDocumentDescription", true, "DocumentDescription")
            .Require("system", "extId", "refFile|refRecord|refDocumentDescription"),
        // Values of the keyword list; kept by the server, not written by callers.
        new TypeDef("ListValue").Text("listName", "value").Locked(),
    };

    public static TypeDef Find(string name)
    {
        return Types.FirstOrDefault(t => t.Name == name);
    }

    public static TypeDef Get(string name)
    {
        return Find(name) ?? throw new Fault(400, "unknown type " + name);
    }
}
