/*
 * Signs a user in through an OpenID Connect authorization-code flow in an embedded browser window,
 * then checks the organization's license with remote SOAP services and maps the signed-in identity
 * to a local user account. Init must run first: it builds two NHibernate session factories kept in
 * static fields, one for user and parish data and one for license and certificate settings. Login
 * drives the rest. It calls ValidateOrgLicense, which may send a license request, refresh a client
 * certificate and update the stored license row, and then CheckLicenseandGetLocalUserInfo, which
 * gathers candidate accounts, sometimes through dialogs. _LoginInfo carries the access token that
 * CustomEndpointBehavior turns into an Authorization header on service calls.
 */
using IdentityModel.OidcClient;
using IdentityModel.OidcClient.Browser;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using PritaVoDataLayer.Data;
using System.Runtime.InteropServices;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using CynoZa;
using System.Security.Policy;
using System.Net;
using System.Net.Sockets;
using CynoZa.LicenseRequestService;
using System.ServiceModel;
using CynoZa.Licensing;
using System.ServiceModel.Dispatcher;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using NHibernate;
using NHibernate.Linq;
using ISession = NHibernate.ISession;

namespace ValteRio
{
    //Guid랑 ClassInterface를 지정안 하면 'RegAsm이 .NET어셈블리(UserManager)를 등록하지 못했습니다. '라는 에러가 발생한다.
    [Guid("9C866CEA-4369-48BF-A89B-B4618BDAE694")]
    [ClassInterfaceAttribute(ClassInterfaceType.AutoDual)]
    public class UserManager : IUserManager
    {
        #region Members

        /// <summary>
        /// MGH_LICENSE_PATH picks the login window's image in Login, and SAKS_LICENSE_PATH is the
        /// path that HasOrgLicense asks the licensing service about.
        /// </summary>
        private const string SAKS_LICENSE_PATH = "/Saksbehandler/Editions/LABSAK";
        private const string MGH_LICENSE_PATH = "/Menighet/Core";
        private const string SAKS_DOCU_LICENSE_PATH = "/Saksbehandler/Features/Documaster";

        /// <summary>
        /// Factory for the database named by Init's first connection string, used for SlsUsers and
        /// Parish queries. It is static, so every instance shares it and a later Init on any
        /// instance replaces it.
        /// </summary>
        public static ISessionFactory sf = null;
        /// <summary>
        /// Factory for the database named by Init's second connection string, which holds the
        /// OrganizationLicense and DocumasterSettings rows. It is static and shared like sf.
        /// </summary>
        public static ISessionFactory _labsaksf;
        /// <summary>
        /// Replaced with a new object at the start of each Login and null before the first one.
        /// GetAuthHeader reads its token, ValidateOrgLicense writes OrgSSOId into it, and
        /// CheckLicenseandGetLocalUserInfo reads that OrgSSOId.
        /// </summary>
        public LoginInfo _LoginInfo;

        /// <summary>
        /// Set only by Init. Login and CheckLicense refuse to run while it is false.
        /// </summary>
        private bool m_IsInitialized = false;
        /// <summary>
        /// Claims from the most recent successful sign-in. CheckLicenseandGetLocalUserInfo copies
        /// SSOUsername into the admin account entry it builds.
        /// </summary>
        private string SSOId { get; set; }
        private string SSOUsername { get; set; }

        /// <summary>
        /// CheckLicense returns these values as ints, so the order fixes the numbers callers see:
        /// lsNotSendt 0, lsSendt 1, lsPending 2, lsOk 3.
        /// </summary>
        enum LicenseStatus
        {
            lsNotSendt = 0,
            lsSendt,
            lsPending,
            lsOk
        }

        #endregion

        #region constructors

        /// <summary>
        /// Installs a base SynchronizationContext on the thread that creates the manager, replacing
        /// any context that thread had.
        /// </summary>
        public UserManager()
        {
            SynchronizationContext.SetSynchronizationContext(new SynchronizationContext());
        }

        #endregion

        #region IUserManager/public Methods

        /// <summary>
        /// If building either factory throws, the exception reaches the caller and m_IsInitialized
        /// stays false, so Login and CheckLicense keep refusing to run.
        /// </summary>
        public void Init(string ConnectionString, string LabsakConnectionstring)
        {
            CreateSessionFactories(ConnectionString, LabsakConnectionstring);

            m_IsInitialized = true;
        }

