-- The case database (LabSak) and the user/licence tables, in the form the code uses them:
-- the SQL in DBUtils/DocumasterWrapper, CaseHelper, PdfQue and OppdaterSokn, and the Fluent
-- mappings of LabSakData and PritaVoDataLayer. Batches are separated by GO.

CREATE TABLE tbOrganizations (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    Name nvarchar(255) NULL,
    Place nvarchar(100) NULL,
    Address nvarchar(255) NULL,
    Zip nvarchar(10) NULL,
    Phone nvarchar(50) NULL,
    Email nvarchar(255) NULL,
    OrgNr nvarchar(20) NULL
);

CREATE TABLE tbArkivListe (
    Id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    APlanType int NOT NULL DEFAULT 0,
    ArkivNavn nvarchar(255) NULL,
    OrgId int NULL,
    DocumasterSerieId bigint NULL
);

CREATE TABLE tbArkivSaker (
    Id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    AlisteId int NOT NULL,
    Saksnummer nvarchar(50) NULL,
    Saksdato datetime NULL,
    SaksTittel nvarchar(255) NULL,
    Utvalg nvarchar(255) NULL,
    Gradering nvarchar(50) NULL,
    Hjemmel nvarchar(255) NULL,
    Avgradering nvarchar(50) NULL,
    TilleggsInfo nvarchar(max) NULL,
    Saksansvarlig nvarchar(255) NULL,
    Status nvarchar(10) NULL,
    ArkivNøkkel nvarchar(50) NULL,
    KryssRef nvarchar(255) NULL,
    AntallDok int NOT NULL DEFAULT 0,
    SisteDok datetime NULL,
    SaksAnsvId int NOT NULL DEFAULT 0,
    SecondaryKey nvarchar(50) NULL,
    DocumasterId uniqueidentifier NULL,
    DocumasterTransferDate datetime NULL,
    DocumasterArchiveStatus nvarchar(50) NULL,
    LastChangeDate datetime NULL,
    CaseClosedDate datetime NULL
);

CREATE TABLE tbDokumenter (
    Id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    AListeId int NOT NULL,
    Navn nvarchar(255) NULL,
    Filnavn nvarchar(255) NULL,
    DType nvarchar(10) NULL,
    Template_ID int NOT NULL DEFAULT 0,
    SakNr nvarchar(50) NULL,
    UtvSaknr nvarchar(50) NULL,
    DokumentNr nvarchar(50) NULL,
    DokLøpeNr nvarchar(50) NULL,
    LøpeÅr nvarchar(10) NULL,
    JournalEnhet nvarchar(50) NULL,
    JournalDato datetime NULL,
    Dato datetime NULL,
    RegDato datetime NULL,
    DokType nvarchar(10) NULL,
    SaksBehandler nvarchar(255) NULL,
    Status nvarchar(10) NULL,
    Gradering nvarchar(50) NULL,
    Hjemmel nvarchar(255) NULL,
    Avgradering nvarchar(50) NULL,
    Beskrivelse nvarchar(max) NULL,
    NøkkelOrd1 nvarchar(255) NULL,
    NøkkelOrd2 nvarchar(255) NULL,
    TilleggsInfo nvarchar(max) NULL,
    A_Navn nvarchar(255) NULL,
    A_Adresse nvarchar(255) NULL,
    A_Postnummer nvarchar(10) NULL,
    A_Telefon nvarchar(50) NULL,
    A_Email nvarchar(255) NULL,
    Ref nvarchar(255) NULL,
    YoursRef nvarchar(255) NULL,
    DocumasterId uniqueidentifier NULL,
    TransferDateDocumaster datetime NULL,
    Utv_ID int NOT NULL DEFAULT 0,
    Utv_Navn nvarchar(255) NULL,
    MøteId int NOT NULL DEFAULT 0,
    BrowseType int NOT NULL DEFAULT 0,
    DocData varbinary(max) NULL
);

CREATE TABLE tbAvsMot (
    Id uniqueidentifier NOT NULL PRIMARY KEY,
    DokumentId int NOT NULL,
    Navn nvarchar(255) NULL,
    Postadresse nvarchar(255) NULL,
    Postnr nvarchar(10) NULL,
    Poststed nvarchar(100) NULL,
    Telefon nvarchar(50) NULL,
    Mobil nvarchar(50) NULL,
    Epost nvarchar(255) NULL,
    MainReceiver bit NOT NULL DEFAULT 0,
    KopiMottaker bit NOT NULL DEFAULT 0
);

