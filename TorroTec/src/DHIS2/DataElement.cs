/*
 * A data element of the metadata file: one reported value, either an event value of a listing
 * program (tracker domain) or an aggregate count of a data set. Like the classes in
 * DHIS2_Extensions.cs, its lower-case property names are the JSON keys, and its category
 * combination is written as a reference holding only the id.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TorroTec.DHIS2
{
  /// <summary>
  /// Data element definition; shortName is copied from name, and an empty category combination id
  /// leaves categoryCombo out, so the platform's default combination applies.
  /// </summary>
  public class DataElement : IHasUID
  {
    /// <summary>The data element's UID.</summary>
    public string id { get; set; }
    /// <summary>The data element's name.</summary>
    public string name { get; set; }
    /// <summary>The data element's short name, the same as its name.</summary>
    public string shortName { get; set; }
    /// <summary>The data element's code.</summary>
    public string code { get; set; }
    /// <summary>A DataElementAggregationTypes string.</summary>
    public string aggregationType { get; set; }
    /// <summary>A DataElementDomainTypes string.</summary>
    public string domainType { get; set; }
    /// <summary>A DataElementValueTypes string.</summary>
    public string valueType { get; set; }
    /// <summary>Reference to the category combination; null for the default one.</summary>
    public Identifier categoryCombo { get; set; }

    /// <summary>An empty data element, for the JSON reader.</summary>
    public DataElement() { }

    /// <summary>
    /// Takes the aggregation, domain and value types as the strings of DataElementAggregationTypes,
    /// DataElementDomainTypes and DataElementValueTypes.
    /// </summary>
    public DataElement(string id_, string name_, string code_, string aggregationType_, string domainType_
      , string valueType_, string categoryComboId)
    {
      id = id_;
      name = name_;
      shortName = name_;
      code = code_;
      aggregationType = aggregationType_;
      domainType = domainType_;
      valueType = valueType_;
      categoryCombo = string.IsNullOrEmpty(categoryComboId) ? null : new Identifier(categoryComboId);
    }
  }
}
