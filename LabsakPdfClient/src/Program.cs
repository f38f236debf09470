/*
 * Starts the Windows Forms PDF client. It configures log4net from the application config, turns on
 * visual styles, and sets the security protocols that outgoing connections may negotiate. It then
 * runs fPdfClient as the main form until that form closes.
 */
using log4net;
using System;
using System.Net;
using System.Windows.Forms;

namespace LabsakPdfClient
{
    static class Program
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(Program));

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            log4net.Config.XmlConfigurator.Configure();
            log.Debug("starting pdf converter");
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Ssl3 | SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
            Application.Run(new fPdfClient());

        }
    }
}
