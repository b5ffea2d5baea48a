/*
 * Fills in default import mappings for several file formats by writing into two shared global
 * arrays: Globals.BacLinkFields, indexed through the positions held in Globals.FieldNumber, and
 * Globals.ImportFileDrugs, whose slots are used from 1 upward. Each method overwrites the local
 * column name of the standard fields it covers, widens some database lengths and shapes the
 * drug-slot array, so whichever method runs last decides the result. CernerMillennium also grows
 * BacLinkFields by six custom columns through DefineBacLinkField. MicroscanKentai, MicroscanMAE
 * and Mic2000 keep existing drug slots, then trim the array to its leading run of coded slots
 * unless told to initialize them all.
 */
using System;
using System.Collections.Concurrent;
using System.Data.SQLite;
using System.Data.SqlClient;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using TorroTec;

namespace BacLink
{
    internal static partial class ImportRoutines
    {
        private partial class FileFormatDefaultConfigurations
        {
            /// <summary>
            /// Maps the standard fields to this format's column headers, describes one drug slot
            /// and appends six extra text columns. It replaces ImportFileDrugs and grows
            /// BacLinkFields on every run, so calling it twice adds twelve columns rather than six.
            /// </summary>
            public static void CernerMillennium()
            {
                //FileFormat: CERNER

                const int NumberOfIsolates = 1;

                // Both start as their type's default value. The same two variables go by reference
                // into all six DefineBacLinkField calls below, so whatever one call leaves in them
                // is what the next call receives.
                DictionaryInfo LocalDictionary = default(DictionaryInfo);
                DictionaryInfo StandardDictionary = default(DictionaryInfo);

                // A fresh array of NumberOfIsolates + 1 = 2 entries replaces any earlier drug
                // mappings entirely. Slot 0 is not used by this code, which works from slot 1.
                Globals.ImportFileDrugs = new Type_ImportAntibioticFields[NumberOfIsolates + 1];
                // sf holds the positions of the standard fields inside BacLinkFields, and every
                // assignment below indexes the global array through it.
                Type_StandardFields sf = Globals.FieldNumber;
                // Names arrive in one combined column, NAME, so the separate last and first name
                // mappings are cleared.
                Globals.BacLinkFields[sf.LastName].ImportField.LocalFieldName = string.Empty;
                Globals.BacLinkFields[sf.FirstName].ImportField.LocalFieldName = string.Empty;
                Globals.BacLinkFields[sf.FullName].ImportField.LocalFieldName = "NAME";
                Globals.BacLinkFields[sf.PatientNumber].ImportField.LocalFieldName = "MRN";
                Globals.BacLinkFields[sf.SpecimenNumber].ImportField.LocalFieldName = "ACCN";
                // Sex and Age reuse shared names from CommonFields.Origin rather than literals.
                Globals.BacLinkFields[sf.Sex].ImportField.LocalFieldName = CommonFields.Origin.Sex;
                Globals.BacLinkFields[sf.DateOfBirth].ImportField.LocalFieldName = "DOB";
                Globals.BacLinkFields[sf.Age].ImportField.LocalFieldName = CommonFields.Origin.Age;
                Globals.BacLinkFields[sf.Location].ImportField.LocalFieldName = "ORD_LOC";
                Globals.BacLinkFields[sf.LocationType].ImportField.LocalFieldName = "PTY";
                Globals.BacLinkFields[sf.Department].ImportField.LocalFieldName = "SRV";
                Globals.BacLinkFields[sf.SpecimenDate].ImportField.LocalFieldName = "DRAWN_DATE";
                Globals.BacLinkFields[sf.SpecimenType].ImportField.LocalFieldName = "CULTURE_MNEMONIC";
                Globals.BacLinkFields[sf.Organism].ImportField.LocalFieldName = "EXTENDED_OBSERVATION";
                Globals.BacLinkFields[sf.Serotype].ImportField.LocalFieldName = string.Empty;
                Globals.BacLinkFields[sf.BetaLactamase].ImportField.LocalFieldName = string.Empty;
                Globals.BacLinkFields[sf.Comment].ImportField.LocalFieldName = string.Empty;
                Globals.BacLinkFields[sf.Origin].ImportField.LocalFieldName = string.Empty;
                // Standard fields this method does not assign, such as Institution or ESBL, keep
                // whatever mapping they already had.
                Globals.BacLinkFields[sf.TestMethod].ImportField.LocalFieldName = "TEST_METHOD";
                //Increase length of fields
                Globals.BacLinkFields[sf.SpecimenNumber].ExportField.dbLength = 15;
                Globals.BacLinkFields[sf.Location].ExportField.dbLength = 10;

                ref Type_ImportAntibioticFields ia = ref Globals.ImportFileDrugs[1];
                ia.DrugNameField = "TEST_NAME";
                ia.DrugResultField = "MEASUREMENT";
                ia.DrugQualResultField = "INTERPRETATION";
                ia.DrugTestMethod = -1;

                //Additional columns
                int index = 6;
                // The array grows by exactly index slots, six, to match the six field blocks that
                // follow, so index must stay equal to the number of blocks. Example: OldUBound 40
                // means 41 entries, and the resize gives 47 entries with new slots 41 to 46.
                int OldUBound = Information.UBound(Globals.BacLinkFields);
                Array.Resize(ref Globals.BacLinkFields, OldUBound + index + 1);

                // PlusPlus takes OldUBound by reference, so each call moves the shared counter on
                // and the six blocks land in successive slots.
                int NewField = PlusPlus(ref OldUBound);
                string LocalField = "INST";
                string FieldName = "INST";
                string StandardizedName = "INST";
                string LocalFieldType = "TEXT";
                int FieldLength = 2;
                bool @IncludeInDisplay = true;
                bool @IncludeInExport = true;
                // EncoderName is set only here and never reassigned, so all six columns are
                // defined with the same empty encoder name.
                string EncoderName = string.Empty;
                // Passes the column's local, display and standardized names with its type, length
                // and flags. The two trailing empty strings are the same in all six calls.
                modDatabaseRoutines.DefineBacLinkField(NewField, ref Globals.BacLinkFields, LocalField, FieldName, StandardizedName, LocalFieldType, FieldLength, EncoderName, ref LocalDictionary, ref StandardDictionary, @IncludeInDisplay, @IncludeInExport, "", "");

                //(FACILITY)
                NewField = PlusPlus(ref OldUBound);
                // Each block resets every per-column variable except EncoderName, so a block can
                // be moved or removed without changing the values another block passes.
                LocalField = "FACILITY";
                FieldName = "FACILITY";
                StandardizedName = "FACILITY";
                LocalFieldType = "TEXT";
                FieldLength = 4;
                @IncludeInDisplay = true;
                @IncludeInExport = true;
                modDatabaseRoutines.DefineBacLinkField(NewField, ref Globals.BacLinkFields, LocalField, FieldName, StandardizedName, LocalFieldType, FieldLength, EncoderName, ref LocalDictionary, ref StandardDictionary, @IncludeInDisplay, @IncludeInExport, "", "");

                NewField = PlusPlus(ref OldUBound);
                LocalField = "CLIENT";
                FieldName = "CLIENT";
                StandardizedName = "CLIENT";
                LocalFieldType = "TEXT";
                FieldLength = 5;
                @IncludeInDisplay = true;
                @IncludeInExport = true;
                modDatabaseRoutines.DefineBacLinkField(NewField, ref Globals.BacLinkFields, LocalField, FieldName, StandardizedName, LocalFieldType, FieldLength, EncoderName, ref LocalDictionary, ref StandardDictionary, @IncludeInDisplay, @IncludeInExport, "", "");

                //LOC
                NewField = PlusPlus(ref OldUBound);
                LocalField = "LOC";
                FieldName = "LOC";
                StandardizedName = "LOC";
                LocalFieldType = "TEXT";
                FieldLength = 10;
                @IncludeInDisplay = true;
                @IncludeInExport = true;
                modDatabaseRoutines.DefineBacLinkField(NewField, ref Globals.BacLinkFields, LocalField, FieldName, StandardizedName, LocalFieldType, FieldLength, EncoderName, ref LocalDictionary, ref StandardDictionary, @IncludeInDisplay, @IncludeInExport, "", "");

                NewField = PlusPlus(ref OldUBound);
                LocalField = "DISPLAY_SOURCE";
                FieldName = "DISPLAY_SOURCE";
                // This is the only column whose standardized name differs from its local name:
                // DISPLAY_SOURCE is stored as DSP_SOURCE.
                StandardizedName = "DSP_SOURCE";
                LocalFieldType = "TEXT";
                FieldLength = 20;
                @IncludeInDisplay = true;
                @IncludeInExport = true;
                modDatabaseRoutines.DefineBacLinkField(NewField, ref Globals.BacLinkFields, LocalField, FieldName, StandardizedName, LocalFieldType, FieldLength, EncoderName, ref LocalDictionary, ref StandardDictionary, @IncludeInDisplay, @IncludeInExport, "", "");

                NewField = PlusPlus(ref OldUBound);
                LocalField = "FT_SOURCE";
                FieldName = "FT_SOURCE";
                StandardizedName = "FT_SOURCE";
                LocalFieldType = "TEXT";
                FieldLength = 20;
                @IncludeInDisplay = true;
                @IncludeInExport = true;
                // This block fills the sixth and last new slot, so a seventh column needs index
                // raised to 7 first.
                modDatabaseRoutines.DefineBacLinkField(NewField, ref Globals.BacLinkFields, LocalField, FieldName, StandardizedName, LocalFieldType, FieldLength, EncoderName, ref LocalDictionary, ref StandardDictionary, @IncludeInDisplay, @IncludeInExport, "", "");

            }

