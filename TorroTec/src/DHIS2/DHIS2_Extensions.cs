/*
 * Models metadata objects for a national health reporting platform as plain classes whose
 * lower-case property names become the JSON keys when Jil serializes them. Objects point at each
 * other only through Identifier, which carries just an id, and the constructors turn ids or whole
 * objects into such references. MetaData gathers one list per object kind, merges each assigned
 * list into what it already holds while skipping ids it already has, and saves or loads the whole
 * set as one JSON file. Options holds run settings that callers reset through Initailize before
 * filling them in.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TorroTec.DHIS2
{
  /// <summary>
  /// Fixed string values for an aggregation type; the setters are private, and instances hold no
  /// state of their own.
  /// </summary>
  public class DataElementAggregationTypes
  {
    public static string None { get; private set; } = "NONE";
    public static string Sum { get; private set; } = "SUM";

    public DataElementAggregationTypes() { }
  }

  /// <summary>
  /// Data set definition; sharing starts as a new Sharing, so every data set carries the default
  /// public access string unless it is replaced.
  /// </summary>
  public class DataSet : IHasUID
  {
    public string id { get; set; }
    public string name { get; set; }
    public string shortName { get; set; }
    public string periodType { get; set; }
    public Identifier categoryCombo { get; set; }
    public List<DataSetElement> dataSetElements { get; set; }
    public List<Identifier> organisationUnits { get; set; }
    public Sharing sharing { get; set; } = new Sharing();

    public DataSet() { }

    public DataSet(string id_, string name_, string shortName_, string periodType_, string categoryComboId
      , List<string> elementIds, List<string> orgUnits)
    {
      id = id_;
      name = name_;
      shortName = shortName_;
      periodType = periodType_;
      categoryCombo = new Identifier(categoryComboId);
      // Must run after id is assigned so that each element's back-reference points at this data
      // set; an empty elementIds gives an empty list, a null one makes Select throw.
      dataSetElements = elementIds.Select(e => new DataSetElement(e, id)).ToList();
      organisationUnits = orgUnits.Select(o => new Identifier(o)).ToList();
    }
  }

  public class DataSetElement
  {
    public Identifier dataElement { get; set; }
    public Identifier dataSet { get; set; }

    public DataSetElement() { }

    public DataSetElement(string dataElementId, string dataSetId)
    {
      dataElement = new Identifier(dataElementId);
      dataSet = new Identifier(dataSetId);
    }
  }

  /// <summary>
  /// Reference to another object by id alone, so a nested link is written as an object with only an
  /// id key.
  /// </summary>
  public class Identifier : IHasUID
  {
    public string id { get; set; }

    public Identifier() { }

    public Identifier(string id_)
    {
      id = id_;
    }
  }

  public class OrganisationUnit : IHasUID
  {
    public string shortName { get; set; }
    public string id { get; set; }
    public string name { get; set; }
    public int level { get; set; }
    public Identifier parent { get; set; }
    public DateTime openingDate { get; set; }

    public OrganisationUnit() { }

    /// <summary>
    /// shortName is copied from name; when openingDate_ is left out, the constant in the attribute
    /// is passed instead.
    /// </summary>
    public OrganisationUnit(string name_, string id_, string parentId, int level_,
      [System.Runtime.InteropServices.Optional, System.Runtime.CompilerServices.DateTimeConstant(624511296000000000L)] DateTime openingDate_)
    {
      shortName = name_;
      name = name_;
      id = id_;
      parent = new Identifier(parentId);
      level = level_;
      openingDate = openingDate_;
    }
  }

  public class MetaData
  {
    /// <summary>
    /// Each getter returns null until its first assignment, and because the JSON options exclude
    /// nulls, a list never assigned is left out of the saved file.
    /// </summary>
    public List<OrganisationUnit> organisationUnits
    {
      get { return _internalOrganisationUnits; }
      set { GenericSet(ref _internalOrganisationUnits, value); }
    }
    public List<DataElement> dataElements
    {
      get { return _internalDataElements; }
      set { GenericSet(ref _internalDataElements, value); }
    }
    public List<Program> programs
    {
      get { return _internalPrograms; }
      set { GenericSet(ref _internalPrograms, value); }
    }
    public List<ProgramStage> programStages
    {
      get { return _internalProgramStages; }
      set { GenericSet(ref _internalProgramStages, value); }
    }
    public List<Category> categories
    {
      get { return _internalCategories; }
      set { GenericSet(ref _internalCategories, value); }
    }
    public List<CategoryOption> categoryOptions
    {
      get { return _internalCategoryOptions; }
      set { GenericSet(ref _internalCategoryOptions, value); }
    }
    public List<CategoryCombination> categoryCombos
    {
      get { return _internalCategoryCombos; }
      set { GenericSet(ref _internalCategoryCombos, value); }
    }
    public List<CategoryOptionCombination> categoryOptionCombos
    {
      get { return _internalCategoryOptionCombos; }
      set { GenericSet(ref _internalCategoryOptionCombos, value); }
    }
    public List<DataSet> dataSets
    {
      get { return _internalDataSets; }
      set { GenericSet(ref _internalDataSets, value); }
    }

    private List<OrganisationUnit> _internalOrganisationUnits;
    private List<DataElement> _internalDataElements;
    private List<Program> _internalPrograms;
    private List<ProgramStage> _internalProgramStages;
    private List<Category> _internalCategories;
    private List<CategoryOption> _internalCategoryOptions;
    private List<CategoryCombination> _internalCategoryCombos;
    private List<CategoryOptionCombination> _internalCategoryOptionCombos;
    private List<DataSet> _internalDataSets;

    public MetaData()
    {
    }

    /// <summary>
    /// The StreamWriter replaces any existing file and writes the whole graph as one JSON line.
    /// </summary>
    public void SaveToFile(string fileName)
    {
      using (var outputFile = new System.IO.StreamWriter(fileName))
      {
        outputFile.WriteLine(Jil.JSON.Serialize(this, MetaData.JsonOptions));
      }
    }

    /// <summary>
    /// Merges rather than replaces: items whose id already appears are skipped, and so are later
    /// duplicates inside newList itself. Example: holding [A] and assigning [A2, B, B2], where A2
    /// shares A's id and B2 shares B's, leaves [A, B]. A null newList throws when enumerated.
    /// </summary>
    private static void GenericSet<T>(ref List<T> internalList, List<T> newList)
      where T : IHasUID
    {
      if (internalList == null)
      {
        internalList = new List<T>();
      }

      foreach (var newItem in newList)
      {
        // A null id is compared as an empty string, so a null id and an empty id count as the same
        // key.
        if (!internalList.Exists(i => (i.id ?? "") == (newItem.id ?? "")))
        {
          internalList.Add(newItem);
        }
      }
    }

    /// <summary>
    /// ISO 8601 dates with null members omitted; the same options are used for saving and loading,
    /// so a saved file reads back with the same layout.
    /// </summary>
    private static Jil.Options JsonOptions { get; set; } = Jil.Options.ISO8601ExcludeNulls;

    /// <summary>
    /// A missing file gives an empty MetaData whose lists are all null rather than raising an
    /// error.
    /// </summary>
    public static MetaData LoadFromFile(string fileName)
    {
      if (System.IO.File.Exists(fileName))
      {
        return Jil.JSON.Deserialize<MetaData>(System.IO.File.ReadAllText(fileName), JsonOptions);
      }
      else
      {
        return new MetaData();
      }
    }
  }

  // CONFIGURATIONS
  public struct Options
  {
    public string ParentOrgUnitID;
    public int ParentOrgUnitLevel;
    public string OutputFileName1;
    public string OutputFileName2;
    public string OutputFileName3;
    public string MetadataFileName;

    /// <summary>
    /// Resets a caller's struct in place through ref; every name becomes an empty string and the
    /// parent level starts at 1.
    /// </summary>
    public static void Initailize(ref Options options_)
    {
      options_.ParentOrgUnitID = string.Empty;
      options_.ParentOrgUnitLevel = 1;
      options_.OutputFileName1 = string.Empty;
      options_.OutputFileName2 = string.Empty;
      options_.OutputFileName3 = string.Empty;
      options_.MetadataFileName = string.Empty;
    }
  }

  public class Program : IHasUID
  {
    public string name { get; set; }
    public string id { get; set; }
    public string shortName { get; set; }
    public string programType { get; set; }
    public List<Identifier> organisationUnits { get; set; }
    public List<Identifier> programStages { get; set; }

    public Program() { }

    /// <summary>
    /// Copies only the ids of the given org units and stages into Identifier references, and uses
    /// the name as the short name too.
    /// </summary>
    public Program(string name_, string id_, string programType_, List<OrganisationUnit> orgUnits
      , List<ProgramStage> programStages_)
    {
      name = name_;
      shortName = name_;
      id = id_;
      programType = programType_;
      organisationUnits = orgUnits.Select(o => new Identifier(o.id)).ToList();
      programStages = programStages_.Select(o => new Identifier(o.id)).ToList();
    }
  }

  public class ProgramStage : IHasUID
  {
    public string name { get; set; }
    public string id { get; set; }
    public Identifier program { get; set; }
    public List<ProgramStageDataElement> programStageDataElements { get; set; }

    public ProgramStage() { }

    /// <summary>
    /// Builds one ProgramStageDataElement per data element, keeping only its id, and links back to
    /// the program through programId.
    /// </summary>
    public ProgramStage(string name_, string programStageId_, string programId, List<DataElement> dataElements)
    {
      name = name_;
      id = programStageId_;
      program = new Identifier(programId);
      programStageDataElements = dataElements.Select(d => new ProgramStageDataElement(d.id)).ToList();
    }
  }

  public class ProgramStageDataElement
  {
    public Identifier dataElement { get; set; }

    public ProgramStageDataElement() { }

    public ProgramStageDataElement(string dataElementId)
    {
      dataElement = new Identifier(dataElementId);
    }
  }

  /// <summary>
  /// Access settings attached to a data set; the public string has a fixed default.
  /// </summary>
  public class Sharing
  {
    public string @public { get; set; } = "rwrw----";
  }
}
