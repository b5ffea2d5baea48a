/*
 * Routine modules that the conversion parts import with `using static`. The members they once held
 * now live in the ImportRoutines parts themselves, so each module is an empty holder that keeps
 * those imports valid.
 */
namespace BacLink
{
    /// <summary>Configuration routines imported by ImportRoutines.ProcessNonHierarchicalRecord.cs.</summary>
    internal static class ConfigRoutines
    {
    }

    /// <summary>File format routines imported by ImportRoutines.ProcessNonHierarchicalRecord.cs.</summary>
    internal static class FileFormatRoutines
    {
    }

    /// <summary>Form configuration routines imported by ImportRoutines.Presets.SILAB.cs.</summary>
    internal static class FormConfigurations_Lib
    {
    }

    /// <summary>Global routines imported by ImportRoutines.ProcessNonHierarchicalRecord.cs.</summary>
    internal static class GlobalRoutines
    {
    }

    /// <summary>Loading routines imported by ImportRoutines.Presets.SILAB.cs.</summary>
    internal static class LoadRoutines
    {
    }

    /// <summary>Zambia LIS conversion routines imported by ImportRoutines.BeginImport.cs.</summary>
    internal static class Microbiology_Zambia_LIS_Conversion_Routines
    {
    }

    /// <summary>Main module routines imported by ImportRoutines.Presets.InFARMAndSirScan.cs.</summary>
    internal static class modMain
    {
    }
}
