using UnityEngine;

public class CompleteNLevelsMission : BaseMission
{
    private void Start()
    {
        LevelManager.OnLevelCompleted += LevelManagerOnLevelCompleted;
    }

    private void OnDestroy()
    {
        LevelManager.OnLevelCompleted -= LevelManagerOnLevelCompleted;
    }

    private void LevelManagerOnLevelCompleted(LevelType type)
    {
        // Every completed level is a win. With GoalValue 5, five wins bring Progress to 1.
        Progress += 1f / GoalValue;
    }

}
