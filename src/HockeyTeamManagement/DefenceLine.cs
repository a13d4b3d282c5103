/*
 * Holds a defence pairing as two byte values, left and right, which the constructor sets and
 * callers can later overwrite directly.
 */
namespace HockeyAction.HockeyTeamManagement
{
    public class DefenceLine
    {
        #region Fields

        public byte leftDefence;
        public byte rightDefence;

        #endregion

        #region Constructor

        public DefenceLine(byte leftDefence, byte rightDefence)
        {
            this.leftDefence = leftDefence;
            this.rightDefence = rightDefence;
        }

        #endregion
    }
}