        /// <summary>
        /// Returns a LoginInfo holding at least the token and SSO ids when sign-in succeeds, and an
        /// empty one when the window is closed, the sign-in fails or an exception occurs. Errors
        /// are shown in a message box instead of being rethrown.
        /// </summary>
        public LoginInfo Login(string ApplicationLicencePath)
        {
            LoginInfo loginInfo = new LoginInfo();
            WebLoginForm webform = null;
            try
            {
                // This throw lands in the catch below, so a missing Init ends in a message box and
                // an empty LoginInfo, not an exception.
                if (m_IsInitialized == false) throw new Exception("not inialized, run init");

                webform = new WebLoginForm();
                webform.Show();
                webform.BackColor = System.Drawing.Color.White;
                // Image index 0 is used only for the MGH_LICENSE_PATH application, and index 1 for
                // every other path.
                if (ApplicationLicencePath == MGH_LICENSE_PATH)
                {
                    webform.pictureBox1.Image = webform.imageList1.Images[0];
                }
                else
                {
                    webform.pictureBox1.Image = webform.imageList1.Images[1];
                }

                // Cleared here so GetAuthHeader and the license checks see only this sign-in's
                // token and ids.
                _LoginInfo = new LoginInfo();

                // WaitForCallbackUrl detects the redirect by this same prefix, so the two values
                // must stay in step.
                string customUri = "http://localhost";
                var options = new OidcClientOptions
                {
                    Authority = "https://id.identity.example/identityserver", ClientId = "YOUR_CLIENT_ID", ClientSecret = "YOUR_CLIENT_SECRET", Scope = "openid profile churchhub.reqresp offline_access smsservice membership", RedirectUri = customUri,
                    Flow = OidcClientOptions.AuthenticationFlow.AuthorizationCode
                };

                var client = new OidcClient(options);

                // The async call runs on a thread-pool task and is waited on with Result. Its
                // continuations then don't need the UI thread that is blocked here. The returned
                // state supplies StartUrl and is needed again by ProcessResponseAsync.
                AuthorizeState state = Task.Factory.StartNew(() => client.PrepareLoginAsync(null).Result).Result;

                WebBrowserNavigatedEventHandler onNavigated = null;
                onNavigated = (object s, WebBrowserNavigatedEventArgs e) =>
                {
                    webform.webBrowser1.Navigated -= onNavigated;
                };

                // Navigated events come through the message loop, which runs only in the DoEvents
                // loop below, so handlers attached just after Navigate still see the redirect.
                webform.webBrowser1.Navigate(state.StartUrl);
                var callbackTask = WaitForCallbackUrl(webform);
                var closeTask = WaitForCloseCallback(webform);
                // Pumps window messages until the browser reaches the redirect URL or the user
                // closes the form. Login does not return before one of them happens.
                while (callbackTask.IsCompleted == false && closeTask.IsCompleted == false)
                {
                    Application.DoEvents();
                }
                if (callbackTask.IsCanceled && !callbackTask.IsCompleted)
                {
                    return _LoginInfo;
                }
                var cbUrl = "";
                // Reaching the else branch means the form was closed before any redirect, and the
                // still-empty loginInfo is returned.
                if (callbackTask.IsCompleted)
                {
                    webform.webBrowser1.Visible = false;
                    cbUrl = callbackTask.Result;
                }
                else
                {
                    return loginInfo;
                }
                // Exchanges the redirect URL, which carries the authorization code, for tokens and
                // claims, using the state from PrepareLoginAsync. The call is blocked on in the
                // same way as above.
                LoginResult result = Task.Factory.StartNew(() => client.ProcessResponseAsync(cbUrl, state).Result).Result;
                Thread.Sleep(500);

                if (!result.IsError)
                {
                    // FindFirst returns null when a claim is absent, so a token without "sub" or
                    // "username" fails here and ends in the catch block.
                    SSOId = result.User.FindFirst("sub").Value;
                    SSOUsername = result.User.FindFirst("username").Value;

                    Application.DoEvents();

                    loginInfo.AccessToken = result.AccessToken;
                    loginInfo.SSOId = SSOId;
                    loginInfo.SSOUserName = SSOUsername;
                    // Copied into _LoginInfo so the license service calls below send this access
                    // token.
                    _LoginInfo.SSOId = loginInfo.SSOId;
                    _LoginInfo.SSOUserName = loginInfo.SSOUserName;
                    _LoginInfo.AccessToken = loginInfo.AccessToken;
                    // Invoke runs the Close on the form's own thread.
                    webform.Invoke(new MethodInvoker(() => { webform.Close(); }));

                    // Account lookup runs only when the result is lsOk. lsSendt and lsPending show
                    // a notice, and lsNotSendt shows nothing. In all three non-Ok cases loginInfo
                    // keeps only the token and SSO values.
                    LicenseStatus licenseStatus = ValidateOrgLicense();
                    if (licenseStatus == LicenseStatus.lsOk)
                    {
                        List<LoginInfo> users = CheckLicenseandGetLocalUserInfo(new Guid(loginInfo.SSOId), ApplicationLicencePath, _LoginInfo);
                        // With several candidates, for example the admin account and a personal
                        // account, the user picks one. The chosen entry gets the token and SSO id
                        // set again because the admin entry is built without them. If the dialog
                        // is cancelled, loginInfo keeps just the token and SSO values.
                        if (users.Count > 1)
                        {
                            var frmChoose = new ChooseAccountForm();
                            frmChoose.PopulateAccounts(users);
                            frmChoose.ShowDialog();
                            if (frmChoose.DialogResult == DialogResult.OK)
                            {
                                loginInfo = frmChoose.SelectedAccount;
                                loginInfo.AccessToken = result.AccessToken;
                                loginInfo.SSOId = SSOId;

                            }
                        }
                        else if (users.Count > 0)
                        {
                            // A single candidate is taken without asking. A personal-account
                            // candidate is the same object as _LoginInfo.
                            loginInfo = users.First();
                        }
                    }
                    else if (licenseStatus == LicenseStatus.lsSendt)
                        MessageBox.Show("Lisensforespørsel ble sendt, du vil kunne ta i bruk NOARK-arkiv når vi har behandlet forespørselen", "Lisens", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    else if (licenseStatus == LicenseStatus.lsPending)
                        MessageBox.Show("Lisensforespørselen er under behandling, prøv igjen senere", "Lisensstatus", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

                }
                else
                {
                    webform.Invoke(new MethodInvoker(() => { webform.Close(); }));
                }
            }
            catch (Exception ex)
            {
                // The form may still be open when the failure happens, so it is closed here before
                // the message box.
                if (webform != null) webform.Close();
                MessageBox.Show("Feil i pålogging: " + ex.Message);
            }

            return loginInfo;
        }

        /// <summary>
        /// Both factories use the SQL Server 2005 dialect, SQL logging and the mappings from the
        /// assembly that holds SlsUsers. They differ only in their connection strings.
        /// </summary>
        private static void CreateSessionFactories(string ConnectionString, string LabsakConnectionstring)
        {
            sf = FluentNHibernate.Cfg.Fluently.Configure()
                .Database(FluentNHibernate.Cfg.Db.MsSqlConfiguration.MsSql2005
                 .ConnectionString(ConnectionString).ShowSql())
                .Mappings(m => m.FluentMappings.AddFromAssemblyOf<PritaVoDataLayer.Data.SlsUsers>())
                .BuildSessionFactory();

            _labsaksf = FluentNHibernate.Cfg.Fluently.Configure()
                .Database(FluentNHibernate.Cfg.Db.MsSqlConfiguration.MsSql2005
                .ConnectionString(LabsakConnectionstring).ShowSql())
                .Mappings(m => m.FluentMappings.AddFromAssemblyOf<PritaVoDataLayer.Data.SlsUsers>())
                .BuildSessionFactory();

        }

        /// <summary>
        /// The task completes with the full URL on the first navigation whose lowercased address
        /// starts with the redirect prefix. Until then it stays incomplete, and other navigations
        /// are ignored.
        /// </summary>
        private Task<string> WaitForCallbackUrl(WebLoginForm webform)
        {
            var tcs = new TaskCompletionSource<string>();

            webform.webBrowser1.Navigated += (object s, WebBrowserNavigatedEventArgs e) =>
            {
                if (e.Url.ToString().ToLower().StartsWith("http://localhost"))
                {
                    tcs.SetResult(e.Url.ToString());
                }
            };
            return tcs.Task;
        }

        /// <summary>
        /// The task completes with the text "closed" when the form closes. Login only checks
        /// whether this task has completed and never reads its value.
        /// </summary>
        private Task<string> WaitForCloseCallback(WebLoginForm webform)
        {
            var tcs = new TaskCompletionSource<string>();

            webform.FormClosed += (object s, FormClosedEventArgs e) =>
            {
                tcs.SetResult("closed");
            };
            return tcs.Task;
        }

        /// <summary>
        /// When the file is absent, the certificate is downloaded. Otherwise it is downloaded again
        /// only if the server's timestamp is newer than the stored one. orgSSOId must parse as a
        /// Guid. Any failure, including that parse, is shown in a message box and not rethrown.
        /// </summary>
        public void ProcessCertificate(string certificateFile, string orgSSOId)
        {
            try
            {
                if (!File.Exists(certificateFile))
                {
                    DownloadCertificateFile(certificateFile, orgSSOId);
                }
                else
                {
                    CheckCertificateTimestamp(certificateFile, new Guid(orgSSOId));
                }
            }
            catch (Exception Ex)
            {
                MessageBox.Show("En feil oppstod under validering av sertifikat: " + Ex.Message, "ProcessCertificate");
            }
        }

        /// <summary>
        /// Compares the timestamp kept in the settings database with the one the service reports
        /// for the organization. If the service's timestamp is newer, the file is deleted and
        /// fetched again.
        /// </summary>
        private void CheckCertificateTimestamp(string certificateFile, Guid orgSSOId)
        {
            string finalUrl = "https://wsu.services.example/TelsaliaLicenseRequestService/TelsaLiaLicenseRequestService.svc";
            // The client uses HTTPS transport security, a three-minute send timeout and a maximum
            // received message size of Int32.MaxValue bytes.
            var l = new CynoZa.LicenseRequestService.TelsaLiaLicenseRequestServiceClient(
            new BasicHttpBinding(BasicHttpSecurityMode.Transport)
            {
                SendTimeout = new TimeSpan(0, 3, 0),
                MaxReceivedMessageSize = 2147483647

            }, new EndpointAddress(finalUrl));

            // this is just plain configuration that is done before each call
            if (l.Endpoint.Behaviors.Any(x => !(x.GetType() == typeof(CustomEndpointBehavior))))
                l.Endpoint.Behaviors.Add(new CustomEndpointBehavior(GetAuthHeader()));

            // GetLocalTimeStamp returns DateTime.MinValue when no settings row exists, so any
            // timestamp from the server then counts as newer.
            DateTime LocalTimeStamp = GetLocalTimeStamp(orgSSOId);
            DateTime certificateTimestamp = l.GetCertificateTimestamp(orgSSOId);

            // Example: stored 1 March and server 5 March means a fresh download. Equal timestamps
            // keep the current file.
            if (LocalTimeStamp < certificateTimestamp)
            {
                File.Delete(certificateFile);
                DownloadCertificateFile(certificateFile, orgSSOId.ToString());
            }

        }

        /// <summary>
        /// Reads the timestamp from the first settings row, or returns DateTime.MinValue when the
        /// table is empty. Nothing is written, so the serializable transaction is rolled back after
        /// the read.
        /// </summary>
        private DateTime GetLocalTimeStamp(Guid orgSSOId)
        {
            DateTime retval = DateTime.MinValue;
            using (ISession sess = _labsaksf.OpenSession())
            {
                using (ITransaction trans = sess.BeginTransaction(System.Data.IsolationLevel.Serializable))
                {
                    var cer = sess.Query<DocumasterSettings>().Select(s => s).FirstOrDefault();
                    if (cer != null)
                        retval = cer.CertificateTimestamp;

                    trans.Rollback();
                }
            }
            return retval;
        }

        /// <summary>
        /// The certificate is written to the directory of certificateFile, under the file name the
        /// service returns, not under certificateFile's own name. ProcessCertificate only finds it
        /// later if the two names match.
        /// </summary>
        private void DownloadCertificateFile(string certificateFile, string OrgSSOId)
        {
            string finalUrl = "https://wsu.services.example/TelsaliaLicenseRequestService/TelsaLiaLicenseRequestService.svc";
            var l = new CynoZa.LicenseRequestService.TelsaLiaLicenseRequestServiceClient(

            new BasicHttpBinding(BasicHttpSecurityMode.Transport)
            {
                SendTimeout = new TimeSpan(0, 3, 0),
                MaxReceivedMessageSize = 2147483647

            }, new EndpointAddress(finalUrl));

            // this is just plain configuration that is done before each call
            if (l.Endpoint.Behaviors.Any(x => !(x.GetType() == typeof(CustomEndpointBehavior))))
                l.Endpoint.Behaviors.Add(new CustomEndpointBehavior(GetAuthHeader()));

            var cert = l.RequestCertificate(new Guid(OrgSSOId));
            var pathOnly = Path.GetDirectoryName(certificateFile);
            // An empty certificate payload writes no file and changes no stored setting.
            if (cert.Certificate.Length > 0)
            {
                Directory.CreateDirectory(pathOnly);
                File.WriteAllBytes(Path.Combine(pathOnly, cert.Filename), cert.Certificate);

                // Saving the key and the server's timestamp gives the next
                // CheckCertificateTimestamp its point of comparison.
                SaveSetting(cert.CertificateKey, cert.CertificateTimestamp);
            }

        }

        /// <summary>
        /// Updates the first settings row, or inserts a new row when the table is empty, so
        /// repeated calls keep a single row. The write happens inside a serializable transaction
        /// that is committed.
        /// </summary>
        public void SaveSetting(string certificatePwd, DateTime certTimestamp)
        {
            using (ISession sess = _labsaksf.OpenSession())
            {
                using (ITransaction trans = sess.BeginTransaction(System.Data.IsolationLevel.Serializable))
                {
                    var cer = sess.Query<DocumasterSettings>().Select(s => s).FirstOrDefault();
                    if (cer == null)
                        cer = new DocumasterSettings();

                    cer.CertificatePwd = certificatePwd;
                    cer.CertificateTimestamp = certTimestamp;
                    sess.SaveOrUpdate(cer);
                    trans.Commit();
                }
            }
        }

        /// <summary>
        /// Starting a listener on port 0 makes the OS assign a free loopback port. The listener is
        /// stopped again and only the port number is returned.
        /// </summary>
        private static int GetRandomUnusedPort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// Builds one "name - Postnr zip" entry per parish, ordered by name and joined with ";".
        /// For example, parishes B (zip 2000) and A (zip 1000) give "A - Postnr 1000;B - Postnr
        /// 2000". It returns "" when there are none. The result is sent as CustomerInformation in a
        /// license request.
        /// </summary>
        private string GetCustomerInformation()
        {
            string retval = "";
            using (ISession session = sf.OpenSession())
            {
                using (ITransaction tran = session.BeginTransaction())
                {
                    foreach (Parish parish in session.Query<Parish>().OrderBy(o => o.Name))
                    {
                        if (retval != "")
                            retval += ";";
                        retval += string.Format("{0} - Postnr {1}", parish.Name, parish.Zip);
                    }

                }

            }
            return retval;
        }

        /// <summary>
        /// Adds the stored Authorization value as an HTTP header to every outgoing request on the
        /// endpoint. It replaces any "httpRequest" property already on the message and leaves
        /// replies unchanged.
        /// </summary>
        public class ClientMessageInspector : IClientMessageInspector
        {
            private readonly string _authHeader;

            public ClientMessageInspector(string authHeader)
            {
                _authHeader = authHeader;
            }

            public void AfterReceiveReply(ref System.ServiceModel.Channels.Message reply, object correlationState)
            {
            }

            public object BeforeSendRequest(ref System.ServiceModel.Channels.Message request, IClientChannel channel)
            {
                var httpRequestProperty = new HttpRequestMessageProperty();
                httpRequestProperty.Headers["Authorization"] = _authHeader;

                request.Properties["httpRequest"] = httpRequestProperty;
                return null;
            }
        }

        /// <summary>
        /// A client-side behavior whose only job is to register a ClientMessageInspector carrying
        /// the header. Its dispatch, binding and validation hooks do nothing.
        /// </summary>
        public class CustomEndpointBehavior : IEndpointBehavior
        {
            private readonly string _authHeader;

            public CustomEndpointBehavior(string authHeader)
            {
                _authHeader = authHeader;
            }

            public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
            {
                clientRuntime.MessageInspectors.Add(new ClientMessageInspector(_authHeader));
            }

            public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters) { }

            public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher) { }

            public void Validate(ServiceEndpoint endpoint) { }
        }

