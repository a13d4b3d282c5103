/*
 * Pairs a player index byte with a home-team flag, both public fields set by the constructor.
 */
namespace HockeyAction.Models.HockeyPucks
{
    public class PuckHolderInformation
    {
        public byte playerIndex;
        public bool isHomeTeam;

        public PuckHolderInformation(byte playerIndex, bool isHomeTeam)
        {
            this.playerIndex = playerIndex;
            this.isHomeTeam = isHomeTeam;
        }
    }
}
