/*
 * Stores one player's roster entry: jersey number, first and last name, a byte position code, and
 * goal and assist counts. The full constructor takes the identity fields and the empty one fills
 * placeholders; both start goals and assists at zero.
 */
namespace HockeyAction.HockeyTeamManagement
{
    public class PlayerInformation
    {
        /// <summary>
        /// Static, so one six-entry array is shared by every instance.
        /// </summary>
        public static string[] gamePositions = { "G", "LD", "RD", "LW", "C", "RW" };

        public int number;
        public string firstName;
        public string lastName;

        public byte position;

        public int goals;
        public int assists;

        public PlayerInformation(int number, string firstName, string lastName, byte position)
        {
            this.number = number;
            this.firstName = firstName;
            this.lastName = lastName;
            this.position = position;
            goals = 0;
            assists = 0;
        }

        public PlayerInformation()
        {
            number = 0;
            firstName = "Unknown";
            lastName = "Unknown";
            position = 0;
            goals = 0;
            assists = 0;
        }
    } //class
} //namespace