            /// <summary>
            /// Maps the standard fields to this export's named headers. It replaces ImportFileDrugs
            /// with default slots but assigns no drug columns and adds no custom columns.
            /// </summary>
            public static void MicroscanLabproExport()
            {
                //Configure the default column mappings for 
                //FileFormat: MICROSCAN LABPRO

                const int NumberOfIsolates = 90;

                // The array has NumberOfIsolates + 1 = 91 entries. Slot 0 goes unused, slots 1 to
                // 90 start at their default values, and any drug mappings set earlier are dropped.
                Globals.ImportFileDrugs = new Type_ImportAntibioticFields[NumberOfIsolates + 1];
                Type_StandardFields sf = Globals.FieldNumber;
                Globals.BacLinkFields[sf.LastName].ImportField.LocalFieldName = "Last Name";
                Globals.BacLinkFields[sf.FirstName].ImportField.LocalFieldName = "First Name";
                Globals.BacLinkFields[sf.FullName].ImportField.LocalFieldName = string.Empty;
                Globals.BacLinkFields[sf.PatientNumber].ImportField.LocalFieldName = "Patient ID";
                Globals.BacLinkFields[sf.SpecimenNumber].ImportField.LocalFieldName = "Specimen";
                Globals.BacLinkFields[sf.Sex].ImportField.LocalFieldName = "Gender";
                Globals.BacLinkFields[sf.DateOfBirth].ImportField.LocalFieldName = "Date of Birth";
                Globals.BacLinkFields[sf.Age].ImportField.LocalFieldName = string.Empty;
                // Institution, ESBL and inducible clindamycin are assigned only in this method;
                // the other methods here leave them as they were.
                Globals.BacLinkFields[sf.Institution].ImportField.LocalFieldName = "Institution";
                //"Service" is used for the ward
                Globals.BacLinkFields[sf.Location].ImportField.LocalFieldName = "Service";
                Globals.BacLinkFields[sf.LocationType].ImportField.LocalFieldName = string.Empty;
                Globals.BacLinkFields[sf.Department].ImportField.LocalFieldName = string.Empty;
                Globals.BacLinkFields[sf.SpecimenDate].ImportField.LocalFieldName = "Collect Date";
                Globals.BacLinkFields[sf.SpecimenType].ImportField.LocalFieldName = "Source";
                Globals.BacLinkFields[sf.Organism].ImportField.LocalFieldName = "Organism";
                Globals.BacLinkFields[sf.Serotype].ImportField.LocalFieldName = string.Empty;

                Globals.BacLinkFields[sf.BetaLactamase].ImportField.LocalFieldName = "Beta-Lactamase";
                Globals.BacLinkFields[sf.ESBL].ImportField.LocalFieldName = "Extended Spectrum Beta-Lactamase";
                Globals.BacLinkFields[sf.InducibleClindamycin].ImportField.LocalFieldName = "Inducible Clindamycin MIC";

                Globals.BacLinkFields[sf.Comment].ImportField.LocalFieldName = string.Empty;
                Globals.BacLinkFields[sf.Origin].ImportField.LocalFieldName = string.Empty;
                Globals.BacLinkFields[sf.TestMethod].ImportField.LocalFieldName = string.Empty;

                // These are the same widened lengths as in CernerMillennium: 15 for specimen
                // number and 10 for location.
                Globals.BacLinkFields[sf.SpecimenNumber].ExportField.dbLength = 15;
                Globals.BacLinkFields[sf.Location].ExportField.dbLength = 10;
            }

