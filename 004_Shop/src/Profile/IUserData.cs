/*
 * The player's name plus the ids of the chosen skin and ball.
 */
namespace Profile
{
public interface IUserData
{
    string Name { get; set; }
    string SkinId { get; set; }
    string BallId { get; set; }
}
}
