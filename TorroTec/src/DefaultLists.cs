/*
 * The built-in code lists of the coded fields that have no code file of their own: patient types
 * (with the age-group codes the conversion derives from an age), sex, location types for human,
 * animal and food sources, specimen reasons, market categories, department types, animal types
 * and animal species. Each list is an array of code and text with slot 0 empty, ready for
 * CodeListLibrary.AddCodesToListBox. The lists that take the code folder read
 * CodeList_<NAME>.txt there instead when it exists (see CodeListLibrary.LoadDefaultList), NAME
 * being the field name, plus the source for the location-type variants.
 */
using System.Collections.Generic;
using System.Linq;
using TorroTec.TorroTec_Resources;

namespace TorroTec
{
    /// <summary>
    /// Patient types and age categories.
    /// </summary>
    public static class PatientTypes
    {
        /// <summary>Newborns: ages given in days, or months below one.</summary>
        public static class Newborn
        {
            /// <summary>The code.</summary>
            public const string Code = "new";
        }

        /// <summary>Children: from one month to 18 years.</summary>
        public static class Pediatric
        {
            /// <summary>The code.</summary>
            public const string Code = "ped";
        }

        /// <summary>Adults: over 18 years.</summary>
        public static class Adult
        {
            /// <summary>The code.</summary>
            public const string Code = "adu";
        }

        /// <summary>Patient types for human data.</summary>
        public static CodeListEntry[] Human
        {
            get
            {
                return CodeListLibrary.BuiltInList(
                    new CodeListEntry(Newborn.Code, "Newborn"),
                    new CodeListEntry(Pediatric.Code, "Pediatric"),
                    new CodeListEntry(Adult.Code, "Adult"));
            }
        }

        /// <summary>Patient types for animal data.</summary>
        public static CodeListEntry[] Animal
        {
            get
            {
                return CodeListLibrary.BuiltInList(
                    new CodeListEntry(Newborn.Code, "Newborn"),
                    new CodeListEntry("juv", "Juvenile"),
                    new CodeListEntry(Adult.Code, "Adult"));
            }
        }

        /// <summary>Patient types for data of any source: the human and animal types together.</summary>
        public static CodeListEntry[] DefaultList
        {
            get { return DefaultListHelper.Union(Human, Animal); }
        }
    }

    /// <summary>
    /// Sex codes, as the conversion writes them.
    /// </summary>
    public static class SexCategories
    {
        /// <summary>The sex codes: m, f, o and u.</summary>
        public static CodeListEntry[] DefaultList(string codePath)
        {
            return CodeListLibrary.LoadDefaultList(codePath, CommonFields.Origin.Sex,
                new CodeListEntry("m", "Male"),
                new CodeListEntry("f", "Female"),
                new CodeListEntry("o", Resources.Other),
                new CodeListEntry("u", "Unknown"));
        }
    }

    /// <summary>
    /// Location types, by the source of the data.
    /// </summary>
    public static class LocationTypes
    {
        /// <summary>Location types of human data.</summary>
        public static CodeListEntry[] Human(string codePath)
        {
            return CodeListLibrary.LoadDefaultList(codePath, CommonFields.Location.WardType + "_HUMAN",
                new CodeListEntry("in", "Inpatient"),
                new CodeListEntry("out", "Outpatient"),
                new CodeListEntry("icu", "Intensive care"),
                new CodeListEntry("eme", "Emergency"),
                new CodeListEntry("oth", Resources.Other));
        }

        /// <summary>Location types of animal data.</summary>
        public static CodeListEntry[] Animal(string codePath)
        {
            return CodeListLibrary.LoadDefaultList(codePath, CommonFields.Location.WardType + "_ANIMAL",
                new CodeListEntry("far", "Farm"),
                new CodeListEntry("sla", "Slaughterhouse"),
                new CodeListEntry("vet", "Veterinary clinic"),
                new CodeListEntry("mar", "Market"),
                new CodeListEntry("wil", "Wild"),
                new CodeListEntry("oth", Resources.Other));
        }

        /// <summary>Location types of food data.</summary>
        public static CodeListEntry[] Food(string codePath)
        {
            return CodeListLibrary.LoadDefaultList(codePath, CommonFields.Location.WardType + "_FOOD",
                new CodeListEntry("ret", "Retail"),
                new CodeListEntry("pro", "Processing plant"),
                new CodeListEntry("sla", "Slaughterhouse"),
                new CodeListEntry("bor", "Border inspection"),
                new CodeListEntry("oth", Resources.Other));
        }

