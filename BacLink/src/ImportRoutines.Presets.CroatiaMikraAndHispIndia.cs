/*
 * Fills in the default import configuration for two laboratory export formats by writing into
 * shared global tables. Globals.BacLinkFields, indexed through the positions held in
 * Globals.FieldNumber, receives the source column name for each standard field.
 * Globals.ImportFileDrugs is replaced with a fresh array describing where antibiotic results are
 * found. CroatiaMikra picks column names by sub-format and reads drugs in long form, with a drug
 * name column per row, while HispIndiaDhis2 reads them in wide form, with one result column per
 * antibiotic tied to a standard code. Both may grow BacLinkFields with extra format-specific
 * fields through modDatabaseRoutines.DefineBacLinkField, and fields they don't touch keep their
 * earlier values.
 */
using AMRIE.Library;
using Microsoft.VisualBasic;
using System;
using TorroTec;

namespace BacLink
{
    static internal partial class ImportRoutines
    {
        private partial class FileFormatDefaultConfigurations
        {
            // default import settings and exports fields definitions for format files
            public static void CroatiaMikra(string TheFileSubFormat)
            {

                // Sets the CROATIA-MIKRA mappings in a fixed order: common fields first, then the
                // columns that differ between the MDB and TXT sub-formats, then export flags, then
                // three extra fields added at most once. Both sub-formats put one antibiotic per
                // row, so a single drug slot describes which columns carry the drug name, the zone
                // value and the qualitative result.
                int x;
                int iChange;
                // Empty dictionary descriptors passed by reference to every DefineBacLinkField
                // call below; the same two instances are shared by all three calls.
                DictionaryInfo udtDummyDictionaryInfo = new DictionaryInfo();
                DictionaryInfo udtDummyDictionaryInfo2 = new DictionaryInfo();

                // One drug slot is enough because the drug name is read from a column in each row;
                // the array gets NumImportAntibioticFields + 1 entries, so slot 1 is usable and
                // slot 0 stays unused.
                int NumImportAntibioticFields = 1;

                Globals.ImportFileDrugs = new Type_ImportAntibioticFields[NumImportAntibioticFields + 1];

                // withBlock is a ref alias to Globals.FieldNumber, whose members give the position
                // of each standard field inside BacLinkFields.
                ref Type_StandardFields withBlock = ref Globals.FieldNumber;

                // define basic BacLink fields (BacLinkFields[])

                Globals.BacLinkFields[withBlock.LastName].ImportField.LocalFieldName = string.Empty;
                // An empty LocalFieldName here and on the surrounding lines leaves the field with
                // no source column, overwriting any mapping a previously loaded format set.
                Globals.BacLinkFields[withBlock.FirstName].ImportField.LocalFieldName = string.Empty;
                Globals.BacLinkFields[withBlock.Institution].ImportField.LocalFieldName = string.Empty;
                Globals.BacLinkFields[withBlock.Department].ImportField.LocalFieldName = string.Empty;
                Globals.BacLinkFields[withBlock.Serotype].ImportField.LocalFieldName = string.Empty;
                Globals.BacLinkFields[withBlock.BetaLactamase].ImportField.LocalFieldName = string.Empty;
                Globals.BacLinkFields[withBlock.Origin].ImportField.LocalFieldName = string.Empty;
                Globals.BacLinkFields[withBlock.TestMethod].ImportField.LocalFieldName = string.Empty;
                Globals.BacLinkFields[withBlock.Age].ImportField.LocalFieldName = string.Empty;
                // Sex and Location use the same column names in both sub-formats, so they are set
                // before the switch.
                Globals.BacLinkFields[withBlock.Sex].ImportField.LocalFieldName = "spol";
                Globals.BacLinkFields[withBlock.Location].ImportField.LocalFieldName = "odjel";
                // A null sub-format becomes an empty string and, like any unknown name, matches no
                // case; the eight fields set inside the cases then keep their previous mappings,
                // and drug slot 1 keeps the values of a freshly allocated entry.
                switch (TheFileSubFormat ?? "")
                {
                    case "CROATIA-MIKRA-MDB":
                        {
                            Globals.BacLinkFields[withBlock.PatientNumber].ImportField.LocalFieldName = "veza";
                            Globals.BacLinkFields[withBlock.FullName].ImportField.LocalFieldName = "prime";
                            // The column name is assembled with Strings.Chr(240) rather than a
                            // literal; Strings.Chr maps codes above 127 through the current ANSI
                            // code page, so the resulting name depends on the machine's code page.
                            Globals.BacLinkFields[withBlock.DateOfBirth].ImportField.LocalFieldName = "godina ro" + Strings.Chr(240).ToString() + "enja";
                            Globals.BacLinkFields[withBlock.SpecimenNumber].ImportField.LocalFieldName = "broj";
                            Globals.BacLinkFields[withBlock.SpecimenDate].ImportField.LocalFieldName = "datum";
                            // Access date columns are read as year, month and day text.
                            DefineDateFormat("YYYYMMDD", ref Globals.BacLinkFields[withBlock.SpecimenDate].ImportField.DateField, false);
                            Globals.BacLinkFields[withBlock.SpecimenType].ImportField.LocalFieldName = "materijal";
                            Globals.BacLinkFields[withBlock.Organism].ImportField.LocalFieldName = "IME";
                            Globals.BacLinkFields[withBlock.Comment].ImportField.LocalFieldName = "komentar";
                            // The ref alias writes straight into Globals.ImportFileDrugs[1] of the
                            // array built above, naming the row columns for the drug name, the
                            // zone value and the qualitative result.
                            ref Type_ImportAntibioticFields withBlock1 = ref Globals.ImportFileDrugs[1];
                            withBlock1.DrugNameField = "naziv";
                            withBlock1.DrugResultField = "zona";
                            withBlock1.DrugQualResultField = "osjetljivost";
                            // Every result read through this slot is tagged with disk diffusion as
                            // its test method.
                            withBlock1.DrugTestMethod = (int)CT_TEST_METHOD.CT_DISK_DIFFUSION;
                            break;
                        }

                    case "CROATIA-MIKRA-TXT":
                        {
                            // The TXT sub-format uses spelled-out headers for the same fields;
                            // only the zona column name is identical to the MDB sub-format, and
                            // its qualitative result header differs from the MDB one only in
                            // capitalisation.
                            Globals.BacLinkFields[withBlock.PatientNumber].ImportField.LocalFieldName = "IDPacijenta";
                            Globals.BacLinkFields[withBlock.FullName].ImportField.LocalFieldName = "Prezime i ime";
                            Globals.BacLinkFields[withBlock.DateOfBirth].ImportField.LocalFieldName = "Godina r";
                            Globals.BacLinkFields[withBlock.SpecimenNumber].ImportField.LocalFieldName = "ID uzorka";
                            Globals.BacLinkFields[withBlock.SpecimenDate].ImportField.LocalFieldName = "Datum uzorka";
                            Globals.BacLinkFields[withBlock.SpecimenType].ImportField.LocalFieldName = "Uzorak";
                            Globals.BacLinkFields[withBlock.Organism].ImportField.LocalFieldName = "Izolat";
                            Globals.BacLinkFields[withBlock.Comment].ImportField.LocalFieldName = "Komentar uzorka";
                            ref Type_ImportAntibioticFields withBlock2 = ref Globals.ImportFileDrugs[1];
                            withBlock2.DrugNameField = "Antibiotik";
                            withBlock2.DrugResultField = "zona";
                            withBlock2.DrugQualResultField = "Osjetljivost";
                            withBlock2.DrugTestMethod = (int)CT_TEST_METHOD.CT_DISK_DIFFUSION;
                            break;
                        }
                }

                // these two names cannot be used in CALNEVIO, so BacLink will assign automatically
                Globals.BacLinkFields[withBlock.LastName].ImportField.IncludeInExport = false;
                Globals.BacLinkFields[withBlock.FirstName].ImportField.IncludeInExport = false;
                // FullName is the only name field exported, since both sub-formats map the patient
                // name to one combined column.
                Globals.BacLinkFields[withBlock.FullName].ImportField.IncludeInExport = true;
                // The original organism text gets a 40-character export field.
                Globals.BacLinkFields[withBlock.OrganismOriginal].ExportField.dbLength = 40;

                int iUpper1;
                iChange = 3;
                x = 1;
                // UBound gives the last valid index of BacLinkFields, not its length; an upper
                // bound of 31 means 32 fields.
                iUpper1 = Information.UBound(Globals.BacLinkFields, 1);
                // Extra fields are added only when the upper bound is exactly 31. After one run
                // the bound is 34, so a repeat call falls through the switch and adds no
                // duplicates, and any other starting size skips the additions as well.
                switch (iUpper1)
                {
                    case 31:
                        // New length is 31 + 3 + 1 = 35, indexes 0 to 34, which opens exactly
                        // three slots, one for each DefineBacLinkField call in this case; adding a
                        // definition here means raising iChange to match.
                        Array.Resize(ref Globals.BacLinkFields, iUpper1 + iChange + x);
                        // MIKRA COMMENT OF RESULT
                        modDatabaseRoutines.DefineBacLinkField(PlusPlus(ref iUpper1), ref Globals.BacLinkFields, "Komentar rezultata", "Komentar rezultata", "KOMENT_REZ", "TEXT", 40, string.Empty, ref udtDummyDictionaryInfo, ref udtDummyDictionaryInfo2, true, true, "", "");
                        // Date of birth is stored as an 8-character DATE in YYYYMMDD form: four
                        // digits for the year, then two each for month and day. The next
                        // definition differs by taking its stored name from
                        // CommonFields.Hidden.IsolateNumber rather than a literal.
                        modDatabaseRoutines.DefineBacLinkField(PlusPlus(ref iUpper1), ref Globals.BacLinkFields, "Datum rodj", "Datum rodj", "DATUM_RODJ", "DATE", 8, "YYYYMMDD", ref udtDummyDictionaryInfo, ref udtDummyDictionaryInfo2, true, true, "", "");
                        //MIKRA ISOLATE ID
                        modDatabaseRoutines.DefineBacLinkField(PlusPlus(ref iUpper1), ref Globals.BacLinkFields, "ID Izolata", "ID Izolata", CommonFields.Hidden.IsolateNumber, "TEXT", 20, string.Empty, ref udtDummyDictionaryInfo, ref udtDummyDictionaryInfo2, true, true, "", "");

                        break;
                }

            }
            /// <summary>
            /// Sets the DHIS2 mappings: standard fields are mapped to the export headers, one STATE
            /// field is appended, and the drug table is rebuilt in wide form, pairing each result
            /// column with its standard code. No sub-format is involved, and fields it doesn't name
            /// keep whatever mapping they already had.
            /// </summary>
            public static void HispIndiaDhis2()
            {
                // DHIS2 (HTTPS://WWW.DHIS2.ORG) COVERS A WIDE RANGE OF HEALTH RELATED DATASET

                const int NumImportAntibioticFields = 54;   // DHIS2 FORMAT FACTORY DEFAULT HAS 54 DRUGS
                // iChange and x together decide how many slots the resize below adds: the new
                // length is the upper bound plus 1 plus 1, which leaves exactly one new slot.
                int iChange, x;

                int iUpper1;
                iChange = 1;
                x = 1;
                // The upper bound is read before the mappings are written; those writes don't
                // change the array size, so the value is still current at the resize.
                iUpper1 = Information.UBound(Globals.BacLinkFields, 1);

                ref Type_StandardFields withBlock = ref Globals.FieldNumber;

                // Headers are written verbatim, including the spaces and the slash in Age / DOB.
                Globals.BacLinkFields[withBlock.Laboratory].ImportField.LocalFieldName = "Organisation unit";
                Globals.BacLinkFields[withBlock.PatientNumber].ImportField.LocalFieldName = "Tracked entity instance";
                Globals.BacLinkFields[withBlock.Location].ImportField.LocalFieldName = "Location";
                Globals.BacLinkFields[withBlock.SpecimenType].ImportField.LocalFieldName = "Sample type";
                Globals.BacLinkFields[withBlock.SpecimenDate].ImportField.LocalFieldName = "Event date";
                Globals.BacLinkFields[withBlock.Sex].ImportField.LocalFieldName = "Gender";
                Globals.BacLinkFields[withBlock.DateOfBirth].ImportField.LocalFieldName = "Age / DOB";
                Globals.BacLinkFields[withBlock.SpecimenNumber].ImportField.LocalFieldName = "AMR Id";
                Globals.BacLinkFields[withBlock.Organism].ImportField.LocalFieldName = "Organism";
                Globals.BacLinkFields[withBlock.Department].ImportField.LocalFieldName = "Hospital department";

                // Fresh empty dictionary descriptors, passed by reference to the single
                // DefineBacLinkField call below.
                DictionaryInfo udtDummyDictionaryInfo = new DictionaryInfo();
                DictionaryInfo udtDummyDictionaryInfo2 = new DictionaryInfo();
                // CREATE A NEW MAIN INDEX INTO BacLinkFields WHICH WILL STORE THIS NEW FIELD
                Array.Resize(ref Globals.BacLinkFields, iUpper1 + iChange + x);
                // With an upper bound of 31, the new length is 31 + 1 + 1 = 33; the only new slot,
                // index 32, is the room the 100-character STATE text field needs.
                modDatabaseRoutines.DefineBacLinkField(PlusPlus(ref iUpper1), ref Globals.BacLinkFields, "State", "State", "STATE", "TEXT", 100, string.Empty, ref udtDummyDictionaryInfo, ref udtDummyDictionaryInfo2, true, true, "", "");
                // The drug table is replaced, not extended, with 55 entries, so indexes 1 to 54
                // hold the drugs and index 0 stays unused; drug slots from an earlier format are
                // discarded.
                Globals.ImportFileDrugs = new Type_ImportAntibioticFields[NumImportAntibioticFields + 1];

                // The DrugResultField line of each pair indexes through PlusPlus(ref k) and the
                // DrugCalnevioCode line reuses k, so both lines describe the same slot and must stay
                // adjacent and in this order. The 54 pairs fill slots 1 to 54, matching
                // NumImportAntibioticFields, and adding a pair requires raising that constant.
                int k = 0;
                // Only the result column and the standard code are set; DrugNameField and
                // DrugTestMethod keep their defaults because the drug is identified by its column,
                // not by a name in the row.
                Globals.ImportFileDrugs[PlusPlus(ref k)].DrugResultField = "Amikacin_Result";
                Globals.ImportFileDrugs[k].DrugCalnevioCode = "AMK";
                Globals.ImportFileDrugs[PlusPlus(ref k)].DrugResultField = "Amoxiclav_Result";
                Globals.ImportFileDrugs[k].DrugCalnevioCode = "AMC";
                Globals.ImportFileDrugs[PlusPlus(ref k)].DrugResultField = "Ampicillin-Sulbactam_Result";
                Globals.ImportFileDrugs[k].DrugCalnevioCode = "SAM";
                Globals.ImportFileDrugs[PlusPlus(ref k)].DrugResultField = "Ampicillin_Result";
                Globals.ImportFileDrugs[k].DrugCalnevioCode = "AMP";
                Globals.ImportFileDrugs[PlusPlus(ref k)].DrugResultField = "Aztreonam_Result";
                Globals.ImportFileDrugs[k].DrugCalnevioCode = "ATM";
                Globals.ImportFileDrugs[PlusPlus(ref k)].DrugResultField = "Cefamandole_Result";
                Globals.ImportFileDrugs[k].DrugCalnevioCode = "MAN";
                Globals.ImportFileDrugs[PlusPlus(ref k)].DrugResultField = "Cefazolin_Result";
                Globals.ImportFileDrugs[k].DrugCalnevioCode = "CZO";
                Globals.ImportFileDrugs[PlusPlus(ref k)].DrugResultField = "Cefdinir_Result";
                Globals.ImportFileDrugs[k].DrugCalnevioCode = "CDR";
                // Combination agents get their own code, distinct from the single agent that
                // follows, e.g. Cefepime-Tazobactam maps to FPT and Cefepime to FEP.
                Globals.ImportFileDrugs[PlusPlus(ref k)].DrugResultField = "Cefepime-Tazobactam_Result";
                Globals.ImportFileDrugs[k].DrugCalnevioCode = "FPT";
                Globals.ImportFileDrugs[PlusPlus(ref k)].DrugResultField = "Cefepime_Result";
                Globals.ImportFileDrugs[k].DrugCalnevioCode = "FEP";
                Globals.ImportFileDrugs[PlusPlus(ref k)].DrugResultField = "Cefixime_Result";
                Globals.ImportFileDrugs[k].DrugCalnevioCode = "CFM";
                Globals.ImportFileDrugs[PlusPlus(ref k)].DrugResultField = "Cefoperazone-Sulbactam_Result";
                Globals.ImportFileDrugs[k].DrugCalnevioCode = "CSL";
                Globals.ImportFileDrugs[PlusPlus(ref k)].DrugResultField = "Cefotaxime_Result";
                Globals.ImportFileDrugs[k].DrugCalnevioCode = "CTX";
                Globals.ImportFileDrugs[PlusPlus(ref k)].DrugResultField = "Cefpodoxime_Result";
                Globals.ImportFileDrugs[k].DrugCalnevioCode = "CPD";
                Globals.ImportFileDrugs[PlusPlus(ref k)].DrugResultField = "Cefprozil_Result";
                Globals.ImportFileDrugs[k].DrugCalnevioCode = "CPR";
                Globals.ImportFileDrugs[PlusPlus(ref k)].DrugResultField = "Ceftazidime-avibactam_Result";
                Globals.ImportFileDrugs[k].DrugCalnevioCode = "CZA";
                Globals.ImportFileDrugs[PlusPlus(ref k)].DrugResultField = "Ceftazidime_Result";
                Globals.ImportFileDrugs[k].DrugCalnevioCode = "CAZ";
                Globals.ImportFileDrugs[PlusPlus(ref k)].DrugResultField = "Ceftolozane-tazobactam_Result";
                Globals.ImportFileDrugs[k].DrugCalnevioCode = "CZT";
                Globals.ImportFileDrugs[PlusPlus(ref k)].DrugResultField = "Ceftriaxone_Result";
                Globals.ImportFileDrugs[k].DrugCalnevioCode = "CRO";
                Globals.ImportFileDrugs[PlusPlus(ref k)].DrugResultField = "Cefuroxime_Result";
                Globals.ImportFileDrugs[k].DrugCalnevioCode = "CXM";
                Globals.ImportFileDrugs[PlusPlus(ref k)].DrugResultField = "Chloramphenicol_Result";
                Globals.ImportFileDrugs[k].DrugCalnevioCode = "CHL";
                Globals.ImportFileDrugs[PlusPlus(ref k)].DrugResultField = "Ciprofloxacin_Result";
                Globals.ImportFileDrugs[k].DrugCalnevioCode = "CIP";
                Globals.ImportFileDrugs[PlusPlus(ref k)].DrugResultField = "Colistin_Result";
                Globals.ImportFileDrugs[k].DrugCalnevioCode = "COL";
                Globals.ImportFileDrugs[PlusPlus(ref k)].DrugResultField = "Doripenem_Result";
                Globals.ImportFileDrugs[k].DrugCalnevioCode = "DOR";
                Globals.ImportFileDrugs[PlusPlus(ref k)].DrugResultField = "Doxycycline_Result";
                Globals.ImportFileDrugs[k].DrugCalnevioCode = "DOX";
                Globals.ImportFileDrugs[PlusPlus(ref k)].DrugResultField = "Ertapenem_Result";
                Globals.ImportFileDrugs[k].DrugCalnevioCode = "ETP";
                Globals.ImportFileDrugs[PlusPlus(ref k)].DrugResultField = "Fosfomycin_Result";
                Globals.ImportFileDrugs[k].DrugCalnevioCode = "FOS";
                Globals.ImportFileDrugs[PlusPlus(ref k)].DrugResultField = "Gatifloxacin_Result";
                Globals.ImportFileDrugs[k].DrugCalnevioCode = "GAT";
                Globals.ImportFileDrugs[PlusPlus(ref k)].DrugResultField = "Gemifloxacin_Result";
                Globals.ImportFileDrugs[k].DrugCalnevioCode = "GEM";
                Globals.ImportFileDrugs[PlusPlus(ref k)].DrugResultField = "Gentamicin_Result";
                Globals.ImportFileDrugs[k].DrugCalnevioCode = "GEN";
                Globals.ImportFileDrugs[PlusPlus(ref k)].DrugResultField = "Imipenem_Result";
                Globals.ImportFileDrugs[k].DrugCalnevioCode = "IPM";
                Globals.ImportFileDrugs[PlusPlus(ref k)].DrugResultField = "Kanamycin_Result";
                Globals.ImportFileDrugs[k].DrugCalnevioCode = "KAN";
                Globals.ImportFileDrugs[PlusPlus(ref k)].DrugResultField = "Levofloxacin_Result";
                Globals.ImportFileDrugs[k].DrugCalnevioCode = "LVX";
                Globals.ImportFileDrugs[PlusPlus(ref k)].DrugResultField = "Lomefloxacin_Result";
                Globals.ImportFileDrugs[k].DrugCalnevioCode = "LOM";
                Globals.ImportFileDrugs[PlusPlus(ref k)].DrugResultField = "Loracarbef_Result";
                Globals.ImportFileDrugs[k].DrugCalnevioCode = "LOR";
                Globals.ImportFileDrugs[PlusPlus(ref k)].DrugResultField = "Mecilinam_Result";
                Globals.ImportFileDrugs[k].DrugCalnevioCode = "MEC";
                Globals.ImportFileDrugs[PlusPlus(ref k)].DrugResultField = "Meropenem-Vaborbactam_Result";
                Globals.ImportFileDrugs[k].DrugCalnevioCode = "MEV";
                Globals.ImportFileDrugs[PlusPlus(ref k)].DrugResultField = "Meropenem_Result";
                Globals.ImportFileDrugs[k].DrugCalnevioCode = "MEM";
                Globals.ImportFileDrugs[PlusPlus(ref k)].DrugResultField = "Minocycline_Result";
                Globals.ImportFileDrugs[k].DrugCalnevioCode = "MNO";
                Globals.ImportFileDrugs[PlusPlus(ref k)].DrugResultField = "Moxalactam_Result";
                Globals.ImportFileDrugs[k].DrugCalnevioCode = "MOX";
                // Header names keep the spaces and hyphens of the drug names, as in Nalidixic
                // acid_Result and Ticarcillin-clavulanic acid_Result.
                Globals.ImportFileDrugs[PlusPlus(ref k)].DrugResultField = "Nalidixic acid_Result";
                Globals.ImportFileDrugs[k].DrugCalnevioCode = "NAL";
                Globals.ImportFileDrugs[PlusPlus(ref k)].DrugResultField = "Netilmicin_Result";
                Globals.ImportFileDrugs[k].DrugCalnevioCode = "NET";
                Globals.ImportFileDrugs[PlusPlus(ref k)].DrugResultField = "Nitrofurantoin_Result";
                Globals.ImportFileDrugs[k].DrugCalnevioCode = "NIT";
                Globals.ImportFileDrugs[PlusPlus(ref k)].DrugResultField = "Norfloxacin_Result";
                Globals.ImportFileDrugs[k].DrugCalnevioCode = "NOR";
                Globals.ImportFileDrugs[PlusPlus(ref k)].DrugResultField = "Ofloxacin_Result";
                Globals.ImportFileDrugs[k].DrugCalnevioCode = "OFX";
                Globals.ImportFileDrugs[PlusPlus(ref k)].DrugResultField = "Piperacillin-tazobactam_Result";
                Globals.ImportFileDrugs[k].DrugCalnevioCode = "TZP";
                Globals.ImportFileDrugs[PlusPlus(ref k)].DrugResultField = "Piperacillin_Result";
                Globals.ImportFileDrugs[k].DrugCalnevioCode = "PIP";
                Globals.ImportFileDrugs[PlusPlus(ref k)].DrugResultField = "Streptomycin_Result";
                Globals.ImportFileDrugs[k].DrugCalnevioCode = "STR";
                Globals.ImportFileDrugs[PlusPlus(ref k)].DrugResultField = "Sulphonamides_Result";
                Globals.ImportFileDrugs[k].DrugCalnevioCode = "SSS";
                Globals.ImportFileDrugs[PlusPlus(ref k)].DrugResultField = "Tetracycline_Result";
                Globals.ImportFileDrugs[k].DrugCalnevioCode = "TCY";
                Globals.ImportFileDrugs[PlusPlus(ref k)].DrugResultField = "Ticarcillin-clavulanic acid_Result";
                Globals.ImportFileDrugs[k].DrugCalnevioCode = "TCC";
                Globals.ImportFileDrugs[PlusPlus(ref k)].DrugResultField = "Tobramycin_Result";
                Globals.ImportFileDrugs[k].DrugCalnevioCode = "TOB";
                Globals.ImportFileDrugs[PlusPlus(ref k)].DrugResultField = "Trimethoprim-sulfamethoxazole_Result";
                Globals.ImportFileDrugs[k].DrugCalnevioCode = "SXT";
                // The last pair lands in slot 54, the upper bound of the array built above.
                Globals.ImportFileDrugs[PlusPlus(ref k)].DrugResultField = "Trimethoprim_Result";
                Globals.ImportFileDrugs[k].DrugCalnevioCode = "TMP";

            }
        }
    }
}
