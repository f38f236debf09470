/*
 * Copies directory data from the SokneKatalogService client into local OLE DB tables, started by
 * two buttons on this window. Window_Loaded_1 creates the shared connection from the App's
 * connection string and reads the last download time from the current user's registry. Both update
 * methods open that connection, do all their writes in one transaction, and close it in their
 * finally block. UpdatePostnr empties tbZip and reinserts the whole downloaded postal list.
 * UpdateSokneKatalog fetches either all rows or only rows changed since the last download, may
 * clear the directory tables, and then updates rows whose Id already exists and inserts the rest.
 * Everything runs synchronously on the UI thread, with empty background-priority dispatcher calls
 * that let the progress display repaint, and a successful directory run stores its start time for
 * the next changed-only download.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using Microsoft.Win32;

namespace OppdaterSokn
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Opened and closed by each update run. ClearTables runs in the update's transaction on it.
        /// </summary>
        private OleDbConnection TelsaLiaConnection;
        /// <summary>
        /// Lower bound passed to the GetChanged* calls. It is set only in Window_Loaded_1, so every
        /// changed-only run in one session asks for changes since the value read at startup, even
        /// after an earlier run has written a newer time to the registry.
        /// </summary>
        private DateTime LastDownload;

        public MainWindow()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Replaces the whole contents of tbZip with the service's postal list. The delete and all
        /// inserts share one transaction that is committed only after the last insert. Any
        /// exception skips the commit and shows its message, and the finally block restores the
        /// cursor, buttons and status text and closes the connection.
        /// </summary>
        public void UpdatePostnr()
        {
            try
            {
                Cursor = Cursors.Wait;
                // Disabled buttons ignore clicks, so no second run can open the shared connection
                // or start another transaction while this one holds it, even though the dispatcher
                // calls below process input. The finally block turns them back on.
                btnClose.IsEnabled = false;
                btnUpdate.IsEnabled = btnUpdateZip.IsEnabled = false;
                SokneKatalogService.SokneKatalogServiceClient client = new OppdaterSokn.SokneKatalogService.SokneKatalogServiceClient();
                // The connection is opened per run and closed in finally, so it stays closed
                // between runs.
                TelsaLiaConnection.Open();
                OleDbTransaction tr = TelsaLiaConnection.BeginTransaction();
                // The delete runs inside the transaction before the service is even called. It
                // becomes permanent only with the commit after the loop, together with the new
                // rows.
                string sql = "DELETE FROM tbZip";
                OleDbCommand com = new OleDbCommand(sql, TelsaLiaConnection, tr);
                com.ExecuteNonQuery();
                // The full list is fetched in one call, and the client is closed before any row is
                // inserted, so the loop below talks only to the database.
                var treff = client.GetPostnr();
                client.Close();
                var count = 0;
                progSokn.Maximum = treff.Count();
                foreach (SokneKatalogService.Postnummer p in treff)
                {
                    count++;
                    progSokn.Value = count;
                    txtProgress.Text = string.Format("Oppdater postnummer {0} av {1}", count, treff.Count());
                     // Invoke with an empty action at Background priority returns only after the
                     // dispatcher has handled queued work of higher priority, such as rendering
                     // and input. The progress bar and text set just above therefore repaint
                     // during this otherwise blocking loop.
                     Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background,
                         new Action(() =>
                         {
                         }));
                    // IsLabSak selects between two tbZip layouts: four columns without Id and
                    // Category, or six columns where Id is the running count and Category comes
                    // from the row. For example, the third downloaded row gets Id 3.
                    if (((App)Application.Current).IsLabSak)
                        sql = "INSERT INTO tbZip (Zip,City,SNo,State) VALUES (?,?,?,?)";
                    else
                        sql = "INSERT INTO tbZip (Id,Zip,City,SNo,State,Category) VALUES (?,?,?,?,?,?)";
                    // A new command is built per row. OleDb binds ? placeholders by position and
                    // ignores the parameter names, so the AddWithValue order must follow the
                    // column list: Id (six-column layout only), Zip, City, SNo from KommuneNr,
                    // State from Kommune, then Category (six-column layout only).
                    com = new OleDbCommand(sql, TelsaLiaConnection, tr);
                    if(!((App)Application.Current).IsLabSak)
                        com.Parameters.AddWithValue("@Id", count);
                    com.Parameters.AddWithValue("@Zip", p.PostNr);
                    com.Parameters.AddWithValue("@City", p.Possted);
                    com.Parameters.AddWithValue("@KNr", p.KommuneNr);
                    com.Parameters.AddWithValue("@Kommune", p.Kommune);
                    if(!((App)Application.Current).IsLabSak)
                        com.Parameters.AddWithValue("@Kategori", p.Kategori);
                    com.ExecuteNonQuery();
                }
                // Reached only when every insert has succeeded. On an exception control jumps to
                // the catch, and the transaction is never committed.
                if (tr != null)
                    tr.Commit();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            finally
            {
                Cursor = Cursors.Arrow;
                txtProgress.Text = "Fullført";
                btnClose.IsEnabled = true;
                btnUpdate.IsEnabled = btnUpdateZip.IsEnabled = true;
                // Closing here means the next run can open the same connection object again.
                TelsaLiaConnection.Close();
            }
        }

        /// <summary>
        /// Runs the directory update synchronously. While the four lists download, the window does
        /// not repaint; it refreshes only through the dispatcher calls inside the write loops.
        /// </summary>
        private void btnUpdate_Click(object sender, RoutedEventArgs e)
        {
            UpdateSokneKatalog();
        }

        /// <summary>
        /// Downloads the four directory lists, either complete or changed since LastDownload
        /// depending on optDownloadAll. It then writes them in one transaction: an optional full
        /// clear, a read of the existing Ids, and a per-row UPDATE or INSERT into tbBisp, tbFlr,
        /// tbSokn and tbProsti, in that order. On success it commits and records the run's start
        /// time. On any exception it shows the message, skips the commit, and does not record the
        /// time.
        /// </summary>
        public void UpdateSokneKatalog()
        {
            try
            {
                // The connection is opened before any service call, so it stays open through the
                // downloads as well as the writes.
                TelsaLiaConnection.Open();
                Cursor = Cursors.Wait;
                // Changes made on the server while this run fetches and writes are fetched again
                // by the next changed-only download.
                DateTime started = DateTime.Now;
                
                // Closing and the other runs are blocked while the connection and transaction are
                // in use. The finally block re-enables them.
                btnClose.IsEnabled = false;
                btnUpdate.IsEnabled = btnUpdateZip.IsEnabled = false;
                string sql = "";
                SokneKatalogService.SokneKatalogServiceClient client = new OppdaterSokn.SokneKatalogService.SokneKatalogServiceClient();
                List<SokneKatalogService.SoknDTO> sokneList = new List<SokneKatalogService.SoknDTO>();
                // IsChecked is a bool?, and this cast throws if it is null. The catch below then
                // shows the message before anything has been written.
                if((bool)optDownloadAll.IsChecked){
                    sokneList.AddRange(client.GetSokn());
                }
                else{
                    // In changed-only mode, rows removed on the server are not removed locally,
                    // because outside ClearTables nothing here deletes rows.
                    sokneList.AddRange(client.GetChangedSokn(LastDownload));
                }
                List<SokneKatalogService.FellesraadDTO> flrList = new List<OppdaterSokn.SokneKatalogService.FellesraadDTO>();
                if ((bool)optDownloadAll.IsChecked)
                {
                    flrList.AddRange(client.GetFellesraad());
                }
                else
                {
                    flrList.AddRange(client.GetChangedFlr(LastDownload));
                }
                List<SokneKatalogService.ProstiDTO> prostiList = new List<OppdaterSokn.SokneKatalogService.ProstiDTO>();
                if ((bool)optDownloadAll.IsChecked)
                {
                    prostiList.AddRange(client.GetProsti());
                }
                else
                {
                    prostiList.AddRange(client.GetChangedProsti(LastDownload));
                }
                List<SokneKatalogService.BispDTO> bispList = new List<OppdaterSokn.SokneKatalogService.BispDTO>();
                if ((bool)optDownloadAll.IsChecked)
                {
                    bispList.AddRange(client.GetBisp());
                }
                else
                {
                    bispList.AddRange(client.GetChangedBisp(LastDownload));
                }
                // All four lists are in memory before the transaction begins. A failure in any
                // download therefore throws before any table is touched.
                client.Close();
                // One transaction covers the clear, the Id reads and all four loops, so the
                // directory is committed as a whole or not at all.
                OleDbTransaction tr = TelsaLiaConnection.BeginTransaction();
                // The clear runs only for a full download that looks complete: more than 1000
                // tbSokn rows, more than 100 tbFlr rows, and at least one row each for tbProsti
                // and tbBisp. A full download of, say, 900 tbSokn rows keeps the existing rows and
                // upserts over them, and any local row missing from the download stays.
                if ((bool)optDownloadAll.IsChecked && sokneList.Count > 1000 && flrList.Count > 100 && prostiList.Count > 0 && bispList.Count > 0)
                {
                    ClearTables(tr);
                }
                
                // The Id sets are read after the optional clear and in the same transaction. After
                // a clear they are empty, so every downloaded row takes the INSERT branch. Each
                // dictionary maps an Id to itself and is used only for ContainsKey.
                sql = "SELECT Id FROM tbSokn";
                OleDbDataAdapter da = new OleDbDataAdapter(new OleDbCommand(sql, TelsaLiaConnection, tr));
                DataSet ds = new DataSet();
                da.Fill(ds);
                Dictionary<string, string> DSokn = ds.Tables[0].TableToDictionary(r => r.Field<string>("Id"), r => r.Field<string>("Id"));

                sql = "SELECT Id FROM tbFlr";
                da = new OleDbDataAdapter(new OleDbCommand(sql, TelsaLiaConnection, tr));
                ds = new DataSet();
                da.Fill(ds);
                Dictionary<string, string> DFlr = ds.Tables[0].TableToDictionary(r => r.Field<string>("Id"), r => r.Field<string>("Id"));

                sql = "SELECT Id FROM tbProsti";
                da = new OleDbDataAdapter(new OleDbCommand(sql, TelsaLiaConnection, tr));
                ds = new DataSet();
                da.Fill(ds);
                Dictionary<string, string> DProsti = ds.Tables[0].TableToDictionary(r => r.Field<string>("Id"), r => r.Field<string>("Id"));

                sql = "SELECT Id FROM tbBisp";
                da = new OleDbDataAdapter(new OleDbCommand(sql, TelsaLiaConnection, tr));
                ds = new DataSet();
                da.Fill(ds);
                Dictionary<string, string> DBisp = ds.Tables[0].TableToDictionary(r => r.Field<string>("Id"), r => r.Field<string>("Id"));

                // Each loop restarts the counter and sets the bar's Maximum to its own list's
                // size, so the bar starts over for each table.
                progSokn.Value = 0;
                int count = 0;
                progSokn.Maximum = bispList.Count();
                foreach (SokneKatalogService.BispDTO b in bispList)
                {
                    count++;
                    progSokn.Value = count;
                    txtProgress.Text = string.Format("Oppdater Bispedømmer {0} av {1} ({2})", count, bispList.Count(), b.BispeName);
                    // The Id set was read once before the loop and is not updated as rows are
                    // inserted. The choice between UPDATE and INSERT is therefore made against the
                    // table as it stood before this run wrote to it.
                    if (DBisp.ContainsKey(b.Id))
                    {
                        // Parameters follow the SET list, with Id added last for the WHERE clause.
                        // Because OleDb binds ? by position, moving a column in the SQL means
                        // moving its AddWithValue line too. Text fields pass through EmptyIfNull,
                        // while ShortValue and Nynorsk are passed as they are.
                        sql = "UPDATE tbBisp SET name=?,address1=?,address2=?,zip=?,phone1=?,phone2=?,fax=?,email=?,URL=?,[Notes]=?,[Short]=?,Nynorsk=? WHERE Id=?";
                        OleDbCommand updateCommand = new OleDbCommand(sql, TelsaLiaConnection, tr);
                        updateCommand.Parameters.AddWithValue("@Name", b.BispeName.EmptyIfNull());
                        updateCommand.Parameters.AddWithValue("@Address1", b.Address1.EmptyIfNull());
                        updateCommand.Parameters.AddWithValue("@Address2", b.Address2.EmptyIfNull());
                        updateCommand.Parameters.AddWithValue("@Zip", b.Zip.EmptyIfNull());
                        updateCommand.Parameters.AddWithValue("@Phone1", b.Phone1.EmptyIfNull());
                        updateCommand.Parameters.AddWithValue("@Phone2", b.Phone2.EmptyIfNull());
                        updateCommand.Parameters.AddWithValue("@Fax", b.Fax.EmptyIfNull());
                        updateCommand.Parameters.AddWithValue("@Email", b.Email.EmptyIfNull());
                        updateCommand.Parameters.AddWithValue("@URL", b.Url.EmptyIfNull());
                        updateCommand.Parameters.AddWithValue("@Notes", b.Notes.EmptyIfNull());
                        updateCommand.Parameters.AddWithValue("@Short", b.ShortValue);
                        updateCommand.Parameters.AddWithValue("@Nynorsk", b.Nynorsk);
                        updateCommand.Parameters.AddWithValue("@Id", b.Id);
                        updateCommand.ExecuteNonQuery();
                    }
                    else
                    {
                        // The INSERT lists id first, so here Id is the first parameter instead of
                        // the last, and the other twelve follow in the UPDATE's order.
                        sql = "INSERT INTO tbBisp (id,Name,address1,address2,zip,phone1,phone2,fax,email,URL,[Notes],[Short],Nynorsk) VALUES (?,?,?,?,?,?,?,?,?,?,?,?,?)";
                        OleDbCommand updateCommand = new OleDbCommand(sql, TelsaLiaConnection, tr);
                        updateCommand.Parameters.AddWithValue("@Id", b.Id);
                        updateCommand.Parameters.AddWithValue("@Name", b.BispeName.EmptyIfNull());
                        updateCommand.Parameters.AddWithValue("@Address1", b.Address1.EmptyIfNull());
                        updateCommand.Parameters.AddWithValue("@Address2", b.Address2.EmptyIfNull());
                        updateCommand.Parameters.AddWithValue("@Zip", b.Zip.EmptyIfNull());
                        updateCommand.Parameters.AddWithValue("@Phone1", b.Phone1.EmptyIfNull());
                        updateCommand.Parameters.AddWithValue("@Phone2", b.Phone2.EmptyIfNull());
                        updateCommand.Parameters.AddWithValue("@Fax", b.Fax.EmptyIfNull());
                        updateCommand.Parameters.AddWithValue("@Email", b.Email.EmptyIfNull());
                        updateCommand.Parameters.AddWithValue("@URL", b.Url.EmptyIfNull());
                        updateCommand.Parameters.AddWithValue("@Notes", b.Notes.EmptyIfNull());
                        updateCommand.Parameters.AddWithValue("@Short", b.ShortValue);
                        updateCommand.Parameters.AddWithValue("@Nynorsk", b.Nynorsk);
                        updateCommand.ExecuteNonQuery();
                    }
                    // The same empty background-priority Invoke as in UpdatePostnr, letting the
                    // window repaint after each row.
                    Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background,
                        new Action(() =>
                        {
                        }));
                }

                progSokn.Value = 0;
                count = 0;
                progSokn.Maximum = flrList.Count();
                foreach (SokneKatalogService.FellesraadDTO f in flrList)
                {
                    count++;
                    progSokn.Value = count;
                    txtProgress.Text = string.Format("Oppdater Fellesråd {0} av {1} ({2})", count, flrList.Count(), f.FlrName);
                    if (DFlr.ContainsKey(f.Id))
                    {
                        // bisp_id is the first SET column, so its parameter comes before the name
                        // and the text fields, with Id last for the WHERE clause.
                        sql = "UPDATE tbFlr SET bisp_id=?,name=?,address1=?,address2=?,zip=?,phone1=?,phone2=?,fax=?,email=?,URL=?,Nynorsk=? WHERE Id=?";
                        OleDbCommand updateCommand = new OleDbCommand(sql, TelsaLiaConnection, tr);
                        updateCommand.Parameters.AddWithValue("@bisp_id", f.Bisp_id);
                        updateCommand.Parameters.AddWithValue("@Name", f.FlrName.EmptyIfNull());
                        updateCommand.Parameters.AddWithValue("@Address1", f.Address1.EmptyIfNull());
                        updateCommand.Parameters.AddWithValue("@Address2", f.Address2.EmptyIfNull());
                        updateCommand.Parameters.AddWithValue("@Zip", f.Zip.EmptyIfNull());
                        updateCommand.Parameters.AddWithValue("@Phone1", f.Phone1.EmptyIfNull());
                        updateCommand.Parameters.AddWithValue("@Phone2", f.Phone2.EmptyIfNull());
                        updateCommand.Parameters.AddWithValue("@Fax", f.Fax.EmptyIfNull());
                        updateCommand.Parameters.AddWithValue("@Email", f.Email.EmptyIfNull());
                        updateCommand.Parameters.AddWithValue("@URL", f.Url.EmptyIfNull());
                        updateCommand.Parameters.AddWithValue("@Nynorsk", f.Nynorsk);
                        updateCommand.Parameters.AddWithValue("@Id", f.Id);
                        updateCommand.ExecuteNonQuery();
                    }
                    else
                    {
                        // Twelve placeholders: id, bisp_id, then the ten remaining columns,
                        // matched one-to-one by the twelve AddWithValue calls below.
                        sql = "INSERT INTO tbFlr (id,bisp_id,Name,address1,address2,zip,phone1,phone2,fax,email,URL,Nynorsk) VALUES (?,?,?,?,?,?,?,?,?,?,?,?)";
                        OleDbCommand updateCommand = new OleDbCommand(sql, TelsaLiaConnection, tr);
                        updateCommand.Parameters.AddWithValue("@Id", f.Id);
                        updateCommand.Parameters.AddWithValue("@bisp_id", f.Bisp_id);
                        updateCommand.Parameters.AddWithValue("@Name", f.FlrName.EmptyIfNull());
                        updateCommand.Parameters.AddWithValue("@Address1", f.Address1.EmptyIfNull());
                        updateCommand.Parameters.AddWithValue("@Address2", f.Address2.EmptyIfNull());
                        updateCommand.Parameters.AddWithValue("@Zip", f.Zip.EmptyIfNull());
                        updateCommand.Parameters.AddWithValue("@Phone1", f.Phone1.EmptyIfNull());
                        updateCommand.Parameters.AddWithValue("@Phone2", f.Phone2.EmptyIfNull());
                        updateCommand.Parameters.AddWithValue("@Fax", f.Fax.EmptyIfNull());
                        updateCommand.Parameters.AddWithValue("@Email", f.Email.EmptyIfNull());
                        updateCommand.Parameters.AddWithValue("@URL", f.Url.EmptyIfNull());
                        updateCommand.Parameters.AddWithValue("@Nynorsk", f.Nynorsk);
                        updateCommand.ExecuteNonQuery();
                    }
                    Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background,
                        new Action(() =>
                        {
                        }));
                }

                // Unlike the other loops, Value is not reset to 0 here. count does restart at 0,
                // though, so the first row sets Value to 1.
                progSokn.Maximum = sokneList.Count();
                count = 0;
                foreach (SokneKatalogService.SoknDTO s in sokneList)
                {
                    count++;
                    progSokn.Value = count;
                    txtProgress.Text = string.Format("Oppdater Sokn {0} av {1} ({2})", count, sokneList.Count(), s.SoknName);
                    if (DSokn.ContainsKey(s.Id))
                    {
                        // Fifteen placeholders: flr_id, prosti_id, proste_sete and Prestegjeld_ID
                        // come before the text fields, then Nynorsk, and finally Id for the WHERE
                        // clause. The parameters below follow that order.
                        sql = "UPDATE tbSokn SET flr_id=?,prosti_id=?,proste_sete=?,Prestegjeld_ID=?,Name=?,address1=?,address2=?,zip=?,phone1=?,phone2=?,fax=?,email =?,URL=?,Nynorsk=? where Id = ?";
                        OleDbCommand updateCommand = new OleDbCommand(sql, TelsaLiaConnection, tr);
                        updateCommand.Parameters.AddWithValue("@Flr_Id", s.Flr_id);
                        updateCommand.Parameters.AddWithValue("@prosti_id", s.Prosti_id);
                        updateCommand.Parameters.AddWithValue("@prost_sete", s.Proste_sete);
                        updateCommand.Parameters.AddWithValue("@prestegjeld_id", s.Prestegjeld_id);
                        updateCommand.Parameters.AddWithValue("@Name", s.SoknName.EmptyIfNull());
                        updateCommand.Parameters.AddWithValue("@Address1", s.Address1.EmptyIfNull());
                        updateCommand.Parameters.AddWithValue("@Address2", s.Address2.EmptyIfNull());
                        updateCommand.Parameters.AddWithValue("@Zip", s.Zip.EmptyIfNull());
                        updateCommand.Parameters.AddWithValue("@Phone1", s.Phone1.EmptyIfNull());
                        updateCommand.Parameters.AddWithValue("@Phone2", s.Phone2.EmptyIfNull());
                        updateCommand.Parameters.AddWithValue("@Fax", s.Fax.EmptyIfNull());
                        updateCommand.Parameters.AddWithValue("@Email", s.Email.EmptyIfNull());
                        updateCommand.Parameters.AddWithValue("@URL", s.Url.EmptyIfNull());
                        updateCommand.Parameters.AddWithValue("@Nynorsk", s.Nynorsk);
                        updateCommand.Parameters.AddWithValue("@Id", s.Id);
                        updateCommand.ExecuteNonQuery();
                    }
                    else
                    {
                        // The INSERT has fifteen placeholders, with id first, and the fifteen
                        // AddWithValue calls below match them in order.
                        sql = "INSERT INTO tbSokn (id,flr_id,prosti_id,proste_sete,Prestegjeld_ID,Name,address1,address2,zip,phone1,phone2,fax,email ,URL,Nynorsk) VALUES (?,?,?,?,?,?,?,?,?,?,?,?,?,?,?)";
                        OleDbCommand updateCommand = new OleDbCommand(sql, TelsaLiaConnection, tr);
                        updateCommand.Parameters.AddWithValue("@Id", s.Id);
                        updateCommand.Parameters.AddWithValue("@Flr_Id", s.Flr_id);
                        updateCommand.Parameters.AddWithValue("@prosti_id", s.Prosti_id);
                        updateCommand.Parameters.AddWithValue("@prost_sete", s.Proste_sete);
                        updateCommand.Parameters.AddWithValue("@prestegjeld_id", s.Prestegjeld_id);
                        updateCommand.Parameters.AddWithValue("@Name", s.SoknName.EmptyIfNull());
                        updateCommand.Parameters.AddWithValue("@Address1", s.Address1.EmptyIfNull());
                        updateCommand.Parameters.AddWithValue("@Address2", s.Address2.EmptyIfNull());
                        updateCommand.Parameters.AddWithValue("@Zip", s.Zip.EmptyIfNull());
                        updateCommand.Parameters.AddWithValue("@Phone1", s.Phone1.EmptyIfNull());
                        updateCommand.Parameters.AddWithValue("@Phone2", s.Phone2.EmptyIfNull());
                        updateCommand.Parameters.AddWithValue("@Fax", s.Fax.EmptyIfNull());
                        updateCommand.Parameters.AddWithValue("@Email", s.Email.EmptyIfNull());
                        updateCommand.Parameters.AddWithValue("@URL", s.Url.EmptyIfNull());
                        updateCommand.Parameters.AddWithValue("@Nynorsk", s.Nynorsk);
                        updateCommand.ExecuteNonQuery();
                    }
                    Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background,
                        new Action(() =>
                        {
                        }));
                }

                progSokn.Value = 0;
                count = 0;
                progSokn.Maximum = prostiList.Count();
                foreach (SokneKatalogService.ProstiDTO p in prostiList)
                {
                    count++;
                    progSokn.Value = count;
                    txtProgress.Text = string.Format("Oppdater Prosti {0} av {1} ({2})", count, prostiList.Count(), p.ProstiName);
                    // tbProsti is the last table written. Its upsert has the same shape as
                    // tbFlr's: bisp_id first, the text fields, Nynorsk, then Id.
                    if (DProsti.ContainsKey(p.Id))
                    {
                        sql = "UPDATE tbProsti SET bisp_id=?,name=?,address1=?,address2=?,zip=?,phone1=?,phone2=?,fax=?,email=?,URL=?,Nynorsk=? WHERE Id=?";
                        OleDbCommand updateCommand = new OleDbCommand(sql, TelsaLiaConnection, tr);
                        updateCommand.Parameters.AddWithValue("@bisp_id", p.Bisp_id);
                        updateCommand.Parameters.AddWithValue("@Name", p.ProstiName.EmptyIfNull());
                        updateCommand.Parameters.AddWithValue("@Address1", p.Address1.EmptyIfNull());
                        updateCommand.Parameters.AddWithValue("@Address2", p.Address2.EmptyIfNull());
                        updateCommand.Parameters.AddWithValue("@Zip", p.Zip.EmptyIfNull());
                        updateCommand.Parameters.AddWithValue("@Phone1", p.Phone1.EmptyIfNull());
                        updateCommand.Parameters.AddWithValue("@Phone2", p.Phone2.EmptyIfNull());
                        updateCommand.Parameters.AddWithValue("@Fax", p.Fax.EmptyIfNull());
                        updateCommand.Parameters.AddWithValue("@Email", p.Email.EmptyIfNull());
                        updateCommand.Parameters.AddWithValue("@URL", p.Url.EmptyIfNull());
                        updateCommand.Parameters.AddWithValue("@Nynorsk", p.Nynorsk);
                        updateCommand.Parameters.AddWithValue("@Id", p.Id);
                        updateCommand.ExecuteNonQuery();
                    }
                    else
                    {
                        sql = "INSERT INTO tbProsti (id,bisp_id,Name,address1,address2,zip,phone1,phone2,fax,email,URL,Nynorsk) VALUES (?,?,?,?,?,?,?,?,?,?,?,?)";
                        OleDbCommand updateCommand = new OleDbCommand(sql, TelsaLiaConnection, tr);
                        updateCommand.Parameters.AddWithValue("@Id", p.Id);
                        updateCommand.Parameters.AddWithValue("@bisp_id", p.Bisp_id);
                        updateCommand.Parameters.AddWithValue("@Name", p.ProstiName.EmptyIfNull());
                        updateCommand.Parameters.AddWithValue("@Address1", p.Address1.EmptyIfNull());
                        updateCommand.Parameters.AddWithValue("@Address2", p.Address2.EmptyIfNull());
                        updateCommand.Parameters.AddWithValue("@Zip", p.Zip.EmptyIfNull());
                        updateCommand.Parameters.AddWithValue("@Phone1", p.Phone1.EmptyIfNull());
                        updateCommand.Parameters.AddWithValue("@Phone2", p.Phone2.EmptyIfNull());
                        updateCommand.Parameters.AddWithValue("@Fax", p.Fax.EmptyIfNull());
                        updateCommand.Parameters.AddWithValue("@Email", p.Email.EmptyIfNull());
                        updateCommand.Parameters.AddWithValue("@URL", p.Url.EmptyIfNull());
                        updateCommand.Parameters.AddWithValue("@Nynorsk", p.Nynorsk);
                        updateCommand.ExecuteNonQuery();
                    }
                    Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background,
                        new Action(() =>
                        {
                        }));
                }
                // The commit comes before WriteLastDownload, so the start time is stored only
                // after every table has been written. A failure anywhere earlier leaves the stored
                // time unchanged, and a later changed-only run covers the same period again.
                tr.Commit();
                WriteLastDownload(started);
            }
            catch (Exception ex)
            {
                // Errors from the downloads, the Id reads or any write land here. The message is
                // shown, the transaction is not committed, and no download time is written.
                MessageBox.Show(ex.Message);
            }
            finally
            {
                // Cursor, buttons and status text are restored, and the connection closed, whether
                // the run succeeded or failed.
                Cursor = Cursors.Arrow;
                txtProgress.Text = "Fullført";
                btnClose.IsEnabled = true;
                btnUpdate.IsEnabled = btnUpdateZip.IsEnabled = true;
                TelsaLiaConnection.Close();
            }
        }

        /// <summary>
        /// Runs in the update's transaction, so the five deletes are committed or rolled back with
        /// the new rows. Errors are shown and swallowed, and the caller then continues by upserting
        /// over whatever rows remain.
        /// </summary>
        private void ClearTables(OleDbTransaction tr)
        {
            try
            {
                OleDbConnection myOraConnection = tr.Connection;
                // Deletes run in the order tbPrestegjeld, tbProsti, tbSokn, tbFlr, tbBisp. If one
                // throws, the later ones are skipped, but the earlier ones stay in the transaction
                // and are committed with the new rows if the caller goes on to succeed.
                string sql = "DELETE FROM tbPrestegjeld";
                OleDbCommand command = new OleDbCommand(sql, myOraConnection, tr);
                command.ExecuteNonQuery();
                sql = "DELETE FROM tbProsti";
                command = new OleDbCommand(sql, myOraConnection, tr);
                command.ExecuteNonQuery();
                sql = "DELETE FROM tbSokn";
                command = new OleDbCommand(sql, myOraConnection, tr);
                command.ExecuteNonQuery();
                sql = "DELETE FROM tbFlr";
                command = new OleDbCommand(sql, myOraConnection, tr);
                command.ExecuteNonQuery();
                sql = "DELETE FROM tbBisp";
                command = new OleDbCommand(sql, myOraConnection, tr);
                command.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// This button is disabled during both update runs, so it cannot close the window while a
        /// transaction is open.
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
        /// <summary>
        /// Stored as text in "dd.MM.yyyy HH:mm", which is the format Window_Loaded parses. Seconds
        /// are dropped: a run started at 14:37:52 is stored as 14:37, so the next changed-only
        /// window begins up to a minute earlier.
        /// </summary>
        private void WriteLastDownload(DateTime started)
        {
            try
            {
                RegistryKey r = Registry.CurrentUser;
                // Opened writable, because SetValue needs write access. If the key does not exist,
                // OpenSubKey returns null and the key is created instead, and CreateSubKey returns
                // a writable key.
                r = r.OpenSubKey(@"Software\Fenlatia Data AS\TelsaLia Menighet\Settings", true);
                if (r == null)
                {
                    r = Registry.CurrentUser;
                    r = r.CreateSubKey(@"Software\Fenlatia Data AS\TelsaLia Menighet\Settings");
                }
                // Any registry error here is caught and dropped silently. By this point the
                // directory data is already committed, so only the stored time stays at its
                // previous value.
                r.SetValue("LastSoknDownload", started.ToString("dd.MM.yyyy HH:mm"));
                r.Close();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Runs when the window loads. It creates the shared connection object without opening it
        /// and sets LastDownload. If anything throws, for example stored text that does not match
        /// the pattern, the message is shown and LastDownload keeps its default DateTime value, the
        /// earliest value DateTime can hold.
        /// </summary>
        private void Window_Loaded_1(object sender, RoutedEventArgs e)
        {
            try
            {
                TelsaLiaConnection = new System.Data.OleDb.OleDbConnection(((App)Application.Current).MghConnectionString);
                RegistryKey r = Registry.CurrentUser;
                r = r.OpenSubKey(@"Software\Fenlatia Data AS\TelsaLia Menighet\Settings");
                if (r != null)
                {
                    // A missing value defaults to now, so a changed-only download returns nothing
                    // older than this moment. The stored text is read in the format it is written in.
                    var x = (string)r.GetValue("LastSoknDownload", DateTime.Now.ToString("dd.MM.yyyy HH:mm"));
                    r.Close();
                    // A null provider means the current culture is used, where ':' in the pattern
                    // stands for that culture's time separator. WriteLastDownload formats with the
                    // same pattern and culture, so text written and read under one culture
                    // round-trips.
                    LastDownload = DateTime.ParseExact(x, "dd.MM.yyyy HH:mm", null);
                }
                else
                {
                    LastDownload = DateTime.Now;
                    // With no settings key, a changed-only run would ask only for changes since
                    // now. The full-download option is therefore preselected.
                    optDownloadAll.IsChecked = true;
                }
                txtProgress.Text = "Klar";
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Starts the tbZip refresh synchronously on the UI thread, just as btnUpdate_Click does
        /// for the directory tables.
        /// </summary>
        private void btnUpdateZip_Click(object sender, RoutedEventArgs e)
        {
            UpdatePostnr();
        }
    }
}
