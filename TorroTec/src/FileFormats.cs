/*
 * The keys of the file formats: the input layouts a configuration can name
 * (BacLinkInputFileFormats), the database kinds a data file or code dictionary is read from
 * (DataFileFormats), the layouts of a code list or dictionary file (DictionaryFileFormats) and the
 * file name extensions. A configuration stores the keys as they stand, and the source-structure
 * form finds a stored input key by upper-casing its own, so every input key is upper case. The
 * same key names the same kind throughout: the reader's database branch compares the input format
 * with DataFileFormats, and the dictionary editor compares a dictionary's DictionaryFileFormats
 * value with DataFileFormats, so those pairs share one value. Layouts that the code names only as
 * literals ("MICROSCAN (KENTAI)", "MICROSCAN (MAE)", "MIC 2000", "ASTM", "HL7",
 * "CROATIA-MIKRA-TXT") keep their literals; the keys here follow the same style.
 */
using System.Collections.ObjectModel;

namespace TorroTec
{
    /// <summary>
    /// Database kinds a data file or a code dictionary is read from.
    /// </summary>
    public static class DataFileFormats
    {
        /// <summary>Microsoft Access database.</summary>
        public const string Access = "ACCESS";

        /// <summary>SQLite database.</summary>
        public const string SQLite = "SQLITE";

        /// <summary>dBASE table.</summary>
        public const string dBASE = "DBASE";

        /// <summary>
        /// Database layouts only the conversion program reads.
        /// </summary>
        public static class BacLinkOnly
        {
            /// <summary>The NARMS Access database.</summary>
            public const string NARMS = "NARMS";

            /// <summary>The database variant of the Croatian MIKRA export.</summary>
            public const string CroatiaMikraMDB = "CROATIA-MIKRA-MDB";
        }
    }

    /// <summary>
    /// Input file layouts; each value is the upper-case key a configuration stores.
    /// </summary>
    public static class BacLinkInputFileFormats
    {
        /// <summary>Delimited text with one field per column.</summary>
        public const string TextDelimited = "TEXT (DELIMITED)";

        /// <summary>Text with fields at fixed columns.</summary>
        public const string TextFixedColumns = "TEXT (FIXED COLUMNS)";

        /// <summary>Microsoft Excel workbook.</summary>
        public const string Excel = "EXCEL";

        /// <summary>Microsoft Access database.</summary>
        public const string Access = DataFileFormats.Access;

        /// <summary>dBASE table.</summary>
        public const string dBASE = DataFileFormats.dBASE;

        /// <summary>BD Phoenix export through EpiCenter.</summary>
        public const string BD_Epicenter = "PHOENIX (BD EPICENTER)";

        /// <summary>Copernico export.</summary>
        public const string Copernico = "COPERNICO";

        /// <summary>MicroScan instrument interface file.</summary>
        public const string MicroscanInterface = "MICROSCAN (INTERFACE)";

        /// <summary>MicroScan LabPro export.</summary>
        public const string MicroscanLabPro = "MICROSCAN (LABPRO EXPORT)";

        /// <summary>Osiris interface file.</summary>
        public const string Osiris = "OSIRIS";

        /// <summary>Sensititre instrument interface file.</summary>
        public const string SensititreInterface = "SENSITITRE (INTERFACE)";

        /// <summary>Sensititre export.</summary>
        public const string SensititreExport = "SENSITITRE (EXPORT)";

        /// <summary>SIRscan export.</summary>
        public const string SIRscan = "SIRSCAN";

        /// <summary>Vitek KERN MIC export.</summary>
        public const string Vitek_KERN = "VITEK (KERN MIC)";

        /// <summary>Vitek MAESTRIA export.</summary>
        public const string Vitek_MAESTRIA = "VITEK (MAESTRIA)";

        /// <summary>Vitek MYLA export.</summary>
        public const string Vitek_MYLA = "VITEK (MYLA)";

        /// <summary>Vitek Observa export.</summary>
        public const string Vitek_Observa = "VITEK (OBSERVA)";

        /// <summary>Vitek REAL export.</summary>
        public const string Vitek_REAL = "VITEK (REAL)";

        /// <summary>Vitek 2 and Vitek Compact export.</summary>
        public const string Vitek_Compact_Vitek2 = "VITEK (VITEK 2)";