            /// <summary>
            /// Maps the standard fields to positional column names and lays out up to 32 drug
            /// slots, whose result and interpretation columns form two consecutive blocks. When
            /// InitializeAntibiotics is false, only the leading slots that already have a
            /// DrugCalnevioCode are kept.
            /// </summary>
            public static void MicroscanKentai(bool InitializeAntibiotics)
            {
                int col;
                // Counts the leading slots that pass the test below; the count becomes the final
                // upper bound of ImportFileDrugs.
                int ImportFileLocalCodes2 = 0;
                bool Quit = false;

                const int NumberOfIsolates = 32;

                // Resize keeps existing entries up to slot 32, so codes set earlier survive into
                // the test below. Entries past 32 are dropped, and any new slots start at their
                // default.
                Array.Resize(ref Globals.ImportFileDrugs, NumberOfIsolates + 1);

                {
                    Type_StandardFields sf = Globals.FieldNumber;
                    Globals.BacLinkFields[sf.LastName].ImportField.LocalFieldName = string.Empty;
                    Globals.BacLinkFields[sf.FirstName].ImportField.LocalFieldName = string.Empty;
                    Globals.BacLinkFields[sf.FullName].ImportField.LocalFieldName = "FIELD 3";
                    Globals.BacLinkFields[sf.PatientNumber].ImportField.LocalFieldName = "FIELD 2";
                    Globals.BacLinkFields[sf.SpecimenNumber].ImportField.LocalFieldName = "FIELD 1";
                    Globals.BacLinkFields[sf.Sex].ImportField.LocalFieldName = "FIELD 4";
                    Globals.BacLinkFields[sf.DateOfBirth].ImportField.LocalFieldName = "FIELD 5";
                    Globals.BacLinkFields[sf.Age].ImportField.LocalFieldName = "FIELD 6";
                    Globals.BacLinkFields[sf.Location].ImportField.LocalFieldName = "FIELD 7";
                    Globals.BacLinkFields[sf.Department].ImportField.LocalFieldName = "FIELD 8";
                    Globals.BacLinkFields[sf.LocationType].ImportField.LocalFieldName = "FIELD 9";
                    // Specimen date, FIELD 12, comes after specimen type, FIELD 10, and organism
                    // jumps to FIELD 20, so positions 11 and 13 to 19 are not mapped here.
                    Globals.BacLinkFields[sf.SpecimenDate].ImportField.LocalFieldName = "FIELD 12";
                    Globals.BacLinkFields[sf.SpecimenType].ImportField.LocalFieldName = "FIELD 10";
                    Globals.BacLinkFields[sf.Organism].ImportField.LocalFieldName = "FIELD 20";
                    Globals.BacLinkFields[sf.Serotype].ImportField.LocalFieldName = string.Empty;
                    Globals.BacLinkFields[sf.BetaLactamase].ImportField.LocalFieldName = string.Empty;
                    Globals.BacLinkFields[sf.Comment].ImportField.LocalFieldName = string.Empty;
                    Globals.BacLinkFields[sf.Origin].ImportField.LocalFieldName = string.Empty;
                    Globals.BacLinkFields[sf.TestMethod].ImportField.LocalFieldName = string.Empty;
                    // Department and location type widen to 10 and 6, while location keeps its
                    // existing length.
                    Globals.BacLinkFields[sf.Department].ExportField.dbLength = 10;
                    Globals.BacLinkFields[sf.LocationType].ExportField.dbLength = 6;
                }

                {
                    // loopTo is 32 after the resize above.
                    int loopTo = Information.UBound(Globals.ImportFileDrugs);
                    for (col = 1; col <= loopTo; col++)
                    {
                        ref Type_ImportAntibioticFields ia = ref Globals.ImportFileDrugs[col];
                        // The | operator evaluates both sides. A slot is taken if it has a code or
                        // if every slot is to be initialized. With InitializeAntibiotics true, all
                        // 32 pass; otherwise the first slot without a code ends the loop, and
                        // later slots are discarded even if they hold codes.
                        if (!string.IsNullOrEmpty(ia.DrugCalnevioCode) | InitializeAntibiotics)
                        {
                            ia.DrugNameField = string.Empty;
                            // For col 1 to 32, result columns run FIELD 23 to FIELD 54 and
                            // interpretation columns run FIELD 55 to FIELD 86, two adjacent blocks
                            // of 32.
                            ia.DrugResultField = "FIELD " + StringType.FromInteger(22 + col);
                            ia.DrugQualResultField = "FIELD " + StringType.FromInteger(54 + col);
                            ia.DrugTestMethod = 1;
                            ImportFileLocalCodes2 += 1;
                        }
                        else
                        {
                            // Quit is set only here and the loop breaks right after, so this acts
                            // as a plain break on the first uncoded slot.
                            Quit = true;
                        }

                        if (Quit)
                        {
                            break;
                        }
                    }
                }

                // Trims the array to the counted slots plus slot 0. Example: codes in slots 1 to 5
                // and none in slot 6 give a count of 5 and a six-entry array; with
                // InitializeAntibiotics true the array stays at 33.
                Array.Resize(ref Globals.ImportFileDrugs, ImportFileLocalCodes2 + 1);

            }

