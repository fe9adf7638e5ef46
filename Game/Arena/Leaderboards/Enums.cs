/*
 * Leaderboard query options: a sort order, a time window, and whether rankings are global or
 * limited to friends.
 */
namespace Arena.Leaderboards
{
    public enum Order
    {
        LargerThen,
        SmallerThen
    }

    public enum TimeScope
    {
        AllTime,
        Week,
        Day
    }

    public enum UserScopeConflicted
    {
        Global,
        Friends
    }
}
