/*
 * Edits the first team through the EDIT TEAMS menus and checks that the edits survive a save and a
 * restart. Each text entry reads its typed value from Console input. The first harness keeps its
 * save folder. A second harness opened on that folder must load the same values, and RESET TEAMS
 * TO DEFAULT must restore the defaults and delete the save file.
 */
using System;
using System.IO;
using Microsoft.Xna.Framework.Input;
using HockeyAction.HockeyTeamManagement;
using HockeyAction.ScreenManagement;
using HockeyAction.Screens.MenuScreens;
using Xunit;

namespace HockeyAction.Tests
{
    public class EditTeamsTests
    {
        /// <summary>
        /// Replaces Console input with one newline-terminated line, picks the menu entry, then runs
        /// up to 200 frames until the check holds. RunUntil fails the test if it never does. A null
        /// line gives an empty reader, which cancels the entry as described below.
        /// </summary>
        static void Type(GameHarness harness, string entry, string line, Func<bool> applied)
        {
            Console.SetIn(new StringReader(line == null ? string.Empty : line + "\n"));
            harness.Choose(entry);
            harness.RunUntil(applied, 200);
        }

        [Fact]
        public void EditedTeamIsSavedAndLoadedOnTheNextStartAndResetRestoresIt()
        {
            // Declared outside the first using so the second harness can open the same folder
            // after the first game is disposed.
            string saveFolder;
            using (GameHarness harness = new GameHarness())
            {
                saveFolder = harness.SaveFolder;
                harness.ToMainMenu();
                harness.Choose("EDIT TEAMS");
                harness.Choose("Red team (RED)");
                // The checks below read this same object, so they pass only if the editor changes
                // the team in place.
                HockeyTeam team = Program.teamManager.hockeyTeams[0];

                // The typed text is cut to its first 25 characters: "A name longer than twenty" is
                // exactly 25.
                Type(harness, "EDIT TEAM NAME", "A name longer than twenty-five letters", () => team.teamName == "A name longer than twenty");
                // Two typed letters come back as the three characters "IW@".
                Type(harness, "EDIT TEAM ABBREVIATION", "IW", () => team.teamAbbreviation == "IW@");

                // End of input cancels the keyboard, which leaves the value as it was.
                Console.SetIn(new StringReader(string.Empty));
                harness.Choose("EDIT TEAM NAME");
                harness.Frames(20);
                Assert.Equal("A name longer than twenty", team.teamName);

                harness.Choose("EDIT PLAYERS");
                // Enter picks the first player in the list, so player 0 is the one edited.
                harness.Press(Keys.Enter);
                Assert.NotNull(harness.Top<EditPlayerScreen>());
                // 1500 is stored as 999, the largest number the entry keeps.
                Type(harness, "EDIT PLAYER NUMBER", "1500", () => team.players[0].number == 999);
                Type(harness, "EDIT PLAYER LAST NAME", "Lindqvist", () => team.players[0].lastName == "Lindqvist");
                // Two Escapes leave the player screen and then the player list. The 40 frames let
                // them transition off, so Choose finds the team menu as the last MenuScreen.
                harness.Press(Keys.Escape);
                harness.Press(Keys.Escape);
                harness.Frames(40);

                // The first goalie slot gets the third player of the roster.
                harness.Choose("EDIT LINES");
                // Enter opens the first goalie slot. Two Downs move from roster index 0 to 2, and
                // Enter assigns that player.
                harness.Press(Keys.Enter);
                harness.Press(Keys.Down);
                harness.Press(Keys.Down);
                harness.Press(Keys.Enter);
                Assert.Equal(2, team.goalies[0]);
                harness.Press(Keys.Escape);
                harness.Press(Keys.Escape);
                harness.Frames(40);

                // A save file that cannot be written is not reported as saved.
                string saveFile = Path.Combine(saveFolder, "HockeyAction-Teams", "hockeyTeams.sav");
                // A directory at the save file's path makes the write fail. The directory is
                // removed again before the real save.
                Directory.CreateDirectory(saveFile);
                harness.Choose("SAVE TEAMS");
                harness.Frames(10);
                Assert.Null(harness.Top<MessageBoxScreen>());
                Directory.Delete(saveFile);

                harness.Choose("SAVE TEAMS");
                Assert.NotNull(harness.Top<MessageBoxScreen>());
                Assert.True(File.Exists(saveFile));
            }

            // Passing the folder sets the same save directory variable, so this game loads what
            // the first one wrote.
            using (GameHarness harness = new GameHarness(saveFolder))
            {
                harness.ToMainMenu();
                HockeyTeam team = Program.teamManager.hockeyTeams[0];
                Assert.Equal("A name longer than twenty", team.teamName);
                Assert.Equal("IW@", team.teamAbbreviation);
                Assert.Equal(999, team.players[0].number);
                Assert.Equal("Lindqvist", team.players[0].lastName);
                Assert.Equal(2, team.goalies[0]);

                harness.Choose("EDIT TEAMS");
                harness.Choose("RESET TEAMS TO DEFAULT");
                Assert.Equal("Red team", Program.teamManager.hockeyTeams[0].teamName);
                Assert.Equal(0, Program.teamManager.hockeyTeams[0].goalies[0]);
                Assert.False(File.Exists(Path.Combine(saveFolder, "HockeyAction-Teams", "hockeyTeams.sav")));
            }
        }
    }
}
