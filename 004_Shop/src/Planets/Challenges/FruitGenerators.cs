namespace Planets.Challenges
{
    /// <summary>
    /// Makes the scoring objects of a challenge.
    /// </summary>
    public interface IFruitGenerator
    {
    }

    /// <summary>
    /// Changes the points of a scoring object.
    /// </summary>
    public interface IFruitModifier
    {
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
        }
    }

    public static class ChallengeFruitModifiers
    {
        /// <summary>
        /// A modifier that adds extra points to each scoring object.
        /// </summary>
        public static IFruitModifier GetExtraPointsModifier(int extraPoints)
        {
            return new ExtraPointsModifier();
        }

        private class ExtraPointsModifier : IFruitModifier
        {
        }
    }
}
