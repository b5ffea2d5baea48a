/*
 * Locations: Type_Locations is one ward of the laboratory's location dictionary as offered in the
 * isolate filter; Type_NHSNLocations is an NHSN location type, of which the program keeps a list.
 */
namespace TorroTec
{
    /// <summary>
    /// One location: its local code, its standard code and its full name.
    /// </summary>
    public struct Type_Locations
    {
        /// <summary>The laboratory's own code for the location.</summary>
        public string LocalCode;

        /// <summary>The standard location code.</summary>
        public string CalnevioCode;

        /// <summary>The full name of the location.</summary>
        public string FullName;
    }

    /// <summary>
    /// An NHSN location type. The program keeps a list of them (Globals.NHSNLocationTypes) but
    /// reads no member of it.
    /// </summary>
    public struct Type_NHSNLocations
    {
    }
}
