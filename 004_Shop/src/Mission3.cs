/// <summary>
/// A mission of the other game's set; its goal is the mission's goal value.
/// </summary>
public class Mission3 : BaseMission
{
    public int MissionGoal => GoalValue;
}
