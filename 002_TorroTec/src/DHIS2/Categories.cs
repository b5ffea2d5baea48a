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
    public string id { get; set; }
    public string name { get; set; }
    public string shortName { get; set; }
    public string code { get; set; }
    public string dataDimensionType { get; set; }
    public bool dataDimension { get; set; }
    public List<Identifier> categoryOptions { get; set; }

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
    public string id { get; set; }
    public string name { get; set; }
    public string code { get; set; }
    public string dataDimensionType { get; set; }
    public List<Identifier> categories { get; set; }

    public CategoryCombination() { }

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
    public string id { get; set; }
    public string name { get; set; }
    public string shortName { get; set; }
    public string code { get; set; }

    public CategoryOption() { }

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
    public string id { get; set; }
    public string name { get; set; }
    public Identifier categoryCombo { get; set; }
    public List<Identifier> categoryOptions { get; set; }

    public CategoryOptionCombination() { }

    public CategoryOptionCombination(string id_, string name_, string categoryComboId, List<string> categoryOptionIds)
    {
      id = id_;
      name = name_;
      categoryCombo = new Identifier(categoryComboId);
      categoryOptions = categoryOptionIds.Select(o => new Identifier(o)).ToList();
    }
  }
}
