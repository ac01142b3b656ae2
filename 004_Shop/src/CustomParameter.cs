/// <summary>
/// Value prefers the number: a non-null doubleValue wins over stringValue and is returned boxed as
/// a double.
/// </summary>
public class CustomParameter
{
  public string stringValue;
  public double? doubleValue;

  public string key;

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
