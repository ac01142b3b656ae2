/// <summary>
/// Remembers the stage the passengers of a level head for.
/// </summary>
public class PassengerController
{
    public static PassengerController Instance { get; } = new PassengerController();

    public int TargetStageIndex { get; private set; } = -1;

    public void SetPassengersTarget(int stageIndex) => TargetStageIndex = stageIndex;
}

/// <summary>
/// Counts the stages completed behind walls.
/// </summary>
public class WalledPassengersController
{
    public static WalledPassengersController Instance { get; } = new WalledPassengersController();

    public int CompletedStagesCount { get; private set; }

    public void StageCompleted() => CompletedStagesCount++;
}
