// Stand-in for the DocuWare server behind the DocuWare platform client. A server is the folder
// <root>/<host of the server address>, root being the environment variable DOCUWARE_STANDIN_ROOT (else the folder
// "DocuWareServer" beside the program). Its server.xml names the users, organizations, file cabinets and fields:
//   <Server>
//     <User Name="..." Password="..."/>
//     <Organization Name="...">
//       <FileCabinet Id="..." Name="..."> <Field DBFieldName="..." Type="Text|Memo|Integer|Decimal|Date|DateTime" Scope="User|System"/> </FileCabinet>
//     </Organization>
//   </Server>
// Documents are kept in <server>/<cabinet id>/<document id>/: index.xml and the stored file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace DocuWare.Platform.ServerClient
{
    internal class ServerStore
    {
        static readonly object sync = new object();
        readonly string dir;
        readonly XElement config;

        ServerStore(string dir, XElement config)
        {
            this.dir = dir;
            this.config = config;
        }

        public static ServerStore Open(Uri uri)
        {
            string root = Environment.GetEnvironmentVariable("DOCUWARE_STANDIN_ROOT");
            if (string.IsNullOrEmpty(root))
            {
                root = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DocuWareServer");
            }
            string dir = Path.Combine(root, uri.Host);
            string file = Path.Combine(dir, "server.xml");
            if (!File.Exists(file))
            {
                throw new System.Net.WebException("No DocuWare server at " + uri);
            }
            return new ServerStore(dir, XDocument.Load(file).Root);
        }

        public bool CheckUser(string user, string password)
        {
            return config.Elements("User").Any(u => (string)u.Attribute("Name") == user && (string)u.Attribute("Password") == password);
        }

        public List<Organization> Organizations(ServiceConnection connection)
        {
            return config.Elements("Organization").Select(o => new Organization
            {
                Name = (string)o.Attribute("Name"),
                FileCabinets = o.Elements("FileCabinet").Select(fc => new FileCabinet
                {
                    Id = (string)fc.Attribute("Id"),
                    Name = (string)fc.Attribute("Name"),
                    Connection = connection,
                    Fields = fc.Elements("Field").Select(f => new FileCabinetField
                    {
                        DBFieldName = (string)f.Attribute("DBFieldName"),
                        DWFieldType = (DWFieldType)Enum.Parse(typeof(DWFieldType), (string)f.Attribute("Type") ?? "Text"),
                        Scope = (FileCabinetFieldScope)Enum.Parse(typeof(FileCabinetFieldScope), (string)f.Attribute("Scope") ?? "User")
                    }).ToList()
                }).ToList()
            }).ToList();
        }

        string DocumentDir(string fileCabinetId, int id)
        {
            return Path.Combine(dir, fileCabinetId, id.ToString(CultureInfo.InvariantCulture));
        }

        public Document Add(string fileCabinetId, Document document, FileInfo file)
        {
            lock (sync)
            {
                int id = Documents(fileCabinetId).Select(d => d.Id).DefaultIfEmpty(0).Max() + 1;
                string docDir = DocumentDir(fileCabinetId, id);
                Directory.CreateDirectory(docDir);
                file.CopyTo(Path.Combine(docDir, file.Name));
                var stored = new Document
                {
                    Id = id,
                    CreatedAt = DateTime.Now,
                    ContentType = System.Web.MimeMapping.GetMimeMapping(file.Name),
                    Fields = document.Fields
                };
                new XElement("Document",
                    new XAttribute("CreatedAt", stored.CreatedAt.ToString("o")),
                    new XAttribute("ContentType", stored.ContentType),
                    new XAttribute("File", file.Name),
                    stored.Fields.Select(WriteField)).Save(Path.Combine(docDir, "index.xml"));
                return stored;
            }
        }

        static XElement WriteField(DocumentIndexField f)
        {
            var e = new XElement("Field", new XAttribute("Name", f.FieldName));
            var keywords = f.Item as DocumentIndexFieldKeywords;
            if (keywords != null)
            {
                e.Add(new XAttribute("Type", "Keywords"), keywords.Keyword.Select(k => new XElement("Keyword", k)));
            }
            else if (f.Item is IFormattable)
            {
                e.Add(new XAttribute("Type", f.Item.GetType().Name), ((IFormattable)f.Item).ToString(f.Item is DateTime ? "o" : null, CultureInfo.InvariantCulture));
            }
            else if (f.Item != null)
            {
                e.Add(new XAttribute("Type", "String"), f.Item);
            }
            return e;
        }

        static DocumentIndexField ReadField(XElement e)
        {
            string name = (string)e.Attribute("Name");
            string value = e.Value;
            switch ((string)e.Attribute("Type"))
            {
                case "Keywords": return DocumentIndexField.Create(name, new DocumentIndexFieldKeywords { Keyword = e.Elements("Keyword").Select(k => k.Value).ToList() });
                case "String": return DocumentIndexField.Create(name, value);
                case "Int32": return DocumentIndexField.Create(name, int.Parse(value, CultureInfo.InvariantCulture));
                case "Decimal": return DocumentIndexField.Create(name, decimal.Parse(value, CultureInfo.InvariantCulture));
                case "DateTime": return DocumentIndexField.CreateDate(name, DateTime.Parse(value, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind));
                default: return new DocumentIndexField { FieldName = name };
            }
        }

        Document Read(string docDir)
        {
            XElement e = XElement.Load(Path.Combine(docDir, "index.xml"));
            return new Document
            {
                Id = int.Parse(Path.GetFileName(docDir), CultureInfo.InvariantCulture),
                CreatedAt = DateTime.Parse((string)e.Attribute("CreatedAt"), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind),
                ContentType = (string)e.Attribute("ContentType"),
                Fields = e.Elements("Field").Select(ReadField).ToList()
            };
        }

        public List<Document> Documents(string fileCabinetId)
        {
            string cabinetDir = Path.Combine(dir, fileCabinetId);
            if (!Directory.Exists(cabinetDir))
            {
                return new List<Document>();
            }
            return Directory.GetDirectories(cabinetDir).Select(Read).OrderBy(d => d.Id).ToList();
        }

        string ExistingDocumentDir(string fileCabinetId, int id)
        {
            string docDir = DocumentDir(fileCabinetId, id);
            if (!File.Exists(Path.Combine(docDir, "index.xml")))
            {
                throw new FileNotFoundException("Document " + id + " not found in file cabinet " + fileCabinetId);
            }
            return docDir;
        }

        public Stream OpenFile(string fileCabinetId, int id)
        {
            string docDir = ExistingDocumentDir(fileCabinetId, id);
            return new MemoryStream(File.ReadAllBytes(Path.Combine(docDir, (string)XElement.Load(Path.Combine(docDir, "index.xml")).Attribute("File"))));
        }

        public void Delete(string fileCabinetId, int id)
        {
            lock (sync)
            {
                Directory.Delete(ExistingDocumentDir(fileCabinetId, id), true);
            }
        }
    }
}
