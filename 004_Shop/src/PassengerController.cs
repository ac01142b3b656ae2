/// <summary>
/// The stage the passengers of a level head for (nothing reads it).
/// </summary>
public class PassengerController
{
    public static PassengerController Instance { get; } = new PassengerController();

    public void SetPassengersTarget(int stageIndex) { }
}

/// <summary>
/// The stages completed behind walls (nothing reads them).
/// </summary>
public class WalledPassengersController
{
    public static WalledPassengersController Instance { get; } = new WalledPassengersController();

    public void StageCompleted() { }
}
