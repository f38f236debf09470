/*
 * Each nested static class is a code table: it exposes short codes as string constants and fills a
 * private dictionary from code to full name in its static constructor. GetFullName in every table
 * is a plain dictionary index, so an unknown code throws KeyNotFoundException and a null code
 * throws ArgumentNullException. The same short code means different things in different tables, so
 * a code must be looked up in the table it came from. The dictionaries are private and are written
 * only during type initialization.
 */
using System;
using System.Collections.Generic;

namespace RMSClient.Api.RMS.Classes {
    /// <summary>
    /// Serves only as a container for the nested tables and declares no instance members.
    /// </summary>
    public class N5Constants {


        /// <summary>
        /// The codes here map to themselves, so GetFullName("RA-PDF") returns "RA-PDF"; any string
        /// outside the eight constants still throws.
        /// </summary>
        public static class Format {

            public const string PLAIN_TEXT = "RA-TEKST";
            public const string TIFF6 = "RA-TIFF6";
            public const string PDFA = "RA-PDF";
            public const string XML = "RA-XML";
            public const string JPEG = "RA-JPEG";
            public const string SOSI = "RA-SOSI";
            public const string MPEG2 = "RA-MPEG-2";
            public const string MP3 = "RA-MP3";

            /// <summary>
            /// Format and NoteType fill their tables through the indexer, so a repeated key would
            /// overwrite. The other tables use Add, where a duplicate key would make the type
            /// initializer fail on first use.
            /// </summary>
            static Format() {
                mappings[PLAIN_TEXT] = PLAIN_TEXT;
                mappings[TIFF6] = TIFF6;
                mappings[PDFA] = PDFA;
                mappings[XML] = XML;
                mappings[JPEG] = JPEG;
                mappings[SOSI] = SOSI;
                mappings[MPEG2] = MPEG2;
                mappings[MP3] = MP3;
            }

            /// <summary>
            /// This field is declared after the static constructor but is already set inside it,
            /// because C# runs static field initializers before the static constructor body.
            /// </summary>
            private static readonly Dictionary<string, string> mappings = new Dictionary<string, string>();

            /// <summary>
            /// The default string comparer is ordinal and case-sensitive, so "ra-pdf" is not found.
            /// </summary>
            public static string GetFullName(string shortName) {
                return mappings[shortName];
            }
        }


        /// <summary>
        /// Two codes: "MER" gives "Merknad" and "IMER" gives "Intern merknad".
        /// </summary>
        public static class NoteType {

            public const string NOTE = "MER";
            public const string INTERNAL_NOTE = "IMER";

            static NoteType() {
                mappings[NOTE] = "Merknad";
                mappings[INTERNAL_NOTE] = "Intern merknad";
            }

            private static readonly Dictionary<string, string> mappings = new Dictionary<string, string>();

            public static string GetFullName(string shortName) {
                return mappings[shortName];
            }
        }


        /// <summary>
        /// These codes overlap other tables: "A" is the active period here, but it means archived
        /// in RecordStatus, finalized in FondsStatus and CaseStatus, and the archive format in
        /// VariantFormat.
        /// </summary>
        public static class SeriesStatus {

            public const string ACTIVE_PERIOD = "A";
            public const string OVERLAP_PERIOD = "O";
            public const string CLOSED_PERIOD = "P";
            public const string IRRELEVANT_FILES = "U";

            static SeriesStatus() {
                mappings.Add(ACTIVE_PERIOD, "Aktiv periode");
                mappings.Add(OVERLAP_PERIOD, "Overlappingsperiode");
                mappings.Add(CLOSED_PERIOD, "Avsluttet periode");
                mappings.Add(IRRELEVANT_FILES, "Uaktuelle mapper");
            }

            private static readonly Dictionary<string, string> mappings = new Dictionary<string, string>();

            public static string GetFullName(string shortName) {
                return mappings[shortName];
            }
        }


        /// <summary>
        /// Five codes, all registered with Add; "TLF" is the only three-letter one.
        /// </summary>
        public static class SignOffMethod {

            public const string LETTER = "BU";
            public const string EMAIL = "BE";
            public const string PHONE = "TLF";
            public const string TAKEN_INTO_ACCOUNT = "TE";
            public const string TAKEN_AS_INFORMATION = "TO";

            static SignOffMethod() {
                mappings.Add(LETTER, "Besvart med brev");
                mappings.Add(EMAIL, "Besvart med e-post");
                mappings.Add(PHONE, "Besvart på telefon");
                mappings.Add(TAKEN_INTO_ACCOUNT, "Tatt til etterretning");
                mappings.Add(TAKEN_AS_INFORMATION, "Tatt til orientering");
            }

