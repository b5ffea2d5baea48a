/*
 * Namespaces and static classes that first-commit files name only in using directives, with no
 * member of theirs called: TorroTec.Extensions (misc.cs), AMRIE.Library with its Extensions and
 * AMRIE_Application classes (DatabaseVisualizer.cs, DHIS2/Library.cs and several program files),
 * AMRIE_Library (CodeDictionaryEditor.cs, ImportRoutines.Presets.NARMSOpenLDRLabBookBLISSENAITE.cs) and AdvancedAMR_Operations
 * (DatabaseVisualizer.cs). The extension methods those files call live in TorroTec (String_Ext,
 * NumericExtensions, DateTimeExtensions), which every caller already imports.
 */

namespace TorroTec.Extensions
{
    /// <summary>
    /// Keeps the namespace that misc.cs imports; it holds no members.
    /// </summary>
    public static class ImportedNamespace
    {
    }
}

namespace AMRIE.Library
{
    /// <summary>
    /// Imported with <c>using static</c> by SampleIsolateDisplay.cs and DHIS2/Library.cs; the
    /// extension methods they call are in TorroTec.String_Ext, NumericExtensions and
    /// DateTimeExtensions.
    /// </summary>
    public static class Extensions
    {
    }

    /// <summary>
    /// Imported with <c>using static</c> by DatabaseVisualizer.cs, which calls none of its members.
    /// </summary>
    public static class AMRIE_Application
    {
    }
}

namespace AMRIE_Library
{
    /// <summary>
    /// Keeps the namespace that CodeDictionaryEditor.cs and ImportRoutines.Presets.NARMSOpenLDRLabBookBLISSENAITE.cs import.
    /// </summary>
    public static class ImportedNamespace
    {
    }
}

namespace AdvancedAMR_Operations
{
    /// <summary>
    /// Keeps the namespace that DatabaseVisualizer.cs imports.
    /// </summary>
    public static class ImportedNamespace
    {
    }
}