        /// <summary>ALIS workbook; the key is also its display name.</summary>
        public const string ALIS = "ALIS";

        /// <summary>ASIARS-Net comma-separated export.</summary>
        public const string ASIARS_Net_CSV = "ASIARS-NET (CSV)";

        /// <summary>BLIS export; the key is also its display name.</summary>
        public const string BLIS = "BLIS";

        /// <summary>Cerner Millennium export.</summary>
        public const string Cerner_Millennium = "CERNER MILLENNIUM";

        /// <summary>QUARIVAN workbook.</summary>
        public const string QUARIVAN_Excel = "QUARIVAN (EXCEL)";

        /// <summary>HISP India DHIS2 export; the key is also its display name.</summary>
        public const string HISP_India_DHIS2 = "HISP INDIA (DHIS2)";

        /// <summary>InFARM workbook.</summary>
        public const string InFARM_Excel = "INFARM (EXCEL)";

        /// <summary>InFARM text export.</summary>
        public const string InFARM_Text = "INFARM (TEXT)";

        /// <summary>LabBook export.</summary>
        public const string LabBook = "LABBOOK";

        /// <summary>Croatian MIKRA export, database or text; narrowed once the input is opened.</summary>
        public const string MIKRA_Croatia = "CROATIA-MIKRA";

        /// <summary>MEDITECH export.</summary>
        public const string MEDITECH = "MEDITECH";

        /// <summary>Norwegian MICLIS export.</summary>
        public const string MICLIS = "MICLIS";

        /// <summary>NARMS Access database.</summary>
        public const string NARMS = DataFileFormats.BacLinkOnly.NARMS;

        /// <summary>OpenLDR export.</summary>
        public const string OpenLDR = "OPENLDR";

        /// <summary>SEDRI-LIMS export.</summary>
        public const string SEDRI_LIMS = "SEDRI-LIMS";

        /// <summary>SENAITE export; the key is also its display name.</summary>
        public const string SENAITE = "SENAITE";

        /// <summary>SILAB workbook.</summary>
        public const string SILAB_Excel = "SILAB (EXCEL)";

        /// <summary>SILAB text export.</summary>
        public const string SILAB_Text = "SILAB (TEXT)";

        /// <summary>Sunquest export.</summary>
        public const string Sunquest = "SUNQUEST";

        /// <summary>DisaLab export, read like OpenLDR; kept so older configurations still load.</summary>
        public const string DEPRECATED_DisaLab = "DISALAB";

        /// <summary>
        /// The layouts read from a workbook, which have a worksheet and a starting cell.
        /// </summary>
        public static readonly ReadOnlyCollection<string> ExcelFormats = new ReadOnlyCollection<string>(new[]
        {
            Excel,
            QUARIVAN_Excel,
            ALIS,
            InFARM_Excel,
            SILAB_Excel
        });

        /// <summary>
        /// The InFARM layouts, whose file names can carry the data year, representativeness and
        /// programme, and whose antibiotic columns come with interpretation columns.
        /// </summary>
        public static readonly ReadOnlyCollection<string> InFARM_Exports = new ReadOnlyCollection<string>(new[]
        {
            InFARM_Excel,
            InFARM_Text
        });
    }

    /// <summary>
    /// Layouts of a code list or code dictionary file, as stored in DictFileFormat.
    /// </summary>
    public static class DictionaryFileFormats
    {
        /// <summary>Tab-delimited text with a header line.</summary>
        public const string Text_Tab = "TEXT-TAB";

        /// <summary>Comma-delimited text with a header line.</summary>
        public const string Text_Comma = "TEXT-COMMA";

        /// <summary>SQLite database; the table is named after the field.</summary>
        public const string SQLite = DataFileFormats.SQLite;

        /// <summary>dBASE table.</summary>
        public const string DBASE = DataFileFormats.dBASE;
    }

    /// <summary>
    /// File name extensions, with their leading dot.
    /// </summary>
    public static class FileExtensions
    {
        /// <summary>Text files.</summary>
        public const string Text = ".txt";

        /// <summary>SQLite databases, the output of a conversion.</summary>
        public const string SQLite = ".sqlite";
    }
}