            private static readonly Dictionary<string, string> mappings = new Dictionary<string, string>();

            public static string GetFullName(string shortName) {
                return mappings[shortName];
            }
        }


        /// <summary>
        /// Nine codes in all. "U" means discontinued here, while RecordType uses "U" for outgoing
        /// documents and SeriesStatus uses it for irrelevant files.
        /// </summary>
        public static class RecordStatus {

            public const string REGISTERED = "J";
            public const string COMPLETED = "F";
            public const string APPROVED = "G";
            public const string DISPATCHED = "E";
            public const string ARCHIVED = "A";
            public const string DISCONTINUED = "U";
            /// <summary>
            /// These three codes are private, so callers cannot name them as constants. The static
            /// constructor still registers them, so GetFullName("M") resolves.
            /// </summary>
            private const string INCOMING_DOC_TEMP_REGD = "M";
            private const string INCOMING_DOC_REGD_BY_CASE_HANDLER = "S";
            private const string RESERVED = "R";

            static RecordStatus() {
                mappings.Add(REGISTERED, "Journalført");
                mappings.Add(COMPLETED, "Ferdigstilt fra saksbehandler");
                mappings.Add(APPROVED, "Godkjent av leder");
                mappings.Add(DISPATCHED, "Ekspedert");
                mappings.Add(ARCHIVED, "Arkivert");
                mappings.Add(DISCONTINUED, "Utgår");
                mappings.Add(INCOMING_DOC_TEMP_REGD, "Midlertidig registrering av innkommet dokument");
                mappings.Add(INCOMING_DOC_REGD_BY_CASE_HANDLER, "Saksbehandler har registrert innkommet dokument");
                mappings.Add(RESERVED, "Reservert dokument");
            }

            private static readonly Dictionary<string, string> mappings = new Dictionary<string, string>();

            public static string GetFullName(string shortName) {
                return mappings[shortName];
            }
        }


        /// <summary>
        /// Seven codes, each starting with E, G or I.
        /// </summary>
        public static class CorrespondencePartyType {

            public const string SENDER = "EA";
            public const string RECIPIENT = "EM";
            public const string COPY_RECIPIENT = "EK";
            public const string GROUP_RECIPIENT = "GM";
            public const string INTERNAL_SENDER = "IA";
            public const string INTERNAL_RECIPIENT = "IM";
            /// <summary>
            /// Private like the hidden RecordStatus codes; there is no public constant for "IK",
            /// but GetFullName("IK") still returns its name.
            /// </summary>
            private const string INTERNAL_COPY_RECIPIENT = "IK";

            static CorrespondencePartyType() {
                mappings.Add(SENDER, "Avsender");
                mappings.Add(RECIPIENT, "Mottaker");
                mappings.Add(COPY_RECIPIENT, "Kopimottaker");
                mappings.Add(GROUP_RECIPIENT, "Gruppemottaker");
                mappings.Add(INTERNAL_SENDER, "Intern avsender");
                mappings.Add(INTERNAL_RECIPIENT, "Intern mottaker");
                mappings.Add(INTERNAL_COPY_RECIPIENT, "Intern kopimottaker");
            }

            private static readonly Dictionary<string, string> mappings = new Dictionary<string, string>();

            public static string GetFullName(string shortName) {
                return mappings[shortName];
            }
        }


        /// <summary>
        /// Single-letter document kinds: "I" and "U" pair as incoming and outgoing, and "N" and "X"
        /// split internal documents by follow-up.
        /// </summary>
        public static class RecordType {

            public const string INCOMING_DOC = "I";
            public const string OUTGOING_DOC = "U";
            public const string INTERNAL_DOC_FOLLOW_UP = "N";
            public const string INTERNAL_DOC_NO_FOLLOW_UP = "X";
            public const string CASE_PRESENTATION = "S";

            static RecordType() {
                mappings.Add(INCOMING_DOC, "Inngående dokument");
                mappings.Add(OUTGOING_DOC, "Utgående dokument");
                mappings.Add(INTERNAL_DOC_FOLLOW_UP, "Organinternt dokument for oppfølging");
                mappings.Add(INTERNAL_DOC_NO_FOLLOW_UP, "Organinternt dokument uten oppfølging");
                mappings.Add(CASE_PRESENTATION, "Saksframlegg");
            }

            private static readonly Dictionary<string, string> mappings = new Dictionary<string, string>();

