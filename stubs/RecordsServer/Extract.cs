// Stands in for the records server: the Noark 5 extract. A zip holding arkivstruktur.xml with the
// included objects and everything inside them, and with includeDocuments the files of their
// document objects under documents/ (archive or production variants left out when excluded).
using System.IO.Compression;
using System.Text.Json;
using System.Xml.Linq;

namespace RecordsServer;

public static class Extract
{
    private static readonly string[] Separations = { "skarpt", "mykt" };

    public static byte[] Build(Store store, JsonElement body, Identity who)
    {
        if (!body.TryGetProperty("includedObjects", out var included) || included.ValueKind != JsonValueKind.Object || !included.EnumerateObject().Any())
            throw new Fault(400, "includedObjects names no objects");
        var objects = new List<Obj>();
        foreach (var type in included.EnumerateObject())
        {
            if (type.Value.ValueKind != JsonValueKind.Array) throw new Fault(400, "includedObjects." + type.Name + " must be a list of ids");
            foreach (var id in type.Value.EnumerateArray())
            {
                if (!id.TryGetInt64(out var n)) throw new Fault(400, "includedObjects." + type.Name + " must be a list of ids");
                objects.Add(store.Get(n, Catalogue.Get(type.Name).Name));
            }
        }

        var root = new XElement("extract");
        foreach (var name in new[] { "deliveringAuthorityName", "contactPersonName", "producerName", "comment", "inboundSeparation", "outboundSeparation" })
        {
            string value = Json.OptStr(body, name);
            if (value != null && name.EndsWith("Separation") && !Separations.Contains(value)) throw new Fault(400, name + " is skarpt or mykt");
            if (value != null) root.SetAttributeValue(name, value);
        }
        bool documents = Json.Flag(body, "includeDocuments") == true;
        bool archive = Json.Flag(body, "includeArchiveFormats") != false, production = Json.Flag(body, "includeProductionFormats") != false;
        root.SetAttributeValue("includeInitialRevisions", Json.Flag(body, "includeInitialRevisions") == true);

        using var zipped = new MemoryStream();
        using (var zip = new ZipArchive(zipped, ZipArchiveMode.Create))
        {
            XElement Element(Obj o)
            {
                if (o.Type.Name == "DocumentObject" && (o.Fields["variantFormat"] as string == "A" ? !archive : !production)) return null;
                var e = new XElement("object", new XAttribute("type", o.Type.Name), new XAttribute("id", o.Id));
                if (o.ScreeningCode != null) e.SetAttributeValue("screeningCode", o.ScreeningCode);
                if (o.Closed) e.SetAttributeValue("closed", true);
                if (who.CanSee(o.ScreeningCode))
                    foreach (var f in o.Fields) e.Add(new XElement("field", new XAttribute("name", f.Key), f.Value));
                foreach (var r in o.Refs) e.Add(new XElement("reference", new XAttribute("name", r.Key), r.Value));
                if (documents && o.Type.Name == "DocumentObject" && who.CanSee(o.ScreeningCode))
                {
                    var file = store.Files[(string)o.Fields["referenceDocumentFile"]];
                    string path = "documents/" + o.Id + "/" + file.Name;
                    using (var entry = zip.CreateEntry(path).Open()) entry.Write(file.Data);
                    e.Add(new XElement("file", new XAttribute("path", path)));
                }
                foreach (var child in store.Children(o)) e.Add(Element(child));
                return e;
            }

            foreach (var o in objects) root.Add(Element(o));
            using var xml = zip.CreateEntry("arkivstruktur.xml").Open();
            new XDocument(root).Save(xml);
        }
        return zipped.ToArray();
    }
}
