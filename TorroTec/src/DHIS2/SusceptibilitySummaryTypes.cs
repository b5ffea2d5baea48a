/*
 * The interpretation counted by a percent susceptibility summary export
 * (DHIS2.Library.PercentSusceptibilitySummaryExport), which names its data set after it.
 */
namespace TorroTec.DHIS2
{
    /// <summary>
    /// The result category whose percentage a susceptibility summary reports.
    /// </summary>
    public enum SusceptibilitySummaryTypes
    {
        /// <summary>Susceptible results.</summary>
        Susceptible,

        /// <summary>Resistant results.</summary>
        Resistant,

        /// <summary>Non-susceptible results (intermediate or resistant).</summary>
        NonSusceptible,

        /// <summary>Non-resistant results (susceptible or intermediate).</summary>
        NonResistant,

        /// <summary>Intermediate results.</summary>
        Intermediate,

        /// <summary>Susceptible dose-dependent results.</summary>
        SusceptibleDoseDependent,

        /// <summary>Wild-type results (by epidemiological cut-off).</summary>
        WildType,

        /// <summary>Non-wild-type results.</summary>
        NonWildType
    }
}