-- Far is the code of the parent class within the same archive list.
CREATE TABLE tbArkivkoder (
    AListeId int NOT NULL,
    KKode nvarchar(50) NOT NULL,
    Navn nvarchar(255) NULL,
    Far nvarchar(50) NULL,
    PRIMARY KEY (AListeId, KKode)
);

-- Both layouts OppdaterSokn writes: (Zip, City, SNo, State) and (Id, ..., Category).
CREATE TABLE tbZip (
    Id int NULL,
    Zip nvarchar(4) NOT NULL,
    City nvarchar(100) NULL,
    SNo nvarchar(10) NULL,
    State nvarchar(100) NULL,
    Category nvarchar(10) NULL
);

CREATE TABLE DocumasterQue (
    DocumasterQueId uniqueidentifier NOT NULL PRIMARY KEY,
    CreatedByUserId int NOT NULL,
    QueDate datetime NOT NULL,
    AlisteId int NOT NULL,
    DokId int NOT NULL,
    RowInfo nvarchar(500) NULL,
    DocumasterSerieId bigint NOT NULL
);

CREATE TABLE DocumasterSettings (
    Id uniqueidentifier NOT NULL PRIMARY KEY,
    Username nvarchar(255) NULL,
    Password nvarchar(255) NULL,
    Activate bit NOT NULL DEFAULT 0,
    Url nvarchar(255) NULL,
    CertificatePwd nvarchar(255) NULL,
    CertificateTimestamp datetime NULL
);

CREATE TABLE DocumasterTransfersForMeeting (
    RemoteId uniqueidentifier NOT NULL PRIMARY KEY,
    DateTransferred datetime NOT NULL,
    MeetingId int NOT NULL,
    Utvalg nvarchar(255) NULL,
    Innkalling_Id int NOT NULL DEFAULT 0,
    Motebok_Id int NOT NULL DEFAULT 0,
    AlisteId int NOT NULL
);

CREATE TABLE Log4Net (
    Id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    Date datetime NOT NULL,
    Thread nvarchar(255) NULL,
    Level nvarchar(50) NULL,
    Logger nvarchar(255) NULL,
    Message nvarchar(4000) NULL,
    Exception nvarchar(2000) NULL
);

CREATE TABLE tbSlsUsers (
    Id int NOT NULL PRIMARY KEY,
    Created datetime NULL,
    LastUpdate datetime NULL,
    LastLogin datetime NULL,
    PwdDate datetime NULL,
    Type int NOT NULL DEFAULT 0,
    Name nvarchar(100) NULL,
    Password nvarchar(255) NULL,
    PwdHint nvarchar(255) NULL,
    SecurityId int NOT NULL DEFAULT 0,
    Comment nvarchar(255) NULL,
    WinLogon bit NOT NULL DEFAULT 0,
    WinUser nvarchar(100) NULL,
    SSOUserId uniqueidentifier NULL,
    SSOUserName nvarchar(255) NULL,
    SSOPassword nvarchar(255) NULL,
    SSOEMail nvarchar(255) NULL,
    Fodselsnr nvarchar(11) NULL
);

CREATE TABLE tbOrganizationLicense (
    Id uniqueidentifier NOT NULL PRIMARY KEY,
    CustomerNumber nvarchar(50) NULL,
    RequestSentDate datetime NULL,
    LicenseRequestId uniqueidentifier NULL,
    OrganizationSSOId uniqueidentifier NULL
);

CREATE TABLE tbLamParish (
    Id int NOT NULL PRIMARY KEY,
    Name nvarchar(255) NULL,
    Address nvarchar(255) NULL,
    Zip nvarchar(10) NULL,
    City nvarchar(100) NULL
);

-- The PDF queue: QueStatus 0 waiting, 1 in progress; GroupId is the empty Guid for single documents.
CREATE TABLE tblPdfQue (
    PK_QueId uniqueidentifier NOT NULL PRIMARY KEY,
    DocId int NOT NULL,
    AlisteId int NOT NULL,
    AKode nvarchar(50) NULL,
    DocName nvarchar(255) NULL,
    Filename nvarchar(255) NULL,
    AddedByUser int NOT NULL,
    DateAdded datetime NOT NULL,
    QueStatus int NOT NULL DEFAULT 0,
    RetryTimes int NOT NULL DEFAULT 0,
    LastProcessed datetime NULL,
    DocInDatabase bit NOT NULL DEFAULT 0,
    SendToEmail nvarchar(255) NULL,
    GroupId uniqueidentifier NOT NULL,
    ItemIndex int NOT NULL DEFAULT 0
);

