/*
 * Builds a checked execution plan for a list of report macro files. The constructor turns each
 * path into a full path and requires the file to exist. It reads each macro's Depends upon
 * directives through ReadDependencies, TryDirective and UnquotePath, and maps each dependency to
 * the index of the single listed macro it names. An optional serial list then chains entries so
 * each waits for the one before. A final cycle check proves some valid order exists. Entries keep
 * the input order, so callers must order execution from Prerequisites themselves.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace TorroTec
{
  /// <summary>
  /// Plans macro executions according to matching Depends upon directives.
  /// </summary>
  public sealed class MacroReportPlan
  {
    public IReadOnlyList<Entry> Entries { get; }

    public MacroReportPlan(IEnumerable<string> macroPaths,
                           IEnumerable<int> serialResourceIndices = null)
    {
      if (macroPaths is null) { throw new ArgumentNullException(nameof(macroPaths)); }

      var entries = macroPaths.Select(path => new Entry(Path.GetFullPath(path))).ToList();
      // Keys are full paths compared ignoring case; a macro may be listed twice, but then it
      // cannot be named as a dependency.
      var occurrences = new Dictionary<string, List<int>>(StringComparer.OrdinalIgnoreCase);
      for (int i = 0; i < entries.Count; i++)
      {
        string path = entries[i].Path;
        if (!File.Exists(path)) { throw new FileNotFoundException("Report macro was not found.", path); }
        if (!occurrences.TryGetValue(path, out var indexes))
        { occurrences.Add(path, indexes = new List<int>()); }
        indexes.Add(i);
      }

      for (int i = 0; i < entries.Count; i++)
      {
        var prerequisites = new HashSet<int>();
        foreach (string dependency in ReadDependencies(entries[i].Path))
        {
          // Dependencies resolve against the depending macro's folder; a rooted dependency path
          // replaces that folder, as Path.Combine does.
          string dependencyPath = Path.GetFullPath(
            Path.Combine(Path.GetDirectoryName(entries[i].Path), dependency));
          if (!occurrences.TryGetValue(dependencyPath, out var dependencyIndexes))
          {
            throw new InvalidDataException("Dependency is outside this report scope: " + dependency);
          }
          if (dependencyIndexes.Count != 1)
          {
            throw new InvalidDataException("Dependency has multiple scheduled occurrences: " + dependency);
          }
          if (dependencyIndexes[0] == i)
          {
            throw new InvalidDataException("A macro cannot depend upon itself: " + dependency);
          }
          prerequisites.Add(dependencyIndexes[0]);
        }
        entries[i].Prerequisites = prerequisites.OrderBy(value => value).ToArray();
      }

      // Each serial resource entry depends upon the one listed before it.
      int previousResource = -1;
      var members = new HashSet<int>();
      // Example: serial indices 3, 1, 4 make entry 1 wait for entry 3 and entry 4 wait for entry
      // 1. Negative, out-of-range or repeated indices throw.
      foreach (int resource in serialResourceIndices ?? Enumerable.Empty<int>())
      {
        if (resource < 0 || resource >= entries.Count || !members.Add(resource))
        {
          throw new ArgumentOutOfRangeException(nameof(serialResourceIndices));
        }
        if (previousResource >= 0)
        {
          entries[resource].Prerequisites = entries[resource].Prerequisites
            .Concat(new[] { previousResource })
            .Distinct()
            .OrderBy(value => value)
            .ToArray();
        }
        previousResource = resource;
      }

      // Verify that every entry can be scheduled after its prerequisites.
      var visited = new HashSet<int>();
      while (visited.Count < entries.Count)
      {
        // Each pass picks the lowest unvisited index whose prerequisites are all visited; if none
        // qualifies, a cycle exists. With entry 0 needing 1 and 1 needing 0, the first pass finds
        // nothing and throws.
        int next = Enumerable.Range(0, entries.Count)
          .Where(index => !visited.Contains(index) &&
                          entries[index].Prerequisites.All(visited.Contains))
          .DefaultIfEmpty(-1)
          .First();
        if (next < 0) { throw new InvalidDataException("The report contains cyclic macro dependencies."); }
        visited.Add(next);
      }

      Entries = entries.AsReadOnly();
    }

    public static IEnumerable<string> ReadDependencies(string macroPath)
    {
      bool analysisSeen = false;
      // Lines are read lazily as the caller enumerates, so a missing file or a bad directive
      // surfaces during enumeration. A directive after a line starting BEGIN ANALYSIS throws.
      foreach (string line in File.ReadLines(macroPath))
      {
        if (line.Trim().StartsWith("BEGIN ANALYSIS", StringComparison.OrdinalIgnoreCase))
        { analysisSeen = true; }
        if (TryDirective(line, "Depends upon", out string value))
        {
          if (analysisSeen)
          {
            throw new InvalidDataException("Depends upon metadata must precede analysis execution.");
          }
          yield return UnquotePath(value);
        }
      }
    }

    public static bool TryDirective(string line, string name, out string value)
    {
      value = null;
      string trimmed = line.Trim();
      if (trimmed.StartsWith("//", StringComparison.Ordinal)) { return false; }
      // The name is the trimmed text before the first equals sign, matched ignoring case, so "
      // depends UPON = a.mac " yields a.mac, while a doubled inner space in the name does not
      // match.
      int separator = trimmed.IndexOf('=');
      if (separator < 0 || !string.Equals(
            trimmed.Substring(0, separator).Trim(), name, StringComparison.OrdinalIgnoreCase))
      { return false; }
      value = trimmed.Substring(separator + 1).Trim();
      return true;
    }

    public static string UnquotePath(string value)
    {
      // One surrounding pair of quotes is removed; a lone quote is too short to strip, so it then
      // fails the embedded-quote test.
      if (value.StartsWith("\"", StringComparison.Ordinal) &&
          value.EndsWith("\"", StringComparison.Ordinal) && value.Length >= 2)
      { value = value.Substring(1, value.Length - 2); }

      if (string.IsNullOrWhiteSpace(value) || value.Contains('"') ||
          value.IndexOfAny(new[] { '\r', '\n' }) >= 0)
      {
        throw new InvalidDataException("A single nonempty, optionally quoted path is required.");
      }
      return value;
    }

    public sealed class Entry
    {
      public string Path { get; }
      public IReadOnlyList<int> Prerequisites { get; internal set; }
      internal Entry(string path) => Path = path;
    }
  }
}
