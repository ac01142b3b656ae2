/// <summary>
/// An offer: as a shop entry (id, name, environment) and as a line of the offer history (its
/// state and the time left when it was taken).
/// </summary>
public class Offer
{
    public Offer()
    {
    }

    public Offer(string id, OfferState state, int minutesLeft, double hoursLeft)
    {
        Id = id;
        State = state;
        MinutesLeft = minutesLeft;
        HoursLeft = hoursLeft;
    }

    public Offer(string id, string name, OfferState state, double minutesLeft, double hoursLeft)
    {
        Id = id;
        Name = name;
        State = state;
        MinutesLeft = minutesLeft;
        HoursLeft = hoursLeft;
    }

    public string Id { get; set; }
    public string Name { get; set; }
    public object Environment { get; set; }
    public OfferState State { get; }
    public double MinutesLeft { get; }
    public double HoursLeft { get; }
}
