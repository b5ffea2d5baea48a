/*
 * The one member every metadata object with its own identity shares: the eleven-character UID
 * that other objects point at through Identifier, and that MetaData compares when it merges a
 * newly assigned list into the one it already holds.
 */
namespace TorroTec.DHIS2
{
  /// <summary>
  /// A metadata object that carries a UID.
  /// </summary>
  public interface IHasUID
  {
    /// <summary>
    /// The object's UID; MetaData treats two objects with the same id as the same object.
    /// </summary>
    string id { get; }
  }
}
