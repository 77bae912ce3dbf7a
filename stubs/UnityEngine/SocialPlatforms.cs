// Stand-in for UnityEngine.SocialPlatforms (Unity engine): the achievement and score a game-center report names.
namespace UnityEngine.SocialPlatforms
{
    public interface IAchievement
    {
        string id { get; }
    }

    public interface IScore
    {
        string leaderboardID { get; }
    }
}