        /// <summary>
        /// Returns "BEARER " followed by the current access token, or "" before the first Login.
        /// ValidateOrgLicense treats "" as a reason not to send a license request.
        /// </summary>
        private string GetAuthHeader()
        {
            if (_LoginInfo != null)
                return "BEARER " + _LoginInfo.AccessToken;
            return "";

        }
        #endregion


        #region DataLayer Methods

        /// <summary>
        /// Returns the LicenseStatus value as an int from 0 to 3.
        /// </summary>
        public int CheckLicense()
        {
            if (m_IsInitialized == false) throw new Exception("not inialized, run init");
            return (int)ValidateOrgLicense();
        }


        /// <summary>
        /// Reads the single stored license row and moves it forward. With no row, it asks the user
        /// for a customer number and sends a request. With a row but no organization id, it polls
        /// the request status. With an organization id, it refreshes the certificate and asks the
        /// licensing service. Exceptions are shown in a message box, and the status reached so far
        /// is returned.
        /// </summary>
        private LicenseStatus ValidateOrgLicense()
        {
            LicenseStatus retval = LicenseStatus.lsNotSendt;
            try
            {
                string finalUrl = "https://wsu.services.example/TelsaliaLicenseRequestService/TelsaLiaLicenseRequestService.svc";
                var l = new CynoZa.LicenseRequestService.TelsaLiaLicenseRequestServiceClient(
                new BasicHttpBinding(BasicHttpSecurityMode.Transport)
                {
                    SendTimeout = new TimeSpan(0, 3, 0),
                    MaxReceivedMessageSize = 2147483647

                }, new EndpointAddress(finalUrl));

                var AuthHeader = GetAuthHeader();
                // this is just plain configuration that is done before each call
                if (l.Endpoint.Behaviors.Any(x => !(x.GetType() == typeof(CustomEndpointBehavior))))
                    l.Endpoint.Behaviors.Add(new CustomEndpointBehavior(AuthHeader));

                // Uses the first OrganizationLicense row, treating the table as holding at most
                // one license.
                using (ISession sess = _labsaksf.OpenSession())
                {
                    using (ITransaction trans = sess.BeginTransaction())
                    {
                        var lic = sess.Query<OrganizationLicense>().Select(o => o).FirstOrDefault();
                        if (lic == null)
                        {
                            //No license, send request
                            if (AuthHeader == "")
                                return LicenseStatus.lsNotSendt;

                            lic = new OrganizationLicense();

                            // Parish names and zip codes from the first database are included in
                            // the request.
                            var customerInfo = GetCustomerInformation();

                            LicenseRequestForm form = new LicenseRequestForm();
                            form.ShowDialog();
                            // If the dialog is cancelled, nothing is sent or saved. The
                            // transaction is disposed without a commit.
                            if (form.DialogResult == DialogResult.OK)
                            {
                                LicenseRequest request = new LicenseRequest();
                                request.CustomerNumber = form.CustomerNumber;
                                request.CustomerInformation = customerInfo;
                                request.RequestedDate = DateTime.Now;

                                var requestId = l.RequestOrganizationLicense(request);

                                lic.CustomerNumber = request.CustomerNumber;
                                lic.LicenseRequestId = requestId;
                                lic.RequestSentDate = DateTime.Now;
                                lic.Id = Guid.NewGuid();
                                sess.Save(lic);
                                trans.Commit();
                                retval = LicenseStatus.lsSendt;
                            }
                            else
                            {
                                retval = LicenseStatus.lsNotSendt;
                            }
                        }
                        else
                        {
                            // A non-empty organization id means the request was approved earlier
                            // and the id was stored.
                            if (lic.OrganizationSSOId != Guid.Empty)
                            {
                                if (_LoginInfo != null)
                                    _LoginInfo.OrgSSOId = lic.OrganizationSSOId.ToString();

                                //get Ettersendingsservice certificate
                                var localappData = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.Create);
                                // The certificate path is built under the roaming ApplicationData
                                // folder, which is created if missing.
                                localappData = System.IO.Path.Combine(localappData, "Quanefen", "TelsaLia Saksbehandler", "Documaster certificate", "client.p12");

                                this.ProcessCertificate(localappData, lic.OrganizationSSOId.ToString());

                                // lsOk is returned only if the organization holds a license for
                                // SAKS_LICENSE_PATH. Otherwise the result is lsPending.
                                if (HasOrgLicense(lic.OrganizationSSOId))
                                    retval = LicenseStatus.lsOk;
                                else
                                    retval = LicenseStatus.lsPending;
                            }
                            else
                            {
                                // A stored request without an organization id is checked against
                                // the service. Only rsOk stores the returned organization id.
                                // Every other status returns lsPending and leaves the row
                                // unchanged.
                                LicenseRequest request = l.GetRequestStatus(lic.LicenseRequestId);
                                if (request.RequestStatus == CynoZa.LicenseRequestService.RequestStatus.rsOk)
                                {
                                    lic.OrganizationSSOId = request.OrganizationSSOId;
                                    sess.Update(lic);
                                    trans.Commit();
                                    if (HasOrgLicense(request.OrganizationSSOId))
                                        retval = LicenseStatus.lsOk;
                                    else
                                        retval = LicenseStatus.lsPending;
                                }
                                else
                                    retval = LicenseStatus.lsPending;
                            }

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The message includes the inner exception. retval stays lsNotSendt unless a
                // branch set it before the failure.
                MessageBox.Show("ValidateOrgLicense: " + ex.Message + " " + ex.InnerException);
            }
            return retval;
        }

        /// <summary>
        /// Asks the licensing service whether the organization has a valid license for
        /// SAKS_LICENSE_PATH. Unlike the license-request client, this client gets no Authorization
        /// header behavior.
        /// </summary>
        public bool HasOrgLicense(Guid orgSSOId)
        {
            BasicHttpBinding b = new BasicHttpBinding(BasicHttpSecurityMode.Transport);
            b.MaxReceivedMessageSize = 2147483647;
            string finalUrl = "https://id.identity.example/licensing/Licensing.svc";
            var l = new CynoZa.Licensing.LicensingClient(b, new EndpointAddress(finalUrl));

            return l.HasValidLicenseForAny(orgSSOId, new string[] { SAKS_LICENSE_PATH });


        }

        /// <summary>
        /// Returns the local accounts this SSO user may sign in as. The list has an admin entry
        /// when the user holds the "/Admin" license for the organization, plus the personal account
        /// linked to the SSO id, or one picked through the mapping dialog when none is linked.
        /// Duplicate links, a missing license, an empty SSO id or an exception each show a message
        /// box, and whatever was collected so far is returned.
        /// </summary>
        private List<LoginInfo> CheckLicenseandGetLocalUserInfo(Guid SSoID, string ApplicationLicensePath, LoginInfo info)
        {
            List<LoginInfo> retval = new List<LoginInfo>();

            if (SSoID != Guid.Empty)
            {

                try
                {
                    BasicHttpBinding b = new BasicHttpBinding(BasicHttpSecurityMode.Transport);
                    b.MaxReceivedMessageSize = 2147483647;
                    string finalUrl = "https://id.identity.example/licensing/Licensing.svc";
                    var l = new CynoZa.Licensing.LicensingClient(b, new EndpointAddress(finalUrl));

                    var appLicenses = l.GetAllValidLicenses(SSoID);

                    bool hasLicense = false;

                    bool hasAdminLicense = false;
                    foreach (var lic in appLicenses)
                    {
                        // Appends to any existing Licenses value. For example, licenses "A" and
                        // "B" add "A;B;". When an account is found, the field is later overwritten
                        // with "A;B".
                        info.Licenses += lic + ";";
                        if (ApplicationLicensePath == lic)
                            hasLicense = true;
                    }


                    info.Haslicense = hasLicense;

                    // The admin check needs the OrgSSOId that ValidateOrgLicense stored in
                    // _LoginInfo. Without it, only the personal license counts. The admin license
                    // path is the application path followed by "/Admin".
                    if (!string.IsNullOrEmpty(_LoginInfo.OrgSSOId))
                        hasAdminLicense = l.UserHasOrganizationLicense(new Guid(_LoginInfo.OrgSSOId), SSoID, ApplicationLicensePath + "/Admin");

                    if (hasLicense || hasAdminLicense)
                    {
                        using (ISession session = sf.OpenSession())
                        {
                            using (ITransaction tran = session.BeginTransaction())
                            {
                                if (hasAdminLicense)
                                {
                                    // The admin account is matched by Type 2, SecurityId 1 and the
                                    // name "Admin". It becomes a separate LoginInfo without the
                                    // SSO id or token, which Login adds back after the user picks
                                    // it.
                                    SlsUsers user = session.Query<SlsUsers>()
                                        .Where(x => x.Type == 2
                                            && x.SecurityId == 1
                                            && x.Name == "Admin").FirstOrDefault();
                                    if (user != null)
                                    {
                                        var loginInfo = new LoginInfo();
                                        loginInfo.Haslicense = true;
                                        loginInfo.SSOUserName = SSOUsername;
                                        loginInfo.SSOPassword = "";
                                        loginInfo.SSOEMail = loginInfo.Fodselsnr = "";
                                        loginInfo.Type = user.Type;
                                        loginInfo.Id = user.Id;
                                        loginInfo.Name = user.Name;
                                        loginInfo.Password = user.Password;
                                        loginInfo.PwdHint = user.PwdHint;
                                        loginInfo.SecurityId = user.SecurityId;
                                        loginInfo.Comment = user.Comment;
                                        loginInfo.WinLogon = false;
                                        loginInfo.WinUser = "";
                                        loginInfo.AccountType = "Admin-konto";
                                        loginInfo.Licenses = string.Join(";", appLicenses);
                                        retval.Add(loginInfo);
                                    }
                                }

                                // Personal accounts already linked to this SSO id, excluding the
                                // admin account.
                                List<SlsUsers> users = session.Query<SlsUsers>()
                                    .Where(x => x.SSOUserId == SSoID && x.Type == 2 && x.SecurityId != 1 && x.Name != "Admin").ToList();

                                // With more than one linked account, no personal entry is added
                                // and the user is told to remove the duplicates. An admin entry
                                // may still be returned.
                                if (users.Count > 1)
                                {
                                    MessageBox.Show("Mer enn en lokal konto er knyttet til din sso, kontakt Adminstrator for å koble fra duplikater");
                                }
                                else if (users.Count == 1)
                                {
                                    // Fills info in place. In Login this is _LoginInfo, so the
                                    // returned entry and _LoginInfo are the same object.
                                    info.SSOUserName = users[0].SSOUserName;
                                    info.SSOPassword = "";
                                    info.SSOEMail = users[0].SSOEMail;
                                    info.Fodselsnr = users[0].Fodselsnr;
                                    info.Type = users[0].Type;
                                    info.Id = users[0].Id;
                                    info.Name = users[0].Name;
                                    info.Password = users[0].Password;
                                    info.PwdHint = users[0].PwdHint;
                                    info.SecurityId = users[0].SecurityId;
                                    info.Comment = users[0].Comment;
                                    info.WinLogon = users[0].WinLogon;
                                    info.WinUser = users[0].WinUser;
                                    info.AccountType = "Personlig konto";
                                    info.Licenses = string.Join(";", appLicenses);
                                    retval.Add(info);
                                }
                                else if (users.Count == 0 && hasAdminLicense == false)
                                {
                                    var query = session.Query<SlsUsers>()
                                    .Where(u => u.Name != "Admin" && u.Type == 2).OrderBy(u => u.Name);

                                    info.AccountType = "Personlig konto";
                                    info.Licenses = string.Join(";", appLicenses);
                                    WinLoginForm frmWin = new WinLoginForm();
                                    frmWin.LoginInfo = info;
                                    frmWin.FillUsersCombo(query.ToList());
                                    frmWin.ShowDialog();
                                    if (frmWin.MappingStatus == true)
                                    {
                                        retval.Add(frmWin.LoginInfo);
                                    }
                                }


                            }
                        }
                    }
                    else
                    {
                        // Shown when the user has neither the application license nor the admin
                        // license, and no accounts are returned.
                        MessageBox.Show("Du har ikke lisens til å starte programmet");
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show("login error: " + ex.Message);
                }
            }
            else
            {
                // An empty SSO id is reported as a sign-in failure and returns an empty list.
                MessageBox.Show("Feil brukernavn og/eller passord");
            }
            return retval;

        }


        /// <summary>
        /// Hashes the entered password with the selected account's id and compares the result with
        /// the stored value. On a match it links the account to the SSO id and user name and copies
        /// the account into the form's LoginInfo. An empty entry matches only accounts whose stored
        /// password is null or empty. Errors are shown and the method returns false.
        /// </summary>
        public bool MapUser(WinLoginForm winloginform)
        {

            bool retval = false;
            var pwd = winloginform.txtLpwd.Text;
            var newHashedPwd = "";
            if (pwd != "")
                newHashedPwd = hashPwd(pwd, (int)winloginform.cmbSlsUsers.SelectedValue);
            try
            {
                using (ISession sess = sf.OpenSession())
                {
                    using (ITransaction tran = sess.BeginTransaction())
                    {
                        var user = sess.Query<SlsUsers>().Where(x => x.Id == (int)winloginform.cmbSlsUsers.SelectedValue).FirstOrDefault();
                        if (user != null)
                        {
                            // Turning a null password into "" lets an empty entry, which leaves
                            // newHashedPwd at "", match an account that has no password.
                            if (string.IsNullOrEmpty(user.Password))
                                user.Password = "";

                            if (user.Password == newHashedPwd)
                            {
                                user.SSOUserId = new Guid(winloginform.LoginInfo.SSOId);
                                user.SSOUserName = winloginform.LoginInfo.SSOUserName;
                                sess.SaveOrUpdate(user);
                                retval = true;
                            }
                        }
                        // Committed on every path. When nothing matched, nothing was changed.
                        tran.Commit();
                        if (retval)
                        {
                            winloginform.LoginInfo.SSOUserName = user.SSOUserName;
                            winloginform.LoginInfo.SSOPassword = user.SSOPassword;
                            winloginform.LoginInfo.SSOEMail = user.SSOEMail;
                            winloginform.LoginInfo.Fodselsnr = user.Fodselsnr;
                            winloginform.LoginInfo.Type = user.Type;
                            winloginform.LoginInfo.Id = user.Id;
                            winloginform.LoginInfo.Name = user.Name;
                            winloginform.LoginInfo.Password = user.Password;
                            winloginform.LoginInfo.PwdHint = user.PwdHint;
                            winloginform.LoginInfo.SecurityId = user.SecurityId;
                            winloginform.LoginInfo.Comment = user.Comment;
                            winloginform.LoginInfo.WinLogon = user.WinLogon;
                            winloginform.LoginInfo.WinUser = user.WinUser;
                            // AccountType is set to the account's SSO user name here, while
                            // CheckLicenseandGetLocalUserInfo uses fixed labels for it.
                            winloginform.LoginInfo.AccountType = user.SSOUserName;

                        }

                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            return retval;

        }
        
        #region hashing

        /// <summary>
        /// Trims and lowercases the text, then transforms each character's code page 1252 byte c at
        /// index i: k = (c &amp; 0x0F) ^ (i + 1) and d = (c + k) ^ userId. Characters at odd
        /// 1-based positions are prepended and the rest appended. Example with "ab" and userId 5:
        /// 'a' (97) gives k = 1 ^ 1 = 0 and d = 97 ^ 5 = 100, which is 'd', prepended. 'b' (98)
        /// gives k = 2 ^ 2 = 0 and d = 98 ^ 5 = 103, which is 'g', appended. The result is "dg".
        /// </summary>
        private string hashPwd(string pwd, int userId)
        {
            string retval = "";
            pwd = pwd.Trim().ToLower();
            for (int i = 0; i < pwd.Length; i++)
            {
                // Only the first byte of the code page 1252 encoding is used for each character.
                byte c = Encoding.GetEncoding(1252).GetBytes(pwd.Substring(i, 1))[0];
                Int64 k = (c & 0x0F ^ (i + 1));
                Int64 d = (c + k) ^ userId;
                if (((i + 1) & 1) == 1)
                {
                    retval = ((char)d).ToString() + retval;
                }
                else
                {
                    retval = retval + ((char)d).ToString();
                }
            }

            return retval;
        }
        #endregion

        #endregion





    }
}
