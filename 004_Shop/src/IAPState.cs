/// <summary>
/// State of the no-ads offer: None, or Pressed once the offer was taken up and its time runs.
/// </summary>
public enum IAPState
{
    None,
    Pressed
}
