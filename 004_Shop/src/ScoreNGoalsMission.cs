using Profile;

public class ScoreNGoalsMission : BaseMission
{
    private void Start()
    {
        EventHolder.Get.OnGoalAnnouncedEventHandler += FootballGoalOnAnnouncerGoal;
    }

    private void FootballGoalOnAnnouncerGoal()
    {
        // Each goal announcement adds one goal's share of the target.
        Progress += 1f / GoalValue;
    }

    private void OnDestroy()
    {
        EventHolder.Get.OnGoalAnnouncedEventHandler -= FootballGoalOnAnnouncerGoal;
    }
}
