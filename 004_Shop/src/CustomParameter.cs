/// <summary>
/// Holds one keyed value as either a double, for int, long, float and double input, or a string for
/// anything else. Value returns the double when one is set and the string otherwise; name and value
/// mirror key and Value.
/// </summary>
public class CustomParameter
{
  public string stringValue;
  public double? doubleValue;

  public string key;

  public CustomParameter()
  {
  }

  /// <summary>
  /// Numbers are kept as doubleValue, anything else as its text.
  /// </summary>
  public CustomParameter(string name, object value)
  {
    key = name;
    if ( value is int || value is long || value is float || value is double )
    {
      doubleValue = System.Convert.ToDouble(value);
    }
    else
    {
      stringValue = value?.ToString();
    }
  }

  public string name => key;

  public object value => Value;

  public object Value {
    get
    {
      if ( doubleValue != null )
      {
        return doubleValue;
      }
      
      return stringValue;
    }
  }
}
