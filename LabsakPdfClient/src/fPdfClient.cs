using log4net;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace LabsakPdfClient
{
    /// <summary>
    /// Main window: shows the logged-in user's queue, converts it on the timer and converts the
    /// files the watcher reports in the document folder.
    /// </summary>
    public partial class fPdfClient : Form
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(Program));

        private ProgramSettings Settings;
        // PdfQue works on one connection, so the window, the timer's work and the file monitor
        // take turns (lock).
        private PdfQue Que;

        public fPdfClient()
        {
            InitializeComponent();
            Settings = new ProgramSettings();
            Que = new PdfQue(Settings.LabSakConnectionString, Settings.UserId, Settings.DocumentPath);
            if (!String.IsNullOrEmpty(Settings.DocumentPath) && Directory.Exists(Settings.DocumentPath))
            {
                // The watcher hands its path to the system as it is (MONO_IOMAP maps backslashes
                // only in file calls), so it gets the system's separator.
                fileSystemWatcher1.Path = Settings.DocumentPath.Replace('\\', Path.DirectorySeparatorChar);
                fileSystemWatcher1.EnableRaisingEvents = true;
            }
            else
            {
                log.Error("Dokumentmappen finnes ikke: " + Settings.DocumentPath);
            }
        }

        private void LoadQue()
        {
            try
            {
                lvQue.BeginUpdate();
                lvQue.Items.Clear();
                List<QueData> list;
                lock (Que)
                {
                    list = Que.LoadQue();
                }
                foreach (QueData data in list)
                {
                    ListViewItem item = new ListViewItem(data.DocId.ToString());
                    item.SubItems.Add(data.Filename);
                    item.SubItems.Add(data.DateAdded.ToString("dd.MM.yyyy HH:mm"));
                    lvQue.Items.Add(item);
                }
                tsslStatus.Text = lvQue.Items.Count.ToString() + " dokument(er) i kø";
            }
            catch (Exception e)
            {
                log.Error("LoadQue: " + e.Message, e);
                tsslStatus.Text = "Kunne ikke lese køen";
            }
            finally
            {
                lvQue.EndUpdate();
            }
        }

        private void fPdfClient_Load(object sender, EventArgs e)
        {
            LoadQue();
            timer1.Start();
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            // The work runs off the window's thread: under Mono, WCF calls made on that thread
            // hang from the third call on.
            if (!backgroundWorker1.IsBusy)
            {
                backgroundWorker1.RunWorkerAsync();
            }
        }

        private void backgroundWorker1_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            lock (Que)
            {
                Que.ProcessQue();
                Que.ProcessGroupedDocsForMerging();
            }
        }

        private void backgroundWorker1_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            LoadQue();
        }

        // Raised on a worker thread.
        private void fileSystemWatcher1_Changed(object sender, FileSystemEventArgs e)
        {
            lock (Que)
            {
                Que.ProcessFile(e.FullPath);
            }
            BeginInvoke(new MethodInvoker(LoadQue));
        }

        private void ClearQue_Click(object sender, EventArgs e)
        {
            lock (Que)
            {
                Que.ClearQue();
            }
            LoadQue();
        }

        private void Exit_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
