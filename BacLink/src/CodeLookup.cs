/*
 * Maps local organism, ward, specimen type and antibiotic codes to their index in a code
 * dictionary array, returning DefaultIndex when nothing matches. Each kind has its own
 * case-insensitive table, built from the array passed on the first Map call and cached in a static
 * property until Reset clears all four. Both the table keys and the looked-up codes go through
 * FormatCode, so codes written slightly differently land on the same entry. FormatCode strips
 * quotes and surrounding spaces and, for organisms only, rewrites trailing species abbreviations.
 * The classes after CodeLookup only hold the file names of code lists and code dictionaries for
 * three data formats.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static TorroTec.CommonFields.Microbiology;
using TorroTec;
using System.Text.RegularExpressions;
using Microsoft.VisualBasic;

namespace BacLink
{
	/// <summary>
	/// All state is static, so every caller in the process shares the same four cached tables.
	/// </summary>
	public class CodeLookup : TorroTec.CodeLookup
	{

		#region Constants

		/// <summary>
		/// The tables only hold indexes from 1 upward, so this value is never confused with a real
		/// entry.
		/// </summary>
		public const int DefaultIndex = -1;

		#endregion

		#region Properties

		/// <summary>
		/// Null until the first MapOrganism call and again after Reset. It is keyed by formatted
		/// local code, and each value is an index into the organism array.
		/// </summary>
		private static Dictionary<string, int> OrganismDictionary { get; set; }

		private static Dictionary<string, int> WardDictionary { get; set; }

		private static Dictionary<string, int> SpecTypeDictionary { get; set; }

		private static Dictionary<string, int> AntibioticDictionary { get; set; }

		#endregion

		/// <summary>
		/// After Reset, the next Map call rebuilds its table from whatever array it receives.
		/// Without Reset, a different array passed later is ignored and indexes from the old one
		/// are returned.
		/// </summary>
		public static void Reset()
		{
			// call to reset the dictionaries after final.

			OrganismDictionary = null;
			WardDictionary = null;
			SpecTypeDictionary = null;
			AntibioticDictionary = null;

		}

		/// <summary>
		/// Uses a dictionary to map the supplied local code to a CALNEVIO code.
		/// </summary>
		/// <param name="localOrgCode">The local code to be mapped.</param>
		/// <param name="organismCodeArray">The array that contains the organism lookup information from the organism dictionary.</param>
		public static int MapOrganism(string localOrgCode, ref DictionaryInfoEntry[] organismCodeArray)
		{
			// Create lookup dictionary if needed.
			if (OrganismDictionary is null)
			{
				// Only the array from the first call is used. Organism keys get the species
				// rewriting so they match the formatted lookups below.
				OrganismDictionary = GenerateLookupDictionary(ref organismCodeArray, true);
			}

			// MapCode never reassigns its ref parameter, so writing tempDict back stores the same
			// instance.
			var tempDict = OrganismDictionary;
			var retVal = MapCode(localOrgCode, ref tempDict, true);
			OrganismDictionary = tempDict;

			return retVal;
		}

		/// <summary>
		/// Uses a dictionary to map the supplied local code to a CALNEVIO code.
		/// </summary>
		/// <param name="localWardCode">The local code to be mapped.</param>
		/// <param name="wardCodeArray">The array that contains the ward lookup information from the ward dictionary.</param>
		public static int MapWard(string localWardCode, ref DictionaryInfoEntry[] wardCodeArray)
		{
			// Create lookup dictionary if needed.
			if (WardDictionary is null)
			{
				// Ward, specimen type and antibiotic tables skip the organism rewriting; only
				// quotes and surrounding spaces are removed from their codes.
				WardDictionary = GenerateLookupDictionary(ref wardCodeArray);
			}

			var tempDict = WardDictionary;
			var retVal = MapCode(localWardCode, ref tempDict);
			WardDictionary = tempDict;

			return retVal;
		}

		/// <summary>
		/// Uses a dictionary to map the supplied local code to a CALNEVIO code.
		/// </summary>
		/// <param name="localSpecTypeCode">The local code to be mapped.</param>
		/// <param name="specTypeArray">The array that contains the specimen type lookup information from the specimen type dictionary.</param>
		public static int MapSpecType(string localSpecTypeCode, ref DictionaryInfoEntry[] specTypeArray)
		{
			// Create lookup dictionary if needed.
			if (SpecTypeDictionary is null)
			{
				SpecTypeDictionary = GenerateLookupDictionary(ref specTypeArray);
			}

			var tempDict = SpecTypeDictionary;
			var retVal = MapCode(localSpecTypeCode, ref tempDict);
			SpecTypeDictionary = tempDict;

			return retVal;
		}

		/// <summary>
		/// Uses a dictionary to map the supplied local code to a CALNEVIO code.
		/// </summary>
		/// <param name="localAntibioticCode">The local code to be mapped.</param>
		/// <param name="antibioticCodeArray">The array that contains the antibiotic lookup information from the antibiotic dictionary.</param>
		public static int MapAntibiotic(string localAntibioticCode, ref DictionaryInfoEntry[] antibioticCodeArray)
		{
			// Create lookup dictionary if needed.
			if (AntibioticDictionary is null)
			{
				AntibioticDictionary = GenerateLookupDictionary(ref antibioticCodeArray);
			}

			var tempDict = AntibioticDictionary;
			var retVal = MapCode(localAntibioticCode, ref tempDict);
			AntibioticDictionary = tempDict;

			return retVal;
		}

		/// <summary>
		/// Removes every double quote, then trims. For example, a code written as "ICU " with its
		/// quotes becomes ICU. A null localCode throws NullReferenceException.
		/// </summary>
		public static string FormatCode(string localCode, bool organism = false)
		{
			localCode = localCode.Replace("\"", string.Empty).Trim();
			if (organism)
			{
				localCode = AdditionalOrganismFormatting(localCode);
			}
			return localCode;
		}

		/// <summary>
		/// Each pattern needs a whitespace character before the ending, so a code that is just SP
		/// or SPP is left alone. IgnoreCase lets spp, Spp and SPP all match.
		/// </summary>
		static readonly Regex s_speciesFullWord = new Regex(@"\sSPECIES$", RegexOptions.IgnoreCase | RegexOptions.Compiled);
		/// <summary>
		/// The empty alternative makes the period optional, so codes ending in SPP or SPP. both
		/// match.
		/// </summary>
		static readonly Regex s_species3Letter = new Regex(@"\sSPP(|\.)$", RegexOptions.IgnoreCase | RegexOptions.Compiled);
		static readonly Regex s_speciesNoPeriod = new Regex(@"\sSP$", RegexOptions.IgnoreCase | RegexOptions.Compiled);
		/// <summary>
		/// Only the first matching rule is applied, checked from the full word down to two letters.
		/// "Proteus species", "Proteus spp." and "Proteus sp" all become "Proteus Sp.". "Proteus
		/// sp." is left unchanged because it ends in a period, but the case-insensitive table still
		/// matches it to "Proteus Sp.".
		/// </summary>
		private static string AdditionalOrganismFormatting(string orgCode)
		{
			// attempt to find bad species formatting matching BacLink regular expressions
			if (s_speciesFullWord.IsMatch(orgCode))
			{
				orgCode = s_speciesFullWord.Replace(orgCode, " Sp.");
			}
			else if (s_species3Letter.IsMatch(orgCode))
			{
				orgCode = s_species3Letter.Replace(orgCode, " Sp.");
			}
			else if (s_speciesNoPeriod.IsMatch(orgCode))
			{
				orgCode = s_speciesNoPeriod.Replace(orgCode, " Sp.");
			}

			return orgCode;
		}

		private static int MapCode(string localCode, ref Dictionary<string, int> dict, bool organism = false)
		{
			// Codes must be formatted the same way as the table keys; organism is true only when
			// called from MapOrganism.
			localCode = FormatCode(localCode, organism);
			// The table's comparer ignores case, so "e coli" finds a key built from "E COLI".
			if (dict.ContainsKey(localCode))
			{
				return dict[localCode];
			}
			else
			{
				return DefaultIndex;
			}
		}

		/// <summary>
		/// Generates a dictionary of code to integer mappings contained in codeArray
		/// using the the DictLocalCode property of codeArray as the key and the
		/// array index as the value of the associated key.
		/// </summary>
		/// <param name="codeArray">CALNEVIO code dictionary array. Codes are stored in the DictLocalCode property of the array.</param>
		public static Dictionary<string, int> GenerateLookupDictionary(ref DictionaryInfoEntry[] codeArray, bool organism = false)
		{
			// Create lookup dictionary.
			var returnDictionary = new Dictionary<string, int>(StringComparer.InvariantCultureIgnoreCase);

			// read through the list of codes
			for (int i = 1; i <= Information.UBound(codeArray, 1); i++)
			{
				// Format codes for mapping.
				var localCode = FormatCode(codeArray[i].DictLocalCode, organism);

				// add it to the dictionary
				if (!returnDictionary.ContainsKey(localCode))
				{
					// Duplicates after formatting and case folding keep the first index. For
					// example, "E COLI" at 3 and "e coli " at 7 give the same key, which maps to
					// 3. Index 0 of codeArray is never read, since the loop starts at 1.
					returnDictionary.Add(localCode, i);
				}
			}

			// return the result
			return returnDictionary;
		}

	}


	/// <summary>
	/// Each property under Lists names a CodeList_ file, and the property of the same name under
	/// Dictionaries names the matching CodeDict_ file. The setters are private and nothing here
	/// assigns them, so the names never change.
	/// </summary>
	class QUARIVAN_CodeListsAndDictionaries
	{

		public class Lists
		{
			public static string AnimalSpecies
			{ get; private set; } = "CodeList_SPECIES_QUARIVAN_Excel.txt";

			public static string AnimalType
			{ get; private set; } = "CodeList_ANIM_TYPE_QUARIVAN_Excel.txt";

			public static string FarmType
			{ get; private set; } = "CodeList_FARM_TYPE_QUARIVAN_Excel.txt";

			public static string HealthStatus
			{ get; private set; } = "CodeList_HEALTH_STS_QUARIVAN_Excel.txt";

			public static string IsolationPrimaryMedium
			{ get; private set; } = "CodeList_ISOPRIMEDI_QUARIVAN_Excel.txt";

			/// <summary>
			/// The file for LocationType is named with WARD_TYPE rather than a location name; the
			/// Dictionaries entry follows the same pattern.
			/// </summary>
			public static string LocationType
			{ get; private set; } = "CodeList_WARD_TYPE_QUARIVAN_Excel.txt";

			public static string MarketCategory
			{ get; private set; } = "CodeList_MARKET_CAT_QUARIVAN_Excel.txt";

			public static string PatientType
			{ get; private set; } = "CodeList_PAT_TYPE_QUARIVAN_Excel.txt";

			public static string SpecimenQuality
			{ get; private set; } = "CodeList_SPEC_QUAL_QUARIVAN_Excel.txt";

			public static string SpecimenReason
			{ get; private set; } = "CodeList_SPEC_REAS_QUARIVAN_Excel.txt";

			public static string TransportConditions
			{ get; private set; } = "CodeList_TRANS_COND_QUARIVAN_Excel.txt";
		}


		/// <summary>
		/// These names differ from their Lists counterparts only in the CodeDict_ prefix.
		/// </summary>
		public class Dictionaries
		{
			public static string AnimalSpecies
			{ get; private set; } = "CodeDict_SPECIES_QUARIVAN_Excel.txt";

			public static string AnimalType
			{ get; private set; } = "CodeDict_ANIM_TYPE_QUARIVAN_Excel.txt";

			public static string FarmType
			{ get; private set; } = "CodeDict_FARM_TYPE_QUARIVAN_Excel.txt";

			public static string HealthStatus
			{ get; private set; } = "CodeDict_HEALTH_STS_QUARIVAN_Excel.txt";

			public static string IsolationPrimaryMedium
			{ get; private set; } = "CodeDict_ISOPRIMEDI_QUARIVAN_Excel.txt";

			public static string LocationType
			{ get; private set; } = "CodeDict_WARD_TYPE_QUARIVAN_Excel.txt";

			public static string MarketCategory
			{ get; private set; } = "CodeDict_MARKET_CAT_QUARIVAN_Excel.txt";

			public static string PatientType
			{ get; private set; } = "CodeDict_PAT_TYPE_QUARIVAN_Excel.txt";

			public static string SpecimenQuality
			{ get; private set; } = "CodeDict_SPEC_QUAL_QUARIVAN_Excel.txt";

			public static string SpecimenReason
			{ get; private set; } = "CodeDict_SPEC_REAS_QUARIVAN_Excel.txt";

			public static string TransportConditions
			{ get; private set; } = "CodeDict_TRANS_COND_QUARIVAN_Excel.txt";
		}

	}


	/// <summary>
	/// Holds just the animal species pair of files.
	/// </summary>
	class SILAB_CodeListsAndDictionaries
	{

		public class Lists
		{
			public static string AnimalSpecies
			{ get; private set; } = "CodeList_SPECIES_SILAB.txt";
		}


		public class Dictionaries
		{
			public static string AnimalSpecies
			{ get; private set; } = "CodeDict_SPECIES_SILAB.txt";
		}

	}

	/// <summary>
	/// Adds Serotype and PooledSample pairs. It has no health status, isolation medium, patient
	/// type, specimen quality or transport condition files.
	/// </summary>
	class InFARM_CodeListsAndDictionaries
	{

		public class Lists
		{
			public static string AnimalSpecies
			{ get; private set; } = "CodeList_SPECIES_InFARM.txt";

			public static string AnimalType
			{ get; private set; } = "CodeList_ANIM_TYPE_InFARM.txt";

			public static string FarmType
			{ get; private set; } = "CodeList_FARM_TYPE_InFARM.txt";

			/// <summary>
			/// As in the first format, LocationType points at a WARD_TYPE file.
			/// </summary>
			public static string LocationType
			{ get; private set; } = "CodeList_WARD_TYPE_InFARM.txt";

			public static string MarketCategory
			{ get; private set; } = "CodeList_MARKET_CAT_InFARM.txt";

			public static string Serotype
			{ get; private set; } = "CodeList_SEROTYPE_InFARM.txt";

			public static string SpecimenReason
			{ get; private set; } = "CodeList_SPEC_REAS_InFARM.txt";

			public static string PooledSample
			{ get; private set; } = "CodeList_POOLEDSMPL_InFARM.txt";
		}


		/// <summary>
		/// Mirrors Lists one for one, with the CodeDict_ prefix.
		/// </summary>
		public class Dictionaries
		{
			public static string AnimalSpecies
			{ get; private set; } = "CodeDict_SPECIES_InFARM.txt";

			public static string AnimalType
			{ get; private set; } = "CodeDict_ANIM_TYPE_InFARM.txt";

			public static string FarmType
			{ get; private set; } = "CodeDict_FARM_TYPE_InFARM.txt";

			public static string LocationType
			{ get; private set; } = "CodeDict_WARD_TYPE_InFARM.txt";

			public static string MarketCategory
			{ get; private set; } = "CodeDict_MARKET_CAT_InFARM.txt";

			public static string Serotype
			{ get; private set; } = "CodeDict_SEROTYPE_InFARM.txt";

			public static string SpecimenReason
			{ get; private set; } = "CodeDict_SPEC_REAS_InFARM.txt";

			public static string PooledSample
			{ get; private set; } = "CodeDict_POOLEDSMPL_InFARM.txt";
		}

	}

}