        /// <summary>Location types of data of any source: the human, animal and food types together.</summary>
        public static CodeListEntry[] DefaultList(string codePath)
        {
            return CodeListLibrary.LoadDefaultList(codePath, CommonFields.Location.WardType,
                DefaultListHelper.Union(Human(codePath), Animal(codePath), Food(codePath)).Skip(1).ToArray());
        }
    }

    /// <summary>
    /// Reasons a specimen was taken.
    /// </summary>
    public static class SpecimenReasons
    {
        /// <summary>The specimen reasons.</summary>
        public static CodeListEntry[] DefaultList(string codePath)
        {
            return CodeListLibrary.LoadDefaultList(codePath, CommonFields.Specimen.Reason,
                new CodeListEntry("cli", "Clinical"),
                new CodeListEntry("scr", "Screening"),
                new CodeListEntry("sur", "Surveillance"),
                new CodeListEntry("obk", "Outbreak investigation"),
                new CodeListEntry("oth", Resources.Other));
        }
    }

    /// <summary>
    /// Market categories of food and animal samples.
    /// </summary>
    public static class MarketCategories
    {
        /// <summary>The market categories.</summary>
        public static CodeListEntry[] DefaultList(string codePath)
        {
            return CodeListLibrary.LoadDefaultList(codePath, VetFields.MarketCategory,
                new CodeListEntry("dom", "Domestic"),
                new CodeListEntry("imp", "Imported"),
                new CodeListEntry("exp", "For export"),
                new CodeListEntry("unk", "Unknown"));
        }
    }

    /// <summary>
    /// Hospital department types.
    /// </summary>
    public static class DepartmentTypes
    {
        /// <summary>The department types.</summary>
        public static CodeListEntry[] DefaultList(string codePath)
        {
            return CodeListLibrary.LoadDefaultList(codePath, CommonFields.Location.Department,
                new CodeListEntry("med", "Medicine"),
                new CodeListEntry("sur", "Surgery"),
                new CodeListEntry("ped", "Pediatrics"),
                new CodeListEntry("obg", "Obstetrics and gynecology"),
                new CodeListEntry("icu", "Intensive care"),
                new CodeListEntry("eme", "Emergency"),
                new CodeListEntry("out", "Outpatient"),
                new CodeListEntry("oth", Resources.Other));
        }
    }

    /// <summary>
    /// Animal types, by the use of the animal.
    /// </summary>
    public static class AnimalTypes
    {
        /// <summary>The animal types.</summary>
        public static CodeListEntry[] DefaultList(string codePath)
        {
            return CodeListLibrary.LoadDefaultList(codePath, VetFields.AnimalType,
                new CodeListEntry("fpa", "Food-producing animal"),
                new CodeListEntry("com", "Companion animal"),
                new CodeListEntry("wil", "Wild animal"),
                new CodeListEntry("lab", "Laboratory animal"),
                new CodeListEntry("oth", Resources.Other));
        }
    }

    /// <summary>
    /// Animal species.
    /// </summary>
    public static class AnimalSpecies
    {
        /// <summary>
        /// The animal species: the main food-producing species, and with
        /// <paramref name="fullList"/> the other species as well.
        /// </summary>
        public static CodeListEntry[] DefaultList(string codePath, bool fullList)
        {
            var species = new List<CodeListEntry>
            {
                new CodeListEntry("bov", "Cattle"),
                new CodeListEntry("pig", "Pigs"),
                new CodeListEntry("chi", "Chickens"),
                new CodeListEntry("tur", "Turkeys"),
                new CodeListEntry("ovi", "Sheep"),
                new CodeListEntry("cap", "Goats"),
                new CodeListEntry("fis", "Fish")
            };
            if (fullList)
            {
                species.Add(new CodeListEntry("dck", "Ducks"));
                species.Add(new CodeListEntry("hor", "Horses"));
                species.Add(new CodeListEntry("rab", "Rabbits"));
                species.Add(new CodeListEntry("dog", "Dogs"));
                species.Add(new CodeListEntry("cat", "Cats"));
                species.Add(new CodeListEntry("oth", Resources.Other));
            }

            return CodeListLibrary.LoadDefaultList(codePath, VetFields.AnimalSpecies, species.ToArray());
        }
    }

    /// <summary>
    /// Joins default lists.
    /// </summary>
    internal static class DefaultListHelper
    {
        /// <summary>
        /// The entries of the lists in order, each code once (its first entry), slot 0 empty.
        /// </summary>
        internal static CodeListEntry[] Union(params CodeListEntry[][] lists)
        {
            var seen = new HashSet<string>();
            var entries = lists.SelectMany(l => l.Skip(1)).Where(e => seen.Add(e.Code)).ToArray();
            return CodeListLibrary.BuiltInList(entries);
        }
    }
}