            /// <summary>
            /// Only turns on display and export for the Animal field; column mappings, lengths and
            /// drug slots are left untouched.
            /// </summary>
            public static void MicroscanInterface()
            {
                Type_StandardFields sf = Globals.FieldNumber;
                Globals.BacLinkFields[sf.Animal].ImportField.IncludeInDisplay = true;
                Globals.BacLinkFields[sf.Animal].ImportField.IncludeInExport = true;
            }

            /// <summary>
            /// Uses the same slot counting and trimming as MicroscanKentai, but assigns no result
            /// columns to the slots. Text headers come from GetJapaneseStringsMAE applied to the
            /// shared CommonFields names.
            /// </summary>
            public static void MicroscanMAE(bool InitializeAntibiotics)
            {
                int col;
                int ImportFileLocalCodes2 = 0;
                bool Quit = false;

                const int NumberOfIsolates = 32;

                Array.Resize(ref Globals.ImportFileDrugs, NumberOfIsolates + 1);
                {
                    Type_StandardFields sf = Globals.FieldNumber;
                    Globals.BacLinkFields[sf.LastName].ImportField.LocalFieldName = string.Empty;
                    Globals.BacLinkFields[sf.FirstName].ImportField.LocalFieldName = string.Empty;
                    Globals.BacLinkFields[sf.FullName].ImportField.LocalFieldName = GetJapaneseStringsMAE(CommonFields.Origin.FullName);
                    // Patient number is the only mapped header here given as a literal, ID, rather
                    // than looked up.
                    Globals.BacLinkFields[sf.PatientNumber].ImportField.LocalFieldName = "ID";
                    Globals.BacLinkFields[sf.SpecimenNumber].ImportField.LocalFieldName = GetJapaneseStringsMAE(CommonFields.Specimen.SpecimenNumber);
                    Globals.BacLinkFields[sf.Sex].ImportField.LocalFieldName = string.Empty;
                    Globals.BacLinkFields[sf.DateOfBirth].ImportField.LocalFieldName = string.Empty;
                    Globals.BacLinkFields[sf.Age].ImportField.LocalFieldName = string.Empty;
                    Globals.BacLinkFields[sf.Location].ImportField.LocalFieldName = GetJapaneseStringsMAE(CommonFields.Location.Ward);
                    Globals.BacLinkFields[sf.Department].ImportField.LocalFieldName = GetJapaneseStringsMAE(CommonFields.Location.Department);
                    Globals.BacLinkFields[sf.LocationType].ImportField.LocalFieldName = string.Empty;
                    Globals.BacLinkFields[sf.SpecimenDate].ImportField.LocalFieldName = GetJapaneseStringsMAE(CommonFields.Specimen.SpecimenDate);
                    Globals.BacLinkFields[sf.SpecimenType].ImportField.LocalFieldName = GetJapaneseStringsMAE(CommonFields.Specimen.SpecimenType);
                    Globals.BacLinkFields[sf.Organism].ImportField.LocalFieldName = GetJapaneseStringsMAE(CommonFields.Microbiology.Organism);
                    Globals.BacLinkFields[sf.Serotype].ImportField.LocalFieldName = string.Empty;
                    Globals.BacLinkFields[sf.BetaLactamase].ImportField.LocalFieldName = string.Empty;
                    Globals.BacLinkFields[sf.Comment].ImportField.LocalFieldName = string.Empty;
                    Globals.BacLinkFields[sf.Origin].ImportField.LocalFieldName = string.Empty;
                    Globals.BacLinkFields[sf.TestMethod].ImportField.LocalFieldName = string.Empty;
                    // Location and department both widen to 16.
                    Globals.BacLinkFields[sf.Location].ExportField.dbLength = 16;
                    Globals.BacLinkFields[sf.Department].ExportField.dbLength = 16;
                }

                {
                    int loopTo = Information.UBound(Globals.ImportFileDrugs);
                    for (col = 1; col <= loopTo; col++)
                    {
                        Type_ImportAntibioticFields ia = Globals.ImportFileDrugs[col];
                        // All 32 slots are kept when InitializeAntibiotics is true; otherwise
                        // counting stops at the first slot whose DrugCalnevioCode is null or empty.
                        if (!string.IsNullOrEmpty(ia.DrugCalnevioCode) | InitializeAntibiotics)
                        {
                            ImportFileLocalCodes2 += 1;
                        }
                        else
                        {
                            Quit = true;
                        }

                        if (Quit)
                        {
                            break;
                        }
                    }
                }
                // Slots past the counted run are discarded along with anything they held.
                Array.Resize(ref Globals.ImportFileDrugs, ImportFileLocalCodes2 + 1);

            }

