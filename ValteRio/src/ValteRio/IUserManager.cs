/*
 * Declares a COM-visible interface for logging in against an application licence path, processing
 * an organization's certificate file, checking the licence and initializing with two connection
 * strings.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using ValteRio;

namespace ValteRio
{
    /// <summary>
    /// The fixed GUID gives COM clients a stable interface identity, and the dual type lets them
    /// call it either early-bound or through IDispatch.
    /// </summary>
    [Guid("0C000C03-A2F5-4294-8A2E-0111DAE8E23A"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IUserManager
    {
        LoginInfo Login(string ApplicationLicencePath);
        void ProcessCertificate(string certificatePath, string OrgSSOId);
        Int32 CheckLicense();
        void Init(string ConnectionString, string LabsakConnectionstring);
    }
}
