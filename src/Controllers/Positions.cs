namespace HockeyAction.Controllers
{
    /// <summary>
    /// The slots of a team's players on the ice; the values match PlayerInformation.gamePositions
    /// and the roster bytes.
    /// </summary>
    public enum Positions
    {
        Goalie = 0,
        LeftDefence = 1,
        RightDefence = 2,
        LeftForward = 3,
        Center = 4,
        RightForward = 5
    }
}
