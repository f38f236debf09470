using System.Configuration;
using System.Windows;

namespace OppdaterSokn
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Chooses the tbZip layout of the LabSak database (no Id and Category columns).
        /// </summary>
        public bool IsLabSak { get; set; }
        /// <summary>
        /// OLE DB connection string of the database that MainWindow updates.
        /// </summary>
        public string MghConnectionString { get; set; }

        public App()
        {
            IsLabSak = bool.Parse(ConfigurationManager.AppSettings["IsLabSak"]);
            MghConnectionString = ConfigurationManager.AppSettings["MghConnectionString"];
        }
    }
}
