/*
 * Each OnAnnouncerGoal event from FootballGoal adds 1/GoalValue; with GoalValue 3, three goals
 * complete the mission.
 */
using Profile;

public class ScoreNGoalsMission : BaseMission
{
    private void Start()
    {
        FootballGoal.OnAnnouncerGoal += FootballGoalOnAnnouncerGoal;
    }

    private void FootballGoalOnAnnouncerGoal()
    {
        Progress += 1f / GoalValue;
    }

    private void OnDestroy()
    {
        FootballGoal.OnAnnouncerGoal -= FootballGoalOnAnnouncerGoal;
    }
}
