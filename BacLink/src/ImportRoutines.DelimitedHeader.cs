/*
 * Turns an import file's header row into column names for the standard fields. When the antibiotic
 * dictionary is in use, it also builds the antibiotic entries in Globals.ImportFileDrugs. All
 * arrays are indexed from 1 and slot 0 is left unused. OpenDelimitedHeader either matches
 * configured drug column names (variable sequence) or derives a drug code from each header
 * according to the analyser format, handing each match to AddMatchedDrug. It relies on
 * Globals.BacLinkFields, which DefineStandardImportFields fills. DetermineRecordTestMethod and
 * DetermineRecordTestGuideline take one parsed record and turn a mapped column or a fixed value
 * into a code through DictionaryCodeLookup.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using ExcelDataReader;
using Microsoft.VisualBasic;
using TorroTec;
using static Microsoft.VisualBasic.Conversion;
using static Microsoft.VisualBasic.FileSystem;
using static Microsoft.VisualBasic.Information;
using static Microsoft.VisualBasic.Interaction;
using static Microsoft.VisualBasic.Strings;

namespace BacLink
{
    static partial class ImportRoutines
    {
        /// <summary>
        /// Fills sampleFileFields with one entry per header column, so a column's position equals
        /// its array index. When the antibiotic dictionary is enabled it also rebuilds
        /// Globals.ImportFileDrugs from the antibiotic columns in this header. If
        /// predeterminedHeaderNames is given it replaces parsing of headerLine and is used as it
        /// is: it is not upper-cased, and its empty names are overwritten in the caller's own
        /// array.
        /// </summary>
        private static void OpenDelimitedHeader(string headerLine, ref Type_ImportNormalFields[] sampleFileFields, string[] predeterminedHeaderNames = null)
        {
            int locI;
            int locCount;
            string[] headerValue = Array.Empty<string>();
            // Scratch list used only in the variable-sequence branch; its entries are copied back
            // into Globals.ImportFileDrugs at the end of that branch.
            Type_ImportAntibioticFields[] sampleFileAntibioticFields = Array.Empty<Type_ImportAntibioticFields>();
            string possibleAntibioticName = string.Empty;
            int locLocalDrugCount;
            int locLocalDrugResultCount;
            string[] localantibiotictestparts = Array.Empty<string>();

            if ( predeterminedHeaderNames == null )
            {
                headerValue = new string[ 1 ];
                int locPosition = 0;
                // The header is upper-cased before splitting, so every later comparison against
                // headerValue sees upper-case names, including the case-sensitive IndexOf for
                // InFARM interpretation columns. The loops below read headerValue from index 1.
                Misc.ParseDelimitedLine( UCase( headerLine ), Globals.BaclinkConfig.ImportFile.FieldDelimiter, true, ref locPosition, ref headerValue, 0, true );
            }
            else
            {
                headerValue = predeterminedHeaderNames;
            }
            // Sized one larger than the highest column index so entries 1..UBound line up with
            // column numbers. A header whose last index is 3 gives a four-element array with entry
            // 0 never filled here.
            sampleFileFields = new Type_ImportNormalFields[ UBound( headerValue, 1 ) + 1 ];

            for ( locI = 1; locI <= UBound( headerValue, 1 ); locI++ )
            {
                // With a blank third header, the column becomes "FIELD 3", so every column can
                // still be addressed by name.
                if ( string.IsNullOrEmpty( headerValue[ locI ] ) )
                {
                    //Columns with empty headers => Assign default names instead
                    headerValue[ locI ] = @"FIELD " + locI.ToString();
                }

                sampleFileFields[ locI ].LocalFieldName = headerValue[ locI ];
            }

            // Without the dictionary, only column names are set and Globals.ImportFileDrugs keeps
            // its contents and size.
            if ( !Globals.BaclinkConfig.UseAntibioticDictionary ) { return; }

            // locLocalDrugCount counts matched drug name columns and locLocalDrugResultCount
            // counts matched result columns. Only the result count decides how many entries
            // survive the final resize.
            locLocalDrugCount = 0;
            locLocalDrugResultCount = 0;
            var locDrugCode = string.Empty;
            var locPotency = string.Empty;
            string locDrugMIC = string.Empty;

            //Attempt to identify program ID drug code/name columns   
            if ( Globals.BaclinkConfig.ImportFile.VariableSequence )
            {
                // the order of drugs is not necessarily consistent between the file being redimensioned and the import
                sampleFileAntibioticFields = new Type_ImportAntibioticFields[ UBound( Globals.ImportFileDrugs, 1 ) + 1 ];

                // The outer loop walks the configured drugs and the inner loop walks the header
                // columns, so the work is drugs times columns. Each drug is matched by exact,
                // case-insensitive column names taken from its configuration.
                for ( locCount = 1; locCount <= UBound( Globals.ImportFileDrugs, 1 ); locCount++ )
                {
                    bool locDrugNameFieldFound = false;
                    bool locDrugResultFieldFound = false;
                    // A MIC modifier or qualitative column that is not configured counts as
                    // already found. That way the early break below waits only for the columns
                    // this drug actually defines.
                    bool locDrugMicModifierFieldFound = string.IsNullOrEmpty( Globals.ImportFileDrugs[ locCount ].DrugMicModifierFieldName );
                    bool locDrugQualResultFound = string.IsNullOrEmpty( Globals.ImportFileDrugs[ locCount ].DrugQualResultField );
                    int locDrugSlot = locLocalDrugResultCount + 1;
                    for ( locI = 1; locI <= UBound( headerValue, 1 ); locI++ )
                    {
                        // The branches form an else-if chain, so for one drug a header column
                        // fills at most one role, and a match on the drug name takes precedence.
                        if ( string.Equals( headerValue[ locI ], Globals.ImportFileDrugs[ locCount ].DrugNameField, StringComparison.InvariantCultureIgnoreCase ) )
                        {
                            locDrugNameFieldFound = true;
                            // The name gets its own counter, while result, qualitative and
                            // modifier columns share locLocalDrugResultCount. The two counters
                            // stay in step only when each drug contributes one name column and one
                            // result column.
                            locLocalDrugCount++;
                            sampleFileAntibioticFields[ locLocalDrugCount ].DrugNameField = headerValue[ locI ]; 
                            sampleFileAntibioticFields[ locLocalDrugCount ].DrugTestMethod = Globals.ImportFileDrugs[ locCount ].DrugTestMethod;

                            // Some import files may use additional fields that (for reporting purposes)
                            // aren't to be treated as alternative/alias names for the tested antibiotic
                            for ( int subLocCount = 1; subLocCount <= UBound( headerValue, 1 ); subLocCount++ )
                            {
                                // A second full pass over the header looks for the drug's second
                                // and third name columns. If several columns match, the last one
                                // wins.
                                if ( string.Equals( headerValue[ subLocCount ], Globals.ImportFileDrugs[ locCount ].DrugNameTwoField, StringComparison.InvariantCultureIgnoreCase ) )
                                {
                                    sampleFileAntibioticFields[ locLocalDrugCount ].DrugNameTwoField = headerValue[ subLocCount ];
                                }
                                else if ( string.Equals( headerValue[ subLocCount ], Globals.ImportFileDrugs[ locCount ].DrugNameThreeField, StringComparison.InvariantCultureIgnoreCase ) )
                                {
                                    sampleFileAntibioticFields[ locLocalDrugCount ].DrugNameThreeField = headerValue[ subLocCount ];
                                }
                            }
                        }
                        else if ( string.Equals( headerValue[ locI ], Globals.ImportFileDrugs[ locCount ].DrugResultField, StringComparison.InvariantCultureIgnoreCase ) )
                        {
                            locDrugResultFieldFound = true;
                            locLocalDrugResultCount++;
                            sampleFileAntibioticFields[ locLocalDrugResultCount ].DrugResultField = headerValue[ locI ];
                        }
                        else if ( string.Equals( headerValue[ locI ], Globals.ImportFileDrugs[ locCount ].DrugQualResultField, StringComparison.InvariantCultureIgnoreCase ) )
                        {
                            locDrugQualResultFound = true;
                            // Qualitative and MIC modifier columns are written to the slot this
                            // drug's result column takes, wherever it comes in the header.
                            sampleFileAntibioticFields[ locDrugSlot ].DrugQualResultField = headerValue[ locI ];
                        }
                        else if ( string.Equals( headerValue[ locI ], Globals.ImportFileDrugs[ locCount ].DrugMicModifierFieldName, StringComparison.InvariantCultureIgnoreCase ))
                        {
                            locDrugMicModifierFieldFound = true;
                            sampleFileAntibioticFields[ locDrugSlot ].DrugMicModifierFieldName = headerValue[ locI ];
                        }

                        // Stops scanning the header once all of this drug's configured columns are
                        // seen; otherwise the scan runs to the last column.
                        if (locDrugNameFieldFound && locDrugResultFieldFound && locDrugMicModifierFieldFound && locDrugQualResultFound)
                        {
                            // All searched-for fields found for this Globals.ImportFileDrugs[ locCount ]
                            break;
                        }
                    }
                    // A drug whose result column is not in the header takes no slot, so the
                    // columns written to the slot it would have taken are cleared for the next drug.
                    if ( !locDrugResultFieldFound )
                    {
                        sampleFileAntibioticFields[ locDrugSlot ].DrugQualResultField = null;
                        sampleFileAntibioticFields[ locDrugSlot ].DrugMicModifierFieldName = null;
                    }
                }

                // Finally copy the antibiotic field information successfully identified for populating the internal dictionary
                for ( locCount = 1; locCount <= locLocalDrugResultCount; locCount++ )
                {
                    // Overwrites the configured entries from slot 1 upwards with the matched ones,
                    // in match order. Configured entries beyond the result count are then dropped
                    // by the final resize.
                    Globals.ImportFileDrugs[ locCount ] = sampleFileAntibioticFields[ locCount ];
                }
            }
            else
            {
                // Always expand field list to include AST columns (for import files in fixed sequence)
                Array.Resize( ref Globals.ImportFileDrugs, 106 );

                // The resize above keeps existing entries and gives slots up to 105, so at most
                // 105 matched antibiotic columns fit from slot 1. Each header column gets a
                // candidate name according to the analyser format. Columns belonging to standard
                // fields and InFARM interpretation columns are excluded, and the rest are looked
                // up in the antibiotic dictionary.
                for ( locI = 1; locI <= UBound( headerValue, 1 ); locI++ )
                {
                    // Passed as the last argument of DictionaryCodeLookup. It is true for Vitek
                    // and for the default formats and false for MicroScan.
                    bool isInterpretationOfSingleAntibioticInColumnsInInFARMExportFile = false;
                    possibleAntibioticName = string.Empty;
                    if ( Globals.BaclinkConfig.ImportFile.FileFormat == BacLinkInputFileFormats.MicroscanLabPro )
                    {
                        //Microscan program ID's have an CALNEVIO code ID stored with a space then the antibiotic result type.
                        int currentPosition = 0;
                        // Splits the header on spaces so the last part can be checked for the
                        // result type.
                        Misc.ParseDelimitedLine( headerValue[ locI ], " ", false, ref currentPosition, ref localantibiotictestparts, 0, true );

                        var locLastField = localantibiotictestparts[ UBound( localantibiotictestparts, 1 ) ];
                        // Left drops the last part and its separating space: for "AMP MIC", 7
                        // minus 3 minus 1 leaves "AMP". Columns whose last part is anything else
                        // give an empty name and are skipped.
                        if ( locLastField == "MIC" || locLastField == "CIM" )
                        {
                            // (CIM is French for MIC)
                            possibleAntibioticName = Left( headerValue[ locI ], Len( headerValue[ locI ] ) - Len( localantibiotictestparts[ UBound( localantibiotictestparts, 1 ) ] ) - 1 );
                        }
                        else
                        {
                            possibleAntibioticName = string.Empty;
                        }
                    }
                    else if ( Globals.BaclinkConfig.ImportFile.FileFormat == BacLinkInputFileFormats.Vitek_Compact_Vitek2 )
                    {
                        //Vitek program ID's may have an CALNEVIO antibiotic code ID.
                        int currentPosition = 0;
                        Misc.ParseDelimitedLine( headerValue[ locI ], "-", false, ref currentPosition, ref localantibiotictestparts, 0, true );
                        // Only when the dash split leaves index 2 as its last element is that
                        // element taken as the candidate, so "ABC-AMP" gives "AMP". Any other
                        // shape leaves the name empty.
                        if ( UBound( localantibiotictestparts, 1 ) == 2 )
                        {
                            possibleAntibioticName = localantibiotictestparts[ 2 ];
                        }
                        isInterpretationOfSingleAntibioticInColumnsInInFARMExportFile = true;
                    }
                    else
                    {
                        //Program IDs may have an CALNEVIO antibiotic code ID (based on fixed length antibiotic code fields)
                        possibleAntibioticName = headerValue[ locI ];
                        isInterpretationOfSingleAntibioticInColumnsInInFARMExportFile = true;
                    }

                    // A column whose name equals a standard field's local name, ignoring case, is
                    // never treated as an antibiotic. Entry 0 of Globals.BacLinkFields is skipped
                    // because it is unused.
                    if ( !Globals.BacLinkFields.Skip( 1 ).Any( f => StringComparer.InvariantCultureIgnoreCase.Equals( f.ImportField.LocalFieldName, possibleAntibioticName ) ) )
                    {
                        if ( BacLinkInputFileFormats.InFARM_Exports.Contains( Globals.BaclinkConfig.ImportFile.FileFormat ) )
                        {
                            // Reject various additional InFARM columns containing interpretation results (often repeated for each antibiotic)
                            if ( s_inFARMInterpretationColumnRegex.IsMatch( possibleAntibioticName ) )
                            {
                                // Interpretation columns are rejected by name pattern before
                                // lookup. The INT_ column of a drug that does match is linked
                                // further down by exact name instead.
                                continue;
                            }
                        }

                        if ( !string.IsNullOrEmpty( possibleAntibioticName ) )
                        {
                            int locFieldNumber = 0;
                            bool locMIC = false;
                            string locText1 = string.Empty;
                            string locText2 = string.Empty;
                            string locText3 = string.Empty;
                            string locText4 = string.Empty;
                            // Only a non-empty code counts as a match. The potency filled in
                            // through the ref argument is copied by AddMatchedDrug for every
                            // format except MicroScan and Vitek.
                            locDrugCode = DictionaryCodeLookup( possibleAntibioticName, ref s_antibioticDictionaryEntries, ref s_masterAntibioticDictionaryEntries, ref locPotency, ref locFieldNumber, "ANTIBIOTIC", ref locText1, ref locText2, ref locText3, ref locMIC, ref locText4, ref locDrugMIC, isInterpretationOfSingleAntibioticInColumnsInInFARMExportFile );
                            if ( !string.IsNullOrEmpty( locDrugCode ) )
                            {
                                // Slot numbers follow match order, not column order, so columns
                                // that don't match leave no gaps in Globals.ImportFileDrugs.
                                locLocalDrugResultCount++;
                                AddMatchedDrug( locLocalDrugResultCount, locDrugCode, locPotency, headerValue[ locI ] );

                                if ( BacLinkInputFileFormats.InFARM_Exports.Contains( Globals.BaclinkConfig.ImportFile.FileFormat ) )
                                {
                                    // This is the interpretation column to be linked with this single antibiotic in this column
                                    var locInterpretationHeaderName = string.Format( "INT_{0}", locDrugCode );

                                    // Skip(1) drops slot 0, so IndexOf's zero-based result plus
                                    // one is the 1-based column number. A missing column gives -1
                                    // + 1 = 0, which the check below rejects. If INT_AMP is the
                                    // ninth column, the result is 9. The comparison is exact and
                                    // case-sensitive.
                                    var locInterpretationOfAntibioticFieldNumber = headerValue.Skip( 1 ).ToList().IndexOf( locInterpretationHeaderName ) + 1;
                                    if ( locInterpretationOfAntibioticFieldNumber > 0 )
                                    {
                                        ref var sampleFileAntibioticField = ref Globals.ImportFileDrugs[ locLocalDrugResultCount ];
                                        // Replaces the qualitative column name AddMatchedDrug set
                                        // and also stores its column number, which AddMatchedDrug
                                        // leaves alone.
                                        sampleFileAntibioticField.DrugQualResultField = locInterpretationHeaderName;
                                        sampleFileAntibioticField.DrugQualResultFieldNumber = locInterpretationOfAntibioticFieldNumber;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // free-up memory for the fields no longer required
            Array.Resize( ref Globals.ImportFileDrugs, locLocalDrugResultCount + 1 );
        }

        /// <summary>
        /// Writes a matched antibiotic column into slot locLocalDrugResultCount through a ref, so
        /// the array element itself is edited and any field not set here keeps what the slot
        /// already held. The code and result column are always set; test method, qualitative column
        /// and potency depend on the file format.
        /// </summary>
        private static void AddMatchedDrug(int locLocalDrugResultCount, string drugCode, string potency, string drugHeaderName)
        {
            ref Type_ImportAntibioticFields sampleFileAntibioticField = ref Globals.ImportFileDrugs[ locLocalDrugResultCount ];
            sampleFileAntibioticField.DrugCalnevioCode = drugCode;
            sampleFileAntibioticField.DrugResultField = drugHeaderName;

            if ( Globals.BaclinkConfig.ImportFile.FileFormat == BacLinkInputFileFormats.MicroscanLabPro )
            {
                // MicroScan and Vitek both fix the test method to 1 and copy no potency.
                sampleFileAntibioticField.DrugTestMethod = 1;
                // "AMP MIC" becomes "AMP Interpretation". A header ending in CIM has no " MIC" to
                // replace, so its qualitative column name stays equal to the result column name.
                sampleFileAntibioticField.DrugQualResultField = drugHeaderName.Replace( " MIC", " Interpretation" );
            }
            else if ( Globals.BaclinkConfig.ImportFile.FileFormat == BacLinkInputFileFormats.Vitek_Compact_Vitek2 )
            {
                sampleFileAntibioticField.DrugTestMethod = 1;
                sampleFileAntibioticField.DrugQualResultField = string.Empty;
            }
            else if ( Globals.BaclinkConfig.ImportFile.FileFormat == BacLinkInputFileFormats.SENAITE )
            {
                // SENAITE fixes the test method to 0, takes the potency, and has no separate
                // qualitative column.
                sampleFileAntibioticField.DrugTestMethod = 0;
                sampleFileAntibioticField.DrugCalnevioPotency = potency;
                sampleFileAntibioticField.DrugQualResultField = string.Empty;
            }
            else if ( Globals.BaclinkConfig.ImportFile.FileFormat == BacLinkInputFileFormats.InFARM_Text
                   || Globals.BaclinkConfig.ImportFile.FileFormat == BacLinkInputFileFormats.InFARM_Excel )
            {
                // An InFARM value column is paired with the column whose name swaps VALUE_ for
                // INT_, so VALUE_AMP pairs with INT_AMP. OpenDelimitedHeader may later replace
                // this with the INT_ column named after the drug code.
                sampleFileAntibioticField.DrugQualResultField = drugHeaderName.Replace( "VALUE_", "INT_" );
                sampleFileAntibioticField.DrugCalnevioPotency = potency;
            }
            else
            {
                // Other formats keep the slot's existing test method and qualitative column and
                // only take the potency.
                sampleFileAntibioticField.DrugCalnevioPotency = potency;
            }
        }

        /// <summary>
        /// Rebuilds the standard field table with 38 fields at indices 1..38, leaving slot 0
        /// unused, which is why OpenDelimitedHeader skips it. It resets Globals.ImportFileDrugs to
        /// a single unused slot, dropping any previously matched antibiotics. The same locAccepted
        /// and locRejected variables go by ref to every DefineBacLinkField call, so whatever one
        /// call leaves in them is passed to the next.
        /// </summary>
        public static void DefineStandardImportFields()
        {
            DictionaryInfo locAccepted;
            locAccepted = default( DictionaryInfo );
            DictionaryInfo locRejected;
            locRejected = default( DictionaryInfo );

            // 39 elements hold the 38 numbered definitions below; adding a field means raising
            // this size too.
            Globals.BacLinkFields = new Type_ImportExportFields[ 39 ];
            Globals.ImportFileDrugs = new Type_ImportAntibioticFields[ 0 + 1 ];
            // After the display name come the common field identifier, data type, length and
            // format. Date fields below use "D/M/Y" with length 8.
            modDatabaseRoutines.DefineBacLinkField( 1, ref Globals.BacLinkFields, "", "Country", CommonFields.Hidden.Country_A, "TEXT", 3, "", ref locAccepted, ref locRejected, false, true, "", "" );
            modDatabaseRoutines.DefineBacLinkField( 2, ref Globals.BacLinkFields, "", "Laboratory", CommonFields.Hidden.Laboratory, "TEXT", 10, "", ref locAccepted, ref locRejected, false, true, "", "" );
            modDatabaseRoutines.DefineBacLinkField( 3, ref Globals.BacLinkFields, "", "Origin", CommonFields.Hidden.Origin, "TEXT", 1, "", ref locAccepted, ref locRejected, false, true, "", "" );
            modDatabaseRoutines.DefineBacLinkField( 4, ref Globals.BacLinkFields, "", "Identification number", CommonFields.Origin.PatientID, "TEXT", 12, "", ref locAccepted, ref locRejected, true, true, "", "" );
            modDatabaseRoutines.DefineBacLinkField( 5, ref Globals.BacLinkFields, "", "Last name", CommonFields.Origin.LastName, "TEXT", 30, "", ref locAccepted, ref locRejected, true, true, "", "" );
            modDatabaseRoutines.DefineBacLinkField( 6, ref Globals.BacLinkFields, "", "First name", CommonFields.Origin.FirstName, "TEXT", 20, "", ref locAccepted, ref locRejected, true, true, "", "" );
            modDatabaseRoutines.DefineBacLinkField( 7, ref Globals.BacLinkFields, "", "Full name", CommonFields.Origin.FullName, "TEXT", 30, "", ref locAccepted, ref locRejected, true, false, "", "" );
            modDatabaseRoutines.DefineBacLinkField( 8, ref Globals.BacLinkFields, "", "Sex", CommonFields.Origin.Sex, "TEXT", 1, "", ref locAccepted, ref locRejected, true, true, "", "" );
            modDatabaseRoutines.DefineBacLinkField( 9, ref Globals.BacLinkFields, "", "Date of birth", CommonFields.Origin.DateOfBirth, "DATE", 8, "D/M/Y", ref locAccepted, ref locRejected, true, true, "", "" );
            modDatabaseRoutines.DefineBacLinkField( 10, ref Globals.BacLinkFields, "", "Age", CommonFields.Origin.Age, "TEXT", 3, "", ref locAccepted, ref locRejected, true, true, "", "" );
            modDatabaseRoutines.DefineBacLinkField( 11, ref Globals.BacLinkFields, "", "Age category", CommonFields.Origin.PatientType, "TEXT", 3, "", ref locAccepted, ref locRejected, true, true, "", "" );
            modDatabaseRoutines.DefineBacLinkField( 12, ref Globals.BacLinkFields, "", "Location", CommonFields.Location.Ward, "TEXT", 20, "", ref locAccepted, ref locRejected, true, true, "", "" );
            modDatabaseRoutines.DefineBacLinkField( 13, ref Globals.BacLinkFields, "", "Institution", CommonFields.Location.Institution, "TEXT", 10, "", ref locAccepted, ref locRejected, false, true, "", "" );
            modDatabaseRoutines.DefineBacLinkField( 14, ref Globals.BacLinkFields, "", "Department", CommonFields.Location.Department, "TEXT", 15, "", ref locAccepted, ref locRejected, true, true, "", "" );
            modDatabaseRoutines.DefineBacLinkField( 15, ref Globals.BacLinkFields, "", "Location type", CommonFields.Location.WardType, "TEXT", 3, "", ref locAccepted, ref locRejected, true, true, "", "" );
            modDatabaseRoutines.DefineBacLinkField( 16, ref Globals.BacLinkFields, "", "Admission date", CommonFields.Location.DateOfAdmission, "DATE", 8, "D/M/Y", ref locAccepted, ref locRejected, true, true, "", "" );
            modDatabaseRoutines.DefineBacLinkField( 17, ref Globals.BacLinkFields, "", "Specimen number", CommonFields.Specimen.SpecimenNumber, "TEXT", 12, "", ref locAccepted, ref locRejected, true, true, "", "" );
            modDatabaseRoutines.DefineBacLinkField( 18, ref Globals.BacLinkFields, "", "Specimen date", CommonFields.Specimen.SpecimenDate, "DATE", 8, "D/M/Y", ref locAccepted, ref locRejected, true, true, "", "" );
            modDatabaseRoutines.DefineBacLinkField( 19, ref Globals.BacLinkFields, "", "Specimen type", CommonFields.Specimen.SpecimenType, "TEXT", 15, "", ref locAccepted, ref locRejected, true, true, "", "" );
            modDatabaseRoutines.DefineBacLinkField( 20, ref Globals.BacLinkFields, "", "Local specimen code", CommonFields.Specimen.LocalSpecimenCode, "TEXT", 30, "", ref locAccepted, ref locRejected, false, true, "", "" );
            modDatabaseRoutines.DefineBacLinkField( 21, ref Globals.BacLinkFields, "", "Specimen type (Numeric)", CommonFields.Hidden.SpecimenTypeNumeric, "TEXT", 3, "", ref locAccepted, ref locRejected, false, true, "", "" );
            modDatabaseRoutines.DefineBacLinkField( 22, ref Globals.BacLinkFields, "", "Reason", CommonFields.Specimen.Reason, "TEXT", 3, "", ref locAccepted, ref locRejected, false, true, "", "" );
            modDatabaseRoutines.DefineBacLinkField( 23, ref Globals.BacLinkFields, "", "Isolate number", CommonFields.Hidden.IsolateNumber, "TEXT", 20, "", ref locAccepted, ref locRejected, true, true, "", "" );
            modDatabaseRoutines.DefineBacLinkField( 24, ref Globals.BacLinkFields, "", "Organism", CommonFields.Microbiology.Organism, "TEXT", 3, "", ref locAccepted, ref locRejected, true, true, "", "" );
            modDatabaseRoutines.DefineBacLinkField( 25, ref Globals.BacLinkFields, "", "Local organism code", CommonFields.Microbiology.LocalOrganismCode, "TEXT", 40, "", ref locAccepted, ref locRejected, false, true, "", "" );
            modDatabaseRoutines.DefineBacLinkField( 26, ref Globals.BacLinkFields, "", "Organism type", CommonFields.Hidden.OrganismType, "TEXT", 1, "", ref locAccepted, ref locRejected, false, true, "", "" );
            modDatabaseRoutines.DefineBacLinkField( 27, ref Globals.BacLinkFields, "", "Serotype", CommonFields.Microbiology.Serotype, "TEXT", 40, "", ref locAccepted, ref locRejected, false, true, "", "" );
            modDatabaseRoutines.DefineBacLinkField( 28, ref Globals.BacLinkFields, "", "MRSA", CommonFields.Microbiology.MRSA, "TEXT", 1, "", ref locAccepted, ref locRejected, true, true, "", "" );
            modDatabaseRoutines.DefineBacLinkField( 29, ref Globals.BacLinkFields, "", "VRE", CommonFields.Microbiology.VRE, "TEXT", 1, "", ref locAccepted, ref locRejected, true, true, "", "" );
            modDatabaseRoutines.DefineBacLinkField( 30, ref Globals.BacLinkFields, "", "Beta-lactamase", CommonFields.Microbiology.BetaLactamase, "TEXT", 1, "", ref locAccepted, ref locRejected, true, true, "", "" );
            modDatabaseRoutines.DefineBacLinkField( 31, ref Globals.BacLinkFields, "", "ESBL", CommonFields.Microbiology.ESBL, "TEXT", 1, "", ref locAccepted, ref locRejected, true, true, "", "" );
            modDatabaseRoutines.DefineBacLinkField( 32, ref Globals.BacLinkFields, "", "Carbapenem resistance", CommonFields.Microbiology.CarbapenemResistance, "TEXT", 1, "", ref locAccepted, ref locRejected, true, true, "", "" );
            modDatabaseRoutines.DefineBacLinkField( 33, ref Globals.BacLinkFields, "", "MRSA screening test", CommonFields.Microbiology.MrsaScreeningTest, "TEXT", 1, "", ref locAccepted, ref locRejected, true, true, "", "" );
            modDatabaseRoutines.DefineBacLinkField( 34, ref Globals.BacLinkFields, "", "Inducible clindamycin resistance", CommonFields.Microbiology.InducibleClindamycinResistance, "TEXT", 1, "", ref locAccepted, ref locRejected, true, true, "", "" );
            modDatabaseRoutines.DefineBacLinkField( 35, ref Globals.BacLinkFields, "", "Comment", CommonFields.Other.Comment, "TEXT", 30, "", ref locAccepted, ref locRejected, true, true, "", "" );
            // Date of data entry puts "TODAY" in the format position instead of a D/M/Y pattern.
            modDatabaseRoutines.DefineBacLinkField( 36, ref Globals.BacLinkFields, "", "Date of data entry", CommonFields.Hidden.DateOfDataEntry, "DATE", 8, "TODAY", ref locAccepted, ref locRejected, false, true, "", "" );
            // Test method and guideline carry true then false in the two booleans, a pairing
            // shared only with Full name; most fields have true or false then true.
            modDatabaseRoutines.DefineBacLinkField( 37, ref Globals.BacLinkFields, "", "Antibiotic test method", CommonFields.Microbiology.TestMethod, "TEXT", 1, "", ref locAccepted, ref locRejected, true, false, "", "" );
            modDatabaseRoutines.DefineBacLinkField( 38, ref Globals.BacLinkFields, "", "Antibiotic test guideline", CommonFields.Microbiology.TestGuideline, "TEXT", 10, "", ref locAccepted, ref locRejected, true, false, "", "" );
        }

        /// <summary>
        /// Sets locRecordTestMethod for one parsed record, using the mapped test method column or
        /// else the configured fixed value, turned into a number through the dictionary. When no
        /// value is found, the ref argument is left as the caller set it.
        /// </summary>
        private static void DetermineRecordTestMethod(ref int locRecordTestMethod, string[] localvalue)
        {
            string localrecordtesttype;
            // The column is used only when it is mapped (number above 0) and the record is long
            // enough; a short row falls back to the fixed value. With LocalFieldNumber 5, a record
            // of length 5 (indices 0..4) is too short and length 6 is enough.
            if ( Globals.BacLinkFields[ Globals.FieldNumber.TestMethod ].ImportField.LocalFieldNumber > 0 && localvalue.Length > Globals.BacLinkFields[ Globals.FieldNumber.TestMethod ].ImportField.LocalFieldNumber )
            {
                localrecordtesttype = localvalue[ Globals.BacLinkFields[ Globals.FieldNumber.TestMethod ].ImportField.LocalFieldNumber ];
            }
            else if ( !string.IsNullOrEmpty( Globals.BacLinkFields[ Globals.FieldNumber.TestMethod ].ImportField.LocalFixedValue ) )
            {
                localrecordtesttype = Globals.BacLinkFields[ Globals.FieldNumber.TestMethod ].ImportField.LocalFixedValue;
            }
            else
            {
                localrecordtesttype = string.Empty;
            }

            // For these two formats the value only matters for being present: any value means MIC
            // and an empty one means DISK, so a lookup always follows.
            if ( Globals.BaclinkConfig.ImportFile.FileFormat == BacLinkInputFileFormats.Vitek_Observa
              || Globals.BaclinkConfig.ImportFile.FileFormat == BacLinkInputFileFormats.Copernico )
            {
                if ( !string.IsNullOrEmpty( localrecordtesttype ) )
                {
                    localrecordtesttype = "MIC";
                }
                else
                {
                    localrecordtesttype = "DISK";
                }
            }

            // Reads localrecordtesttype as it stands when called. The empty accepted and rejected
            // arrays and the text outputs are never read afterwards.
            // Globals.FieldNumber.TestMethod goes by ref, so the lookup can change it.
            string localDictionaryCodeLookup()
            {
                var locAccepted = Array.Empty<DictionaryInfoEntry>();
                var locRejected = Array.Empty<DictionaryInfoEntry>();
                var locMIC = false;
                bool localflagfoundfieldName = true;
                var locPotency = string.Empty;
                var locText1 = string.Empty;
                var locText2 = string.Empty;
                var locText3 = string.Empty;
                var locText4 = string.Empty;
                var locText5 = string.Empty;
                var returnfieldvalue = DictionaryCodeLookup( localrecordtesttype, ref locAccepted, ref locRejected, ref locPotency, ref Globals.FieldNumber.TestMethod, string.Empty, ref locText1, ref locText2, ref locText3, ref locMIC, ref locText4, ref locText5, localflagfoundfieldName );
                return returnfieldvalue;
            };

            if ( !string.IsNullOrEmpty( localrecordtesttype ) )
            {
                // Val reads the leading number of the returned code and Convert.ToInt32 rounds it.
                // A code "1" gives 1, and an empty or non-numeric code gives 0.
                locRecordTestMethod = Convert.ToInt32( Val( localDictionaryCodeLookup() ) );
            }
        }

        /// <summary>
        /// Uses the same source order as the test method, mapped column first and then fixed value,
        /// but stores the dictionary result as text. The ref argument changes only for a non-blank
        /// value.
        /// </summary>
        private static void DetermineRecordTestGuideline( ref string locRecordTestGuideline, string[] localvalue )
        {
            string localrecordtestguideline;
            // Same bounds rule as for the test method: a mapped column beyond the record's length
            // falls back to the fixed value.
            if ( Globals.BacLinkFields[ Globals.FieldNumber.TestGuideline ].ImportField.LocalFieldNumber > 0 && localvalue.Length > Globals.BacLinkFields[ Globals.FieldNumber.TestGuideline ].ImportField.LocalFieldNumber )
            {
                localrecordtestguideline = localvalue[ Globals.BacLinkFields[ Globals.FieldNumber.TestGuideline ].ImportField.LocalFieldNumber ];
            }
            else if ( !string.IsNullOrEmpty( Globals.BacLinkFields[ Globals.FieldNumber.TestGuideline ].ImportField.LocalFixedValue ) )
            {
                localrecordtestguideline = Globals.BacLinkFields[ Globals.FieldNumber.TestGuideline ].ImportField.LocalFixedValue;
            }
            else
            {
                localrecordtestguideline = string.Empty;
            }

            // The same lookup as for the test method, but with an empty field name and
            // Globals.FieldNumber.TestGuideline passed by ref.
            string localDictionaryCodeLookup()
            {
                var locAccepted = Array.Empty<DictionaryInfoEntry>();
                var locRejected = Array.Empty<DictionaryInfoEntry>();
                bool locMIC = false;
                bool localflagfoundfieldName = true;
                var locPotency = string.Empty;
                var locAnyField = string.Empty;
                var locText1 = string.Empty;
                var locText2 = string.Empty;
                var locText3 = string.Empty;
                var locText4 = string.Empty;
                var locText5 = string.Empty;
                var returnfieldvalue = DictionaryCodeLookup( localrecordtestguideline, ref locAccepted, ref locRejected, ref locPotency, ref Globals.FieldNumber.TestGuideline, locAnyField, ref locText1, ref locText2, ref locText3, ref locMIC, ref locText4, ref locText5, localflagfoundfieldName );
                return returnfieldvalue;
            };

            // Values made only of whitespace are skipped here, while the test method check skips
            // only empty strings.
            if ( !string.IsNullOrWhiteSpace( localrecordtestguideline ) )
            {
                locRecordTestGuideline = localDictionaryCodeLookup();
            }
        }
    }
}
