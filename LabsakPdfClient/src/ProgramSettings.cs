/*
 * Builds the client's connection settings from the registry when constructed. Each value is looked
 * up under the current user first, and under the local machine when that is missing or empty. The
 * document path, the store-in-database flag, provider, data source and catalog are read in turn.
 * The connection string is then composed from these, and the user id is taken from the last login
 * value, which is read only from the current user. Any failure is logged, and every property not
 * yet set keeps its default.
 */
using log4net;
using System;

namespace LabsakPdfClient
{
    public class ProgramSettings
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(Program));

        /// <summary>
        /// Set only when a ServerPath is found, as ServerPath plus "Document\". For example, "X\"
        /// gives "X\Document\", so ServerPath needs its own trailing separator.
        /// </summary>
        public String DocumentPath { get; set; }
        public String Provider { get; set; }
        public String DataSource { get; set; }
        public String Catalog { get; set; }
        /// <summary>
        /// True only when StoreDocumentsInDatabase reads YES, in any letter case. A missing value
        /// gives false.
        /// </summary>
        public Boolean DocsInDatabase { get; set; }
        public Int32 UserId { get; set; }

        /// <summary>
        /// Written by MakeConnectionstring from Provider, DataSource and Catalog.
        /// </summary>
        public String LabSakConnectionString { get; set; }

        public ProgramSettings()
        {
            ReadSettings();
        }

        private void ReadSettings()
        {
            try
            {
                log.Debug("Read settings");
                String ServerPath = "";
                Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser;
                key = key.OpenSubKey("Software\\Fenlatia Data AS\\TelsaLia Saksbehandler\\Paths");
                if (key != null)
                {
                    // The cast throws if the value is stored as a non-string registry type. The
                    // catch then stops the rest of the reading.
                    ServerPath = (String)key.GetValue("ServerPath", "");
                }
                // The local-machine value is used only when the current-user value is missing or
                // empty. Each setting below repeats this pattern.
                if (ServerPath == "")
                {
                    key = Microsoft.Win32.Registry.LocalMachine;
                    key = key.OpenSubKey("Software\\Fenlatia Data AS\\TelsaLia Saksbehandler\\Paths");
                    if (key != null)
                    {
                        ServerPath = (String)key.GetValue("ServerPath", "");
                    }
                }
                log.Debug("Server path= " + ServerPath);
                if (ServerPath != "")
                {
                    this.DocumentPath = ServerPath + "Document\\";
                }
                log.Debug("Document path= " + this.DocumentPath);
                String StoreInDatabase = "";
                key = Microsoft.Win32.Registry.CurrentUser;
                key = key.OpenSubKey("Software\\Fenlatia Data AS\\TelsaLia Saksbehandler\\Settings");
                if (key != null)
                {
                    StoreInDatabase = (String)key.GetValue("StoreDocumentsInDatabase", "");
                }
                if (StoreInDatabase == "")
                {
                    key = Microsoft.Win32.Registry.LocalMachine;
                    key = key.OpenSubKey("Software\\Fenlatia Data AS\\TelsaLia Saksbehandler\\Settings");
                    if (key != null)
                    {
                        StoreInDatabase = (String)key.GetValue("StoreDocumentsInDatabase", "");
                    }
                }
                this.DocsInDatabase = (StoreInDatabase.ToUpper() == "YES");

                String prov = "";
                key = Microsoft.Win32.Registry.CurrentUser;
                key = key.OpenSubKey("Software\\Fenlatia Data AS\\TelsaLia Saksbehandler\\Settings");
                if (key != null)
                {
                    prov = (String)key.GetValue("Provider", "");
                }
                if (prov == "")
                {
                    key = Microsoft.Win32.Registry.LocalMachine;
                    key = key.OpenSubKey("Software\\Fenlatia Data AS\\TelsaLia Saksbehandler\\Settings");
                    if (key != null)
                    {
                        prov = (String)key.GetValue("Provider", "");
                    }
                }
                this.Provider = prov;
                log.Debug("Provider= " + this.Provider);
                String datasrc = "";
                key = Microsoft.Win32.Registry.CurrentUser;
                key = key.OpenSubKey("Software\\Fenlatia Data AS\\TelsaLia Saksbehandler\\Settings");
                if (key != null)
                {
                    datasrc = (String)key.GetValue("DataSource", "");
                }
                if (datasrc == "")
                {
                    key = Microsoft.Win32.Registry.LocalMachine;
                    key = key.OpenSubKey("Software\\Fenlatia Data AS\\TelsaLia Saksbehandler\\Settings");
                    if (key != null)
                    {
                        datasrc = (String)key.GetValue("DataSource", "");
                    }
                }
                this.DataSource = datasrc;
                log.Debug("Datasource= "+ datasrc);
                this.Catalog = "";
                key = Microsoft.Win32.Registry.CurrentUser;
                key = key.OpenSubKey("Software\\Fenlatia Data AS\\TelsaLia Saksbehandler\\Settings");
                if (key != null)
                {
                    this.Catalog = (String)key.GetValue("Catalog", "");
                }
                if (this.Catalog == "")
                {
                    key = Microsoft.Win32.Registry.LocalMachine;
                    key = key.OpenSubKey("Software\\Fenlatia Data AS\\TelsaLia Saksbehandler\\Settings");
                    if (key != null)
                    {
                        this.Catalog = (String)key.GetValue("Catalog", "");
                    }
                }
                log.Debug("Catalog= " + Catalog);
                // Must follow the reading of Provider, DataSource and Catalog, which it uses to
                // compose the string.
                MakeConnectionstring();
                key = Microsoft.Win32.Registry.CurrentUser;
                key = key.OpenSubKey("Software\\Fenlatia Data AS\\TelsaLia Login Manager\\Settings");
                if (key != null)
                {
                    // An empty or non-numeric LastLogin makes Int32.Parse throw. The catch logs
                    // it, and UserId stays 0.
                    this.UserId = Int32.Parse((String)key.GetValue("LastLogin", ""));
                }
                log.Debug("User Id = " + this.UserId.ToString());

            }
            catch(Exception e)
            {
                log.Error("ReadSettings: "+e.Message, e);
            }
        }

        private void MakeConnectionstring()
        {
            // A provider containing SQLOLEDB.1 yields a SQL Server string with DataSource as the
            // server and Catalog as the database. Any other value, including empty, yields a Jet
            // string that expects System.mdw and labsak.mdb inside the DataSource folder.
            if (this.Provider.ToUpper().Contains("SQLOLEDB.1"))
            {
                this.LabSakConnectionString = "Provider=SQLOLEDB.1;Data Source=" + this.DataSource + ";Initial Catalog=" + this.Catalog + ";User Id=telsalia;Pwd=DB_PASSWORD_PLACEHOLDER";
                return;
            }
            else
            {
                this.LabSakConnectionString = "Provider=Microsoft.Jet.OLEDB.4.0;Jet OLEDB:System database=" + this.DataSource + "\\System.mdw;Data Source=" + this.DataSource + "\\labsak.mdb;User Id=telsalia;Password=DB_PASSWORD_PLACEHOLDER";
            }
        }

    }
}
