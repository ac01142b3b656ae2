/// <summary>
/// An offer: as a shop entry (id, name, environment) and as a line of the offer history.
/// </summary>
public class Offer
{
    public Offer()
    {
    }

    public Offer(string id, OfferState state, int minutesLeft, double hoursLeft)
    {
        Id = id;
    }

    public Offer(string id, string name, OfferState state, double minutesLeft, double hoursLeft)
    {
        Id = id;
        Name = name;
    }

    public string Id { get; set; }
    public string Name { get; set; }
    public object Environment { get; set; }
}
