/*
 * Fixed string values that the metadata file uses for a data element's value type and domain and
 * for a category's dimension type, held like DataElementAggregationTypes in DHIS2_Extensions.cs
 * as static strings with private setters.
 */
namespace TorroTec.DHIS2
{
  /// <summary>
  /// The kind of value a data element holds. Date_ and Boolean_ carry an underscore so that they
  /// do not read as the framework type names.
  /// </summary>
  public static class DataElementValueTypes
  {
    /// <summary>A number.</summary>
    public static string Number { get; private set; } = "NUMBER";
    /// <summary>Text.</summary>
    public static string Text { get; private set; } = "TEXT";
    /// <summary>A date.</summary>
    public static string Date_ { get; private set; } = "DATE";
    /// <summary>True or false.</summary>
    public static string Boolean_ { get; private set; } = "BOOLEAN";
  }

  /// <summary>
  /// Whether a data element is an aggregate count or an event (tracker) value.
  /// </summary>
  public static class DataElementDomainTypes
  {
    /// <summary>An aggregate count of a data set.</summary>
    public static string Aggregate { get; private set; } = "AGGREGATE";
    /// <summary>An event value of a program.</summary>
    public static string Tracker { get; private set; } = "TRACKER";
  }

  /// <summary>
  /// Whether a category breaks down the data set as a whole (attribute) or each data element
  /// (disaggregation).
  /// </summary>
  public static class DataDimensionTypes
  {
    /// <summary>Breaks down the data set as a whole.</summary>
    public static string Attribute { get; private set; } = "ATTRIBUTE";
    /// <summary>Breaks down each data element.</summary>
    public static string Disaggregation { get; private set; } = "DISAGGREGATION";
  }
}
