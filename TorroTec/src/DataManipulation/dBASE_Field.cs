/*
 * Column description holding a CLR type plus string length, decimal precision and scale, each 0
 * where it does not apply; it is set only in the constructor.
 */
namespace TorroTec.DataManipulation
{
  public class dBASE_Field
  {
    public System.Type FieldType { get; private set; }
    public long MaxStringLength { get; private set; }
    public long DecimalPrecision { get; private set; }
    public long DecimalScale { get; private set; }

    public dBASE_Field(System.Type t, long maxStringLength_, long decimalPrecision_, long decimalScale_)
    {
      FieldType = t;
      MaxStringLength = maxStringLength_;
      DecimalPrecision = decimalPrecision_;
      DecimalScale = decimalScale_;
    }

    public dBASE_Field(System.Type t, long maxStringLength_) : this(t, maxStringLength_, 0, 0) { }
  }
}
