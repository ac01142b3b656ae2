namespace Planets.Challenges
{
    /// <summary>
    /// Makes the scoring objects of a challenge.
    /// </summary>
    public interface IFruitGenerator
    {
        IFruitModifier Modifier { get; }
    }

    /// <summary>
    /// Changes the points of a scoring object.
    /// </summary>
    public interface IFruitModifier
    {
        int ExtraPoints { get; }
    }

    public class FruitGeneratorManager
    {
    }

    /// <summary>
    /// A generator of plain scoring objects with a modifier.
    /// </summary>
    public class BasePointsFruitGenerator : IFruitGenerator
    {
        public BasePointsFruitGenerator(IFruitModifier modifier)
        {
            Modifier = modifier;
        }

        public IFruitModifier Modifier { get; }
    }

    public static class ChallengeFruitModifiers
    {
        public static IFruitModifier GetExtraPointsModifier(int extraPoints)
        {
            return new ExtraPointsModifier(extraPoints);
        }

        private class ExtraPointsModifier : IFruitModifier
        {
            public ExtraPointsModifier(int extraPoints)
            {
                ExtraPoints = extraPoints;
            }

            public int ExtraPoints { get; }
        }
    }
}
