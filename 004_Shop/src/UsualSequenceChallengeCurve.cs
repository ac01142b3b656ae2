/// <summary>
/// A BezieCurve form that BezieControll selects by its exact type.
/// </summary>
public class UsualSequenceChallengeCurve : BezieCurve
{
}