CREATE TABLE tbPdfDocuments (
    PK_PdfId uniqueidentifier NOT NULL PRIMARY KEY,
    DocId int NOT NULL,
    AlisteId int NOT NULL,
    Version int NOT NULL,
    DocName nvarchar(255) NULL,
    DocData varbinary(max) NULL,
    CreatedUserId int NOT NULL,
    CreatedDateTime datetime NOT NULL,
    Checksum nvarchar(255) NULL
);

-- The parish directory that OppdaterSokn refreshes; its ids are text.
CREATE TABLE tbBisp (
    Id nvarchar(20) NOT NULL PRIMARY KEY,
    Name nvarchar(255) NULL,
    Address1 nvarchar(255) NULL,
    Address2 nvarchar(255) NULL,
    Zip nvarchar(10) NULL,
    Phone1 nvarchar(50) NULL,
    Phone2 nvarchar(50) NULL,
    Fax nvarchar(50) NULL,
    Email nvarchar(255) NULL,
    URL nvarchar(255) NULL,
    [Notes] nvarchar(max) NULL,
    [Short] nvarchar(20) NULL,
    Nynorsk bit NULL
);

CREATE TABLE tbFlr (
    Id nvarchar(20) NOT NULL PRIMARY KEY,
    Bisp_Id nvarchar(20) NULL,
    Name nvarchar(255) NULL,
    Address1 nvarchar(255) NULL,
    Address2 nvarchar(255) NULL,
    Zip nvarchar(10) NULL,
    Phone1 nvarchar(50) NULL,
    Phone2 nvarchar(50) NULL,
    Fax nvarchar(50) NULL,
    Email nvarchar(255) NULL,
    URL nvarchar(255) NULL,
    Nynorsk bit NULL
);

CREATE TABLE tbProsti (
    Id nvarchar(20) NOT NULL PRIMARY KEY,
    Bisp_Id nvarchar(20) NULL,
    Name nvarchar(255) NULL,
    Address1 nvarchar(255) NULL,
    Address2 nvarchar(255) NULL,
    Zip nvarchar(10) NULL,
    Phone1 nvarchar(50) NULL,
    Phone2 nvarchar(50) NULL,
    Fax nvarchar(50) NULL,
    Email nvarchar(255) NULL,
    URL nvarchar(255) NULL,
    Nynorsk bit NULL
);

CREATE TABLE tbSokn (
    Id nvarchar(20) NOT NULL PRIMARY KEY,
    Flr_Id nvarchar(20) NULL,
    Prosti_Id nvarchar(20) NULL,
    Proste_Sete bit NULL,
    Prestegjeld_ID nvarchar(20) NULL,
    Name nvarchar(255) NULL,
    Address1 nvarchar(255) NULL,
    Address2 nvarchar(255) NULL,
    Zip nvarchar(10) NULL,
    Phone1 nvarchar(50) NULL,
    Phone2 nvarchar(50) NULL,
    Fax nvarchar(50) NULL,
    Email nvarchar(255) NULL,
    URL nvarchar(255) NULL,
    Nynorsk bit NULL
);

CREATE TABLE tbPrestegjeld (
    Id nvarchar(20) NOT NULL PRIMARY KEY,
    Name nvarchar(255) NULL
);
GO

-- The class @ClassId of archive list @ListeId and all its parents (through Far).
CREATE FUNCTION dbo.ClassWithParentClasses(@ClassId nvarchar(50), @ListeId int)
RETURNS TABLE
AS
RETURN
(
    WITH Classes (ClassId, ParentId) AS
    (
        SELECT KKode, Far FROM tbArkivkoder WHERE KKode = @ClassId AND AListeId = @ListeId
        UNION ALL
        SELECT k.KKode, k.Far FROM tbArkivkoder k INNER JOIN Classes c ON k.KKode = c.ParentId
        WHERE k.AListeId = @ListeId
    )
    SELECT ClassId FROM Classes
)
GO
