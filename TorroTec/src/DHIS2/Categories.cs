/*
 * The category model of the metadata file. A category option is one value of a category
 * (an organism, a specimen type, a sex); a category lists its options; a category combination
 * lists the categories that break a value down; and a category option combination is one choice
 * of option per category of a combination. Aggregate data lines name the option combinations by
 * UID. As in DHIS2_Extensions.cs, the lower-case property names are the JSON keys and links to
 * other objects are Identifier references.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TorroTec.DHIS2
{
  /// <summary>
  /// A category and the references to its options, in the order given.
  /// </summary>
  public class Category : IHasUID
  {
    /// <summary>The category's UID.</summary>
    public string id { get; set; }
    /// <summary>The category's name.</summary>
    public string name { get; set; }
    /// <summary>The category's short name.</summary>
    public string shortName { get; set; }
    /// <summary>The category's code.</summary>
    public string code { get; set; }
    /// <summary>A DataDimensionTypes string.</summary>
    public string dataDimensionType { get; set; }
    /// <summary>Whether the category is offered as a data dimension.</summary>
    public bool dataDimension { get; set; }
    /// <summary>References to the category's options, in order.</summary>
    public List<Identifier> categoryOptions { get; set; }

    /// <summary>An empty category, for the JSON reader.</summary>
    public Category() { }

    /// <summary>
    /// dataDimensionType_ is a DataDimensionTypes string; dataDimension_ is the text "true" or
    /// "false" (any other text throws FormatException).
    /// </summary>
    public Category(string id_, string name_, string shortName_, string code_, string dataDimensionType_
      , string dataDimension_, List<Identifier> categoryOptions_)
    {
      id = id_;
      name = name_;
      shortName = shortName_;
      code = code_;
      dataDimensionType = dataDimensionType_;
      dataDimension = bool.Parse(dataDimension_);
      categoryOptions = categoryOptions_;
    }
  }

  /// <summary>
  /// The categories, in order, that together break a data value down.
  /// </summary>
  public class CategoryCombination : IHasUID
  {
    /// <summary>The combination's UID.</summary>
    public string id { get; set; }
    /// <summary>The combination's name.</summary>
    public string name { get; set; }
    /// <summary>The combination's code.</summary>
    public string code { get; set; }
    /// <summary>A DataDimensionTypes string.</summary>
    public string dataDimensionType { get; set; }
    /// <summary>References to the combination's categories, in order.</summary>
    public List<Identifier> categories { get; set; }

    /// <summary>An empty combination, for the JSON reader.</summary>
    public CategoryCombination() { }

    /// <summary>dataDimensionType_ is a DataDimensionTypes string.</summary>
    public CategoryCombination(string id_, string name_, string code_, string dataDimensionType_
      , List<Identifier> categories_)
    {
      id = id_;
      name = name_;
      code = code_;
      dataDimensionType = dataDimensionType_;
      categories = categories_;
    }
  }

  /// <summary>
  /// One value of a category; shortName is copied from name.
  /// </summary>
  public class CategoryOption : IHasUID
  {
    /// <summary>The option's UID.</summary>
    public string id { get; set; }
    /// <summary>The option's name.</summary>
    public string name { get; set; }
    /// <summary>The option's short name, the same as its name.</summary>
    public string shortName { get; set; }
    /// <summary>The option's code.</summary>
    public string code { get; set; }

    /// <summary>An empty option, for the JSON reader.</summary>
    public CategoryOption() { }

    /// <summary>An option with the given UID, name and code.</summary>
    public CategoryOption(string id_, string name_, string code_)
    {
      id = id_;
      name = name_;
      shortName = name_;
      code = code_;
    }
  }

  /// <summary>
  /// One option per category of the combination it belongs to; the option ids become Identifier
  /// references in the order given.
  /// </summary>
  public class CategoryOptionCombination : IHasUID
  {
    /// <summary>The option combination's UID.</summary>
    public string id { get; set; }
    /// <summary>The option combination's name.</summary>
    public string name { get; set; }
    /// <summary>Reference to the category combination it belongs to.</summary>
    public Identifier categoryCombo { get; set; }
    /// <summary>References to its options, one per category of the combination.</summary>
    public List<Identifier> categoryOptions { get; set; }

    /// <summary>An empty option combination, for the JSON reader.</summary>
    public CategoryOptionCombination() { }

    /// <summary>An option combination of the given combination and option UIDs.</summary>
    public CategoryOptionCombination(string id_, string name_, string categoryComboId, List<string> categoryOptionIds)
    {
      id = id_;
      name = name_;
      categoryCombo = new Identifier(categoryComboId);
      categoryOptions = categoryOptionIds.Select(o => new Identifier(o)).ToList();
    }
  }
}
