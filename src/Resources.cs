/*
 * Holds the fixed display strings as compile-time constants, so each use copies the same wording
 * into the menus and message boxes that show it. Most upper-case values label menu lines or
 * screens, and the sentence-case ones are message texts.
 */
namespace HockeyAction
{
    /// <summary>
    /// The texts the menus and message boxes show.
    /// </summary>
    public static class Resources
    {
        public const string Back = "BACK";
        public const string ChangeGoalie = "CHANGE GOALIE";
        public const string ConfirmExitSample = "Are you sure you want to exit the game?";
        /// <summary>
        /// The \n breaks split the text into lines, which SpriteFont.MeasureString counts, so a
        /// MessageBoxScreen showing this text sizes its background to all three lines plus any
        /// usage lines it appends.
        /// </summary>
        public const string ConfirmForceStartGame = "Not every player is ready.\nStart the game anyway?";
        public const string ConfirmSelectStorageDevice = "No storage device is selected.\nTeams can't be loaded or saved without one.\nSelect a storage device now?";
        public const string ConfirmSignIn = "You must be signed in to Xbox LIVE\nto unlock this game.\nSign in now?";
        public const string CreateSession = "CREATE SESSION";
        public const string Credits = "CREDITS";
        public const string EditTeams = "EDIT TEAMS";
        public const string EndSession = "END SESSION";
        public const string Exit = "EXIT";
        public const string FindSessions = "FIND SESSIONS";
        public const string GamePadControl = "GAMEPAD CONTROL";
        public const string LeaveSession = "LEAVE SESSION";
        public const string LiveUnranked = "LIVE UNRANKED";
        public const string Loading = "LOADING";
        public const string NetworkBusy = "NETWORKING...";
        public const string NetworkMatch = "NETWORK MATCH";
        public const string NoSessionsFound = "No sessions were found.";
        public const string Options = "OPTIONS";
        public const string Paused = "PAUSED";
        public const string QuickMatch = "QUICK MATCH";
        public const string ResumeGame = "RESUME GAME";
        public const string ReturnToLobby = "RETURN TO LOBBY";
        public const string SaveWasSuccessfull = "The teams were saved.";
        public const string SystemLink = "SYSTEM LINK";
    }
}