            /// <summary>
            /// Mirrors MicroscanMAE with headers from GetJapaneseStringsMic2000, except that
            /// department is left unmapped while its length is still set to 16.
            /// </summary>
            public static void Mic2000(bool InitializeAntibiotics)
            {
                int col;
                int ImportFileLocalCodes2 = 0;
                bool Quit = false;

                const int NumberOfIsolates = 32;

                Array.Resize(ref Globals.ImportFileDrugs, NumberOfIsolates + 1);
                {
                    // GetJapaneseStringsMic2000 takes its argument by reference, so each
                    // CommonFields name is first copied into this local and the local is passed.
                    string CommonFieldName;
                    Type_StandardFields sf = Globals.FieldNumber;
                    Globals.BacLinkFields[sf.LastName].ImportField.LocalFieldName = string.Empty;
                    Globals.BacLinkFields[sf.FirstName].ImportField.LocalFieldName = string.Empty;
                    CommonFieldName = CommonFields.Origin.FullName;
                    // Because the call may change CommonFieldName, the local is reloaded from
                    // CommonFields before every later call, so nothing one lookup leaves behind
                    // reaches the next.
                    Globals.BacLinkFields[sf.FullName].ImportField.LocalFieldName = GetJapaneseStringsMic2000(ref CommonFieldName);
                    Globals.BacLinkFields[sf.PatientNumber].ImportField.LocalFieldName = "ID";
                    CommonFieldName = CommonFields.Specimen.SpecimenNumber;
                    Globals.BacLinkFields[sf.SpecimenNumber].ImportField.LocalFieldName = GetJapaneseStringsMic2000(ref CommonFieldName);
                    Globals.BacLinkFields[sf.Sex].ImportField.LocalFieldName = string.Empty;
                    Globals.BacLinkFields[sf.DateOfBirth].ImportField.LocalFieldName = string.Empty;
                    Globals.BacLinkFields[sf.Age].ImportField.LocalFieldName = string.Empty;
                    CommonFieldName = CommonFields.Location.Ward;
                    Globals.BacLinkFields[sf.Location].ImportField.LocalFieldName = GetJapaneseStringsMic2000(ref CommonFieldName);
                    // Department has no column in this format, unlike MicroscanMAE.
                    Globals.BacLinkFields[sf.Department].ImportField.LocalFieldName = string.Empty;
                    Globals.BacLinkFields[sf.LocationType].ImportField.LocalFieldName = string.Empty;
                    CommonFieldName = CommonFields.Specimen.SpecimenDate;
                    Globals.BacLinkFields[sf.SpecimenDate].ImportField.LocalFieldName = GetJapaneseStringsMic2000(ref CommonFieldName);
                    CommonFieldName = CommonFields.Specimen.SpecimenType;
                    Globals.BacLinkFields[sf.SpecimenType].ImportField.LocalFieldName = GetJapaneseStringsMic2000(ref CommonFieldName);
                    CommonFieldName = CommonFields.Microbiology.Organism;
                    Globals.BacLinkFields[sf.Organism].ImportField.LocalFieldName = GetJapaneseStringsMic2000(ref CommonFieldName);
                    Globals.BacLinkFields[sf.Serotype].ImportField.LocalFieldName = string.Empty;
                    Globals.BacLinkFields[sf.BetaLactamase].ImportField.LocalFieldName = string.Empty;
                    Globals.BacLinkFields[sf.Comment].ImportField.LocalFieldName = string.Empty;
                    Globals.BacLinkFields[sf.Origin].ImportField.LocalFieldName = string.Empty;
                    Globals.BacLinkFields[sf.TestMethod].ImportField.LocalFieldName = string.Empty;
                    Globals.BacLinkFields[sf.Location].ExportField.dbLength = 16;
                    Globals.BacLinkFields[sf.Department].ExportField.dbLength = 16;
                }

                {
                    // loopTo is 32 after the resize above.
                    int loopTo = Information.UBound(Globals.ImportFileDrugs);
                    for (col = 1; col <= loopTo; col++)
                    {
                        Type_ImportAntibioticFields ia = Globals.ImportFileDrugs[col];
                        // A slot is counted when it has a non-empty DrugCalnevioCode or when
                        // InitializeAntibiotics is true. Only the count is taken here; no drug
                        // columns are assigned.
                        if (!string.IsNullOrEmpty(ia.DrugCalnevioCode) | InitializeAntibiotics)
                        {
                            ImportFileLocalCodes2 += 1;
                        }
                        else
                        {
                            Quit = true;
                        }

                        if (Quit)
                        {
                            break;
                        }
                    }
                }
                // The final size is count + 1. If slot 1 has no code and InitializeAntibiotics is
                // false, only slot 0 remains.
                Array.Resize(ref Globals.ImportFileDrugs, ImportFileLocalCodes2 + 1);

            }

        }
    }
}