            public static string GetFullName(string shortName) {
                return mappings[shortName];
            }
        }


        /// <summary>
        /// Two states only; any other code, such as "B", which DocumentStatus and CaseStatus do
        /// use, throws on lookup.
        /// </summary>
        public static class FondsStatus {

            public const string CREATED = "O";
            public const string FINALIZED = "A";

            static FondsStatus() {
                mappings.Add(CREATED, "Opprettet");
                mappings.Add(FINALIZED, "Avsluttet");
            }

            private static readonly Dictionary<string, string> mappings = new Dictionary<string, string>();

            public static string GetFullName(string shortName) {
                return mappings[shortName];
            }
        }


        /// <summary>
        /// Both codes appear elsewhere: "P" is a closed period in SeriesStatus and exempt from
        /// process in CaseStatus.
        /// </summary>
        public static class VariantFormat {

            public const string PRODUCTION = "P";
            public const string ARCHIVE = "A";

            static VariantFormat() {
                mappings.Add(PRODUCTION, "Produksjonsformat");
                mappings.Add(ARCHIVE, "Arkivformat");
            }

            private static readonly Dictionary<string, string> mappings = new Dictionary<string, string>();

            public static string GetFullName(string shortName) {
                return mappings[shortName];
            }
        }


        /// <summary>
        /// "H" and "V" appear in no other table here.
        /// </summary>
        public static class AssociatedWithRecordAs {

            public const string MAIN_DOCUMENT = "H";
            public const string ATTACHMENT = "V";

            static AssociatedWithRecordAs() {
                mappings.Add(MAIN_DOCUMENT, "Hoveddokument");
                mappings.Add(ATTACHMENT, "Vedlegg");
            }

            private static readonly Dictionary<string, string> mappings = new Dictionary<string, string>();

            public static string GetFullName(string shortName) {
                return mappings[shortName];
            }
        }


        /// <summary>
        /// Shares "B" and "F" with CaseStatus, where "B" means being processed and "F" is a private
        /// code.
        /// </summary>
        public static class DocumentStatus {

            public const string BEING_EDITED = "B";
            public const string FINALIZED = "F";

            static DocumentStatus() {
                mappings.Add(BEING_EDITED, "Dokumentet er under redigering");
                mappings.Add(FINALIZED, "Dokumentet er ferdigstilt");
            }

            private static readonly Dictionary<string, string> mappings = new Dictionary<string, string>();

            public static string GetFullName(string shortName) {
                return mappings[shortName];
            }
        }


        /// <summary>
        /// Seven codes, six of them public; GetFullName("S") gives the closed-by-case-handler
        /// entry.
        /// </summary>
        public static class CaseStatus {

            public const string BEING_PROCESSED = "B";
            public const string FINALIZED = "A";
            public const string DISCONTINUED = "U";
            public const string CREATED_BY_CASE_HANDLER = "R";
            public const string EXEMPT_FROM_PROCESS = "P";
            public const string CLOSED_BY_CASE_HANDLER = "S";
            /// <summary>
            /// Private, so "F" is reachable only as a literal passed to GetFullName.
            /// </summary>
            private const String COMPLETED_BY_CASE_HANDLER = "F";

            static CaseStatus() {
                mappings.Add(BEING_PROCESSED, "Under behandling");
                mappings.Add(FINALIZED, "Avsluttet");
                mappings.Add(DISCONTINUED, "Utgår");
                mappings.Add(CREATED_BY_CASE_HANDLER, "Opprettet av saksbehandler");
                mappings.Add(EXEMPT_FROM_PROCESS, "Unntatt prosesstyring");
                mappings.Add(CLOSED_BY_CASE_HANDLER, "Avsluttet av saksbehandler");
                mappings.Add(COMPLETED_BY_CASE_HANDLER, "Ferdig fra saksbehandler");
            }

            private static readonly Dictionary<string, string> mappings = new Dictionary<string, string>();

            public static string GetFullName(string shortName) {
                return mappings[shortName];
            }
        }


        /// <summary>
        /// Holds a single code, so every value other than "E" throws KeyNotFoundException.
        /// </summary>
        public static class DocumentMedium {

            public const string ELECTRONIC = "E";

            static DocumentMedium() {

                mappings.Add(ELECTRONIC, "Elektronisk arkiv");
            }

            private static readonly Dictionary<string, string> mappings = new Dictionary<string, string>();

            public static string GetFullName(string shortName) {
                return mappings[shortName];
            }
        }
    }
}
