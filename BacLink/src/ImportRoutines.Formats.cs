/*
 * Loads the built-in properties of an input file format into a configuration. The generic
 * formats (delimited and fixed-width text, Excel, Access, dBASE) are mapped by hand, so they get
 * no preset; every laboratory-system format is marked proprietary, and the three interface
 * formats, whose records are read by fixed position, are also marked fixed. Formats with a preset
 * in FileFormatDefaultConfigurations have it applied to the standard field table (the ASIARS-Net
 * export gets the antibiotic columns its converter writes), after which the standard field
 * numbers are found again, because a preset may rebuild or extend the table. This part also holds
 * Japanese column headers assumed for the MicroScan MAE and MIC 2000 exports; they are worked out,
 * not taken from an export, as no sample of either was at hand to confirm them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.VisualBasic;
using TorroTec;
using TorroTec.ASIARS_Net_To_CALNEVIO;

namespace BacLink
{
    internal static partial class ImportRoutines
    {
        /// <summary>
        /// Sets the format-specific properties of <paramref name="theConfiguration"/> from its input
        /// file format: the proprietary flags, the preset field and antibiotic columns of the format
        /// (written to Globals.BacLinkFields and Globals.ImportFileDrugs) and, for a proprietary
        /// format with antibiotic results, whether the antibiotic dictionary is used (a generic
        /// format uses none). The standard fields must be defined before the call.
        /// </summary>
        /// <param name="theConfiguration">The configuration, usually Globals.BaclinkConfig itself.</param>
        /// <param name="initializeAntibiotics">True to give every antibiotic slot of the MicroScan
        /// Kentai and MAE and MIC 2000 formats its columns; false to keep only the leading slots
        /// that already have a drug code.</param>
        public static void GetImportFileFormatProperties(ref Type_BacLinkConfiguration theConfiguration, bool initializeAntibiotics)
        {
            ref Type_ImportFileStructure importFile = ref theConfiguration.ImportFile;
            string formatKey = Strings.UCase(importFile.FileFormat) ?? "";

            bool genericFormat = formatKey.Length == 0
                || formatKey == BacLinkInputFileFormats.TextDelimited
                || formatKey == BacLinkInputFileFormats.TextFixedColumns
                || formatKey == BacLinkInputFileFormats.Excel
                || formatKey == BacLinkInputFileFormats.Access
                || formatKey == BacLinkInputFileFormats.dBASE;
            importFile.Proprietary = !genericFormat;
            // The interface formats are read record by record at fixed positions
            // (ProcessGeneric), so their field mapping cannot be changed.
            importFile.ProprietaryFixed = formatKey == BacLinkInputFileFormats.MicroscanInterface
                || formatKey == BacLinkInputFileFormats.SensititreInterface
                || formatKey == BacLinkInputFileFormats.Osiris;

            switch (formatKey)
            {
                case BacLinkInputFileFormats.SIRscan:
                    FileFormatDefaultConfigurations.SirScan();
                    break;
                case "MICROSCAN (MAE)":
                    FileFormatDefaultConfigurations.MicroscanMAE(initializeAntibiotics);
                    break;
                case "MICROSCAN (KENTAI)":
                    FileFormatDefaultConfigurations.MicroscanKentai(initializeAntibiotics);
                    break;
                case "MIC 2000":
                    FileFormatDefaultConfigurations.Mic2000(initializeAntibiotics);
                    break;
                case BacLinkInputFileFormats.MicroscanLabPro:
                    FileFormatDefaultConfigurations.MicroscanLabproExport();
                    break;
                case BacLinkInputFileFormats.MicroscanInterface:
                    FileFormatDefaultConfigurations.MicroscanInterface();
                    break;
                case BacLinkInputFileFormats.Vitek_KERN:
                    FileFormatDefaultConfigurations.Vitek_KERN();
                    break;
                case BacLinkInputFileFormats.Vitek_MAESTRIA:
                    FileFormatDefaultConfigurations.Vitek_MAESTRIA();
                    break;
                case BacLinkInputFileFormats.Vitek_MYLA:
                    FileFormatDefaultConfigurations.Vitek_MYLA();
                    break;
                case BacLinkInputFileFormats.Vitek_Observa:
                    FileFormatDefaultConfigurations.VitekObserva();
                    break;
                case BacLinkInputFileFormats.Vitek_REAL:
                    FileFormatDefaultConfigurations.Vitek_REAL();
                    break;
                case BacLinkInputFileFormats.BD_Epicenter:
                    FileFormatDefaultConfigurations.BDEpiCenterExport();
                    break;
                case BacLinkInputFileFormats.SensititreExport:
                    FileFormatDefaultConfigurations.SensititreExport();
                    break;
                case BacLinkInputFileFormats.MIKRA_Croatia:
                    // Until a file is opened, the variant is told by the configured file name.
                    FileFormatDefaultConfigurations.CroatiaMikra(CroatiaMikraSubFormat(importFile.DataFileName));
                    break;
                case DataFileFormats.BacLinkOnly.CroatiaMikraMDB:
                case "CROATIA-MIKRA-TXT":
                    // A key narrowed by an earlier conversion names its variant itself.
                    FileFormatDefaultConfigurations.CroatiaMikra(formatKey);
                    break;
                case BacLinkInputFileFormats.NARMS:
                    FileFormatDefaultConfigurations.NARMS();
                    break;
                case BacLinkInputFileFormats.Copernico:
                    FileFormatDefaultConfigurations.Copernico();
                    break;
                case BacLinkInputFileFormats.MEDITECH:
                    FileFormatDefaultConfigurations.Meditech();
                    break;
                case BacLinkInputFileFormats.MICLIS:
                    FileFormatDefaultConfigurations.MICLIS();
                    break;
                case BacLinkInputFileFormats.Cerner_Millennium:
                    FileFormatDefaultConfigurations.CernerMillennium();
                    break;
                case BacLinkInputFileFormats.Sunquest:
                    FileFormatDefaultConfigurations.SunQuest();
                    break;
                case BacLinkInputFileFormats.QUARIVAN_Excel:
                    FileFormatDefaultConfigurations.QUARIVAN();
                    break;
                case BacLinkInputFileFormats.HISP_India_DHIS2:
                    FileFormatDefaultConfigurations.HispIndiaDhis2();
                    break;
                case BacLinkInputFileFormats.SILAB_Excel:
                    FileFormatDefaultConfigurations.SILAB_Excel();
                    break;
                case BacLinkInputFileFormats.OpenLDR:
                case BacLinkInputFileFormats.DEPRECATED_DisaLab:
                    FileFormatDefaultConfigurations.OpenLDR();
                    break;
                case BacLinkInputFileFormats.LabBook:
                    FileFormatDefaultConfigurations.LabBook();
                    break;
                case BacLinkInputFileFormats.BLIS:
                    FileFormatDefaultConfigurations.BLIS();
                    break;
                case BacLinkInputFileFormats.SENAITE:
                    FileFormatDefaultConfigurations.SENAITE();
                    break;
                case BacLinkInputFileFormats.ALIS:
                    FileFormatDefaultConfigurations.ALIS();
                    break;
                case BacLinkInputFileFormats.ASIARS_Net_CSV:
                    // The export is read after conversion, which names the antibiotic, its test
                    // method and the result in columns of its own; the other columns keep their
                    // names and are mapped by hand.
                    Globals.ImportFileDrugs = new Type_ImportAntibioticFields[2];
                    Globals.ImportFileDrugs[1].DrugNameField = ASIARS_NetToCALNEVIOParser.AntibioticColumn;
                    Globals.ImportFileDrugs[1].DrugResultField = ASIARS_NetToCALNEVIOParser.ResultColumn;
                    Globals.ImportFileDrugs[1].DrugTestMethod = -1;
                    Globals.BacLinkFields[Globals.FieldNumber.TestMethod].ImportField.LocalFieldName = ASIARS_NetToCALNEVIOParser.TestMethodColumn;
                    break;
                case BacLinkInputFileFormats.InFARM_Excel:
                case BacLinkInputFileFormats.InFARM_Text:
                    // The text export has the columns of the workbook, and both are read alike
                    // (BacLinkInputFileFormats.InFARM_Exports).
                    FileFormatDefaultConfigurations.InFARM();
                    break;
            }

            // A preset may rebuild the table (NARMS), drop fields (SILAB) or append standard ones.
            FindStandardExportFields();

            // Drug codes fixed by the preset need no dictionary, and a generic format uses none.
            // Drugs named in each record, or recognised from the header, are translated through
            // the antibiotic dictionary.
            if (importFile.Proprietary && importFile.HasAntibioticResults)
            {
                theConfiguration.UseAntibioticDictionary = importFile.VariableSequence
                    || Globals.ImportFileDrugs == null
                    || Globals.ImportFileDrugs.Length <= 1
                    || Globals.ImportFileDrugs.Skip(1).Any(drug => string.IsNullOrEmpty(drug.DrugCalnevioCode));
            }
            else if (genericFormat)
            {
                theConfiguration.UseAntibioticDictionary = false;
            }
        }

        /// <summary>
        /// Tells the two variants of the Croatian MIKRA export apart by file name: an Access
        /// database (.mdb, .accdb) is the database variant, anything else, a name pattern included,
        /// the pipe-delimited text variant.
        /// </summary>
        private static string CroatiaMikraSubFormat(string theFileName)
        {
            string extension = (theFileName ?? "").Contains("*") ? "" : Path.GetExtension(theFileName ?? "").ToLowerInvariant();
            return extension == ".mdb" || extension == ".accdb" ? DataFileFormats.BacLinkOnly.CroatiaMikraMDB : "CROATIA-MIKRA-TXT";
        }

        private partial class FileFormatDefaultConfigurations
        {
            /// <summary>
            /// Column headers assumed for the MicroScan MAE export, by common field name; worked out,
            /// not confirmed by a sample export.
            /// </summary>
            private static readonly Dictionary<string, string> s_microscanMAEHeaders = new Dictionary<string, string>
            {
                { CommonFields.Origin.FullName, "患者名" },
                { CommonFields.Specimen.SpecimenNumber, "検体番号" },
                { CommonFields.Location.Ward, "病棟" },
                { CommonFields.Location.Department, "診療科" },
                { CommonFields.Specimen.SpecimenDate, "採取日" },
                { CommonFields.Specimen.SpecimenType, "材料" },
                { CommonFields.Microbiology.Organism, "菌名" }
            };

            /// <summary>
            /// Column headers assumed for the MIC 2000 export, by common field name; worked out, not
            /// confirmed by a sample export.
            /// </summary>
            private static readonly Dictionary<string, string> s_mic2000Headers = new Dictionary<string, string>
            {
                { CommonFields.Origin.FullName, "氏名" },
                { CommonFields.Specimen.SpecimenNumber, "検体No" },
                { CommonFields.Location.Ward, "病棟名" },
                { CommonFields.Location.Department, "診療科名" },
                { CommonFields.Specimen.SpecimenDate, "検体採取日" },
                { CommonFields.Specimen.SpecimenType, "検査材料" },
                { CommonFields.Microbiology.Organism, "菌名" }
            };

            /// <summary>
            /// Returns the MicroScan MAE column header of a common field, or an empty string when
            /// the export has no such column.
            /// </summary>
            public static string GetJapaneseStringsMAE(string theCommonFieldName)
            {
                return s_microscanMAEHeaders.TryGetValue(theCommonFieldName ?? "", out string header) ? header : string.Empty;
            }

            /// <summary>
            /// Returns the MIC 2000 column header of a common field, or an empty string when the
            /// export has no such column. The field name is only read.
            /// </summary>
            public static string GetJapaneseStringsMic2000(ref string theCommonFieldName)
            {
                return s_mic2000Headers.TryGetValue(theCommonFieldName ?? "", out string header) ? header : string.Empty;
            }
        }
    }
}
