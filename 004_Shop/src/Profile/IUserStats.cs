/*
 * Holds the player's total score as a settable long.
 */
namespace Profile
{
public interface IUserStats
{
    long TotalScore { get; set; }
}
}
