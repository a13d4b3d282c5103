/*
 * Builds the fixed set of eight teams once, when the constructor runs with a ContentManager. Each
 * team block fills a fresh 18-slot players array and three defence and three forward lines, whose
 * entries are slot indexes into that array. It then loads the home and away jersey textures and
 * stores everything as a HockeyTeam at a fixed position in hockeyTeams. Every block uses the same
 * slot and line layout, so HockeyTeam's index-based lookups behave the same for any team. Only
 * names, numbers, abbreviations and texture paths differ between teams.
 */
using Microsoft.Xna.Framework.Content;

namespace HockeyAction.HockeyTeamManagement
{
    /// <summary>
    /// Owns the whole team list. Nothing is added or removed after construction; callers pick a
    /// team by its index in hockeyTeams.
    /// </summary>
    public class HockeyTeamManager
    {
        /// <summary>
        /// Team slots 0 to 7 in construction order: 0 Red, 1 Blue, 2 Green, 3 Black, 4 Yellow, 5
        /// Orange, 6 Purple, 7 Aqua. Every slot is filled before the constructor returns, and an
        /// index of 8 or more throws IndexOutOfRangeException.
        /// </summary>
        public HockeyTeam[] hockeyTeams;

        /// <summary>
        /// All loading happens synchronously here: sixteen Load calls, two jerseys per team. If any
        /// asset fails to load, Load throws and construction stops, so no partly built manager is
        /// handed back.
        /// </summary>
        public HockeyTeamManager(ContentManager content)
        {
            // The length must match the number of team blocks below. Adding a ninth team means
            // enlarging this array, because assigning hockeyTeams[8] would throw.
            hockeyTeams = new HockeyTeam[8];
            // Every team block fills players in the same slot layout, by the position byte that
            // indexes PlayerInformation.gamePositions: 0-2 goalies, 3-5 left and 6-8 right
            // defencemen, 9-11 left wingers, 12-14 centres, 15-17 right wingers.
            PlayerInformation[] players = new PlayerInformation[18];
            // Three lines per team, so any defence line index a caller passes to HockeyTeam must
            // be 0, 1 or 2.
            DefenceLine[] defenceLines = new DefenceLine[3];
            // Also three lines, so forward line indexes passed to HockeyTeam must likewise be 0 to
            // 2.
            ForwardLine[] forwardLines = new ForwardLine[3];

            ///////////////////////
            ///   RED TEAM
            ///////////////////////
            // Defencemen
            players[0] = new PlayerInformation(1,"Kenneth","Ward",0); //NOTE: last parameter = playingPosition
            // The first argument is the jersey number that GetPlayerNumberAndName prints, not the
            // slot. Slot 1 here holds number 2, so it is shown as "2. " followed by the names.
            players[1] = new PlayerInformation(2, "Richard", "Henry", 0);
            players[2] = new PlayerInformation(3, "Archie", "Ross", 0);
            // Left wingers
            players[3] = new PlayerInformation(4, "Alexander", "Kelly", 1);
            // The position byte is the slot divided by three, rounded down: slot 4 gives 1, slot
            // 13 gives 4 and slot 17 gives 5. Keeping each group of three together preserves that
            // rule.
            players[4] = new PlayerInformation(5, "Raymond", "Hunt", 1);
            players[5] = new PlayerInformation(6, "Ivan", "Holcombe", 1);
            // Center forwards
            players[6] = new PlayerInformation(7, "Todd", "Webster", 2);
            // Slots 6 to 8 appear only as the second argument of a defence line, paired one-to-one
            // with slots 3 to 5. Slot 7 goes with slot 4 in defenceLines[1].
            players[7] = new PlayerInformation(8, "Patrick", "Delgado", 2);
            players[8] = new PlayerInformation(9, "Jimmy", "Cleary", 2);
            // Right wingers
            players[9] = new PlayerInformation(10, "Jose", "Gilmore", 3);
            // Slots 9 to 11 are the first argument of each forward line; slot 10 opens
            // forwardLines[1].
            players[10] = new PlayerInformation(11, "Jerry", "Cabe", 3);
            players[11] = new PlayerInformation(12, "Louis", "Bicknell", 3);
            // Defencemen again ;)
            players[12] = new PlayerInformation(13, "Clarence", "Robertson", 4);
            // Slots 12 to 14 are the middle argument of each forward line; slot 13 sits in
            // forwardLines[1].
            players[13] = new PlayerInformation(14, "Mark", "Fulton", 4);
            players[14] = new PlayerInformation(15, "Anthony", "Navarro", 4);
            // Goalies
            players[15] = new PlayerInformation(16, "Herman", "Valentine", 5);
            // Slots 15 to 17 are the last argument of each forward line; slot 16 belongs to
            // forwardLines[1].
            players[16] = new PlayerInformation(17, "Clint", "Ratliff", 5);
            // Slots 0 to 2 belong to no line. Only HockeyTeam.goalies, which defaults to 0 and 1,
            // points at any of them.
            players[17] = new PlayerInformation(18, "Edward", "Marlow", 5);
            // DEFENCE LINES
            defenceLines[0] = new DefenceLine(3, 6);
            defenceLines[1] = new DefenceLine(4, 7);
            defenceLines[2] = new DefenceLine(5, 8);
            // FORWARD LINES
            forwardLines[0] = new ForwardLine(9, 12, 15);
            forwardLines[1] = new ForwardLine(10, 13, 16);
            forwardLines[2] = new ForwardLine(11, 14, 17);
            // RED TEAM FINAL
            hockeyTeams[0] = new HockeyTeam
                (
                "Red team",
                "RED",
                "HockeyTeamTextures/RedTeam/",
                content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("HockeyTeamTextures/RedTeam/HomeJersey"),
                content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("HockeyTeamTextures/RedTeam/AwayJersey"),
                players,
                defenceLines,
                forwardLines
                );


            ///////////////////////
            ///   Blue TEAM
            ///////////////////////
            // Defencemen
            players = new PlayerInformation[18];
            // Fresh arrays are needed for every team, including the players array just above.
            // HockeyTeam keeps the arrays it is given, so writing the next roster into the Red
            // arrays would overwrite the Red team's players and lines too.
            defenceLines = new DefenceLine[3];
            forwardLines = new ForwardLine[3];
            // Blue numbers run from 20 to 37 in slot order, so each number is the slot plus 20:
            // slot 9 carries number 29.
            players[0] = new PlayerInformation(20, "Ted", "Holmqvist", 0); //NOTE: last parameter = playingPosition
            players[1] = new PlayerInformation(21, "Bulat", "Artemiev", 0);
            players[2] = new PlayerInformation(22, "Marco", "Metsala", 0);
            // Left wingers
            players[3] = new PlayerInformation(23, "Dan", "Nedved", 1);
            players[4] = new PlayerInformation(24, "Peter", "Puikkonen", 1);
            players[5] = new PlayerInformation(25, "Kenneth", "Maldonado", 1);
            // Center forwards
            players[6] = new PlayerInformation(26, "Igor", "Bykov", 2);
            players[7] = new PlayerInformation(27, "Riku", "Tuukkanen", 2);
            players[8] = new PlayerInformation(28, "Brett", "Shubin", 2);
            // Right wingers
            players[9] = new PlayerInformation(29, "Milton", "Lundgren", 3);
            // The position byte follows the same slot / 3 rule as the Red block; slot 10 gives 3.
            players[10] = new PlayerInformation(30, "Savely", "Gavrilov", 3);
            players[11] = new PlayerInformation(31, "Simon", "Bowden", 3);
            // Defencemen again ;)
            players[12] = new PlayerInformation(32, "Viljo", "Liikanen", 4);
            players[13] = new PlayerInformation(33, "Gary", "Chandler", 4);
            players[14] = new PlayerInformation(34, "Ian", "Stowe", 4);
            // Goalies
            players[15] = new PlayerInformation(35, "Larry", "Breit", 5); 
            players[16] = new PlayerInformation(36, "Ronald", "Walker", 5);
            players[17] = new PlayerInformation(37, "Clayton", "McClendon", 5);
            // DEFENCE LINES
            defenceLines[0] = new DefenceLine(3, 6);
            // The defence lines match the Red block exactly, so the slot meanings HockeyTeam
            // relies on do not depend on which team is selected.
            defenceLines[1] = new DefenceLine(4, 7);
            defenceLines[2] = new DefenceLine(5, 8);
            // FORWARD LINES
            forwardLines[0] = new ForwardLine(9, 12, 15);
            // Forward lines are likewise the same slot triples as the Red block: 9, 12, 15 up to
            // 11, 14, 17.
            forwardLines[1] = new ForwardLine(10, 13, 16);
            forwardLines[2] = new ForwardLine(11, 14, 17);
            // Blue TEAM FINAL
            hockeyTeams[1] = new HockeyTeam
                ( 
                "Blue team",
                "BLU",
                "HockeyTeamTextures/BlueTeam/",
                content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("HockeyTeamTextures/BlueTeam/HomeJersey"),
                content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("HockeyTeamTextures/BlueTeam/AwayJersey"),
                players,
                defenceLines,
                forwardLines
                );

            ///////////////////////
            ///   Green TEAM
            ///////////////////////
            // Defencemen
            players = new PlayerInformation[18];
            // Replaced again for the same reason as before the Blue block, because the Blue
            // HockeyTeam still refers to the previous arrays.
            defenceLines = new DefenceLine[3];
            forwardLines = new ForwardLine[3];
            // From here on, numbers are not tied to slots. This team uses 1, 2, 3, 10 to 15, 22,
            // 24, 26, 20, 30, 40, 23, 25 and 29, each once. A number therefore cannot be turned
            // back into a slot by arithmetic, so code that needs the slot must keep the index
            // itself.
            players[0] = new PlayerInformation(1, "Tyreek", "Fontaine", 0); //NOTE: last parameter = playingPosition
            players[1] = new PlayerInformation(2, "Verner", "Scotti", 0);
            players[2] = new PlayerInformation(3, "Aarne", "Cousineau", 0);
            // Left wingers
            players[3] = new PlayerInformation(10, "Montgomery", "Ryers", 1);
            players[4] = new PlayerInformation(11, "Raynard", "Stanek", 1);
            players[5] = new PlayerInformation(12, "Hammond", "Pocock", 1);
            // Center forwards
            players[6] = new PlayerInformation(13, "Fedot", "Bone", 2);
            players[7] = new PlayerInformation(14, "Arsenio", "Bartram", 2);
            players[8] = new PlayerInformation(15, "Mitya", "Baggi", 2);
            // Right wingers
            players[9] = new PlayerInformation(22, "Isidro", "Nannini", 3);
            players[10] = new PlayerInformation(24, "Cornelio", "Royle", 3);
            players[11] = new PlayerInformation(26, "Sylvestre", "Nixon", 3);
            // Defencemen again ;)
            players[12] = new PlayerInformation(20, "Gianluigi", "Timberlake", 4);
            players[13] = new PlayerInformation(30, "Sammie", "Stenberg", 4);
            players[14] = new PlayerInformation(40, "Yuri", "Armistead", 4);
            // Goalies
            players[15] = new PlayerInformation(23, "Eugenio", "Eaton", 5);
            players[16] = new PlayerInformation(25, "Sheridan", "Czajkowski", 5);
            players[17] = new PlayerInformation(29, "Read", "Scriven", 5);
            // DEFENCE LINES
            defenceLines[0] = new DefenceLine(3, 6);
            defenceLines[1] = new DefenceLine(4, 7);
            defenceLines[2] = new DefenceLine(5, 8);
            // FORWARD LINES
            forwardLines[0] = new ForwardLine(9, 12, 15);
            forwardLines[1] = new ForwardLine(10, 13, 16);
            forwardLines[2] = new ForwardLine(11, 14, 17);
            // Green TEAM FINAL
            hockeyTeams[2] = new HockeyTeam
                (
                "Green team",
                "GRE",
                "HockeyTeamTextures/GreenTeam/",
                content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("HockeyTeamTextures/GreenTeam/HomeJersey"),
                content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("HockeyTeamTextures/GreenTeam/AwayJersey"),
                players,
                defenceLines,
                forwardLines
                );

            ///////////////////////
            ///   Black TEAM
            ///////////////////////
            // Defencemen
            players = new PlayerInformation[18];
            // New arrays again before the Black block is written, leaving the Green team's arrays
            // untouched.
            defenceLines = new DefenceLine[3];
            forwardLines = new ForwardLine[3];
            // Black reuses the Green number set slot for slot. Repeats across teams do not clash
            // in GetPlayerNumberAndName, because it reads only the players array of the team it is
            // called on.
            players[0] = new PlayerInformation(1, "Harald", "Jonsson", 0); //NOTE: last parameter = playingPosition
            players[1] = new PlayerInformation(2, "Gunnleif", "Fallet", 0);
            players[2] = new PlayerInformation(3, "Nathan", "Roberts", 0);
            // Left wingers
            players[3] = new PlayerInformation(10, "Lucas", "Busch", 1);
            players[4] = new PlayerInformation(11, "Thorsten", "Dreher", 1);
            players[5] = new PlayerInformation(12, "Inghart", "Meier", 1);
            // Center forwards
            players[6] = new PlayerInformation(13, "Jamie", "Burrows", 2);
            players[7] = new PlayerInformation(14, "Heikki", "Keskitalo", 2);
            players[8] = new PlayerInformation(15, "Michal", "Rutkowski", 2);
            // Right wingers
            players[9] = new PlayerInformation(22, "Milan", "Marek", 3);
            players[10] = new PlayerInformation(24, "Mike", "Olsen", 3);
            players[11] = new PlayerInformation(26, "Pavel", "Kropik", 3);
            // Defencemen again ;)
            players[12] = new PlayerInformation(20, "Bent", "Lassen", 4);
            players[13] = new PlayerInformation(30, "Michael", "Schmitz", 4);
            players[14] = new PlayerInformation(40, "Petr", "Svoboda", 4);
            // Goalies
            players[15] = new PlayerInformation(23, "Matias", "Hassi", 5);
            players[16] = new PlayerInformation(25, "Ruggero", "Gallo", 5);
            players[17] = new PlayerInformation(29, "Alvisio", "Baresi", 5);
            // DEFENCE LINES
            defenceLines[0] = new DefenceLine(3, 6);
            defenceLines[1] = new DefenceLine(4, 7);
            defenceLines[2] = new DefenceLine(5, 8);
            // FORWARD LINES
            forwardLines[0] = new ForwardLine(9, 12, 15);
            forwardLines[1] = new ForwardLine(10, 13, 16);
            forwardLines[2] = new ForwardLine(11, 14, 17);
            // Black TEAM FINAL
            hockeyTeams[3] = new HockeyTeam
                (
                "Black team",
                "BLA",
                "HockeyTeamTextures/BlackTeam/",
                content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("HockeyTeamTextures/BlackTeam/HomeJersey"),
                content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("HockeyTeamTextures/BlackTeam/AwayJersey"),
                players,
                defenceLines,
                forwardLines
                );

            ///////////////////////
            ///   Yellow TEAM
            ///////////////////////
            // Defencemen
            players = new PlayerInformation[18];
            // Fresh arrays for Yellow, so the Black HockeyTeam keeps its own roster and lines.
            defenceLines = new DefenceLine[3];
            forwardLines = new ForwardLine[3];
            // Yellow follows the same template: 18 slots, position byte slot / 3 and the same six
            // line constructors. Only the names, abbreviation and texture paths change.
            players[0] = new PlayerInformation(1, "Mark", "Sundstrom", 0); //NOTE: last parameter = playingPosition
            players[1] = new PlayerInformation(2, "Morgan", "Tomlinson", 0);
            players[2] = new PlayerInformation(3, "Prisco", "Longo", 0);
            // Left wingers
            players[3] = new PlayerInformation(10, "Eberhard", "Akram", 1);
            players[4] = new PlayerInformation(11, "Nathan", "Pokrovsky", 1);
            players[5] = new PlayerInformation(12, "Alexander", "Lauridsen", 1);
            // Center forwards
            players[6] = new PlayerInformation(13, "Jan", "Sevcik", 2);
            players[7] = new PlayerInformation(14, "Michael", "Tikhonov", 2);
            players[8] = new PlayerInformation(15, "Tyko", "Nieminen", 2);
            // Right wingers
            players[9] = new PlayerInformation(22, "Trofim", "Voronov", 3);
            players[10] = new PlayerInformation(24, "Serafino", "Lombardo", 3);
            players[11] = new PlayerInformation(26, "Wlodzislaw", "Sokolowski", 3);
            // Defencemen again ;)
            players[12] = new PlayerInformation(20, "Mohamed", "Mikkelsen", 4);
            players[13] = new PlayerInformation(30, "Risto", "Okkonen", 4);
            players[14] = new PlayerInformation(40, "Jaroslav", "Petrak", 4);
            // Goalies
            players[15] = new PlayerInformation(23, "Jukka", "Nurminen", 5);
            players[16] = new PlayerInformation(25, "Michal", "Kraus", 5);
            players[17] = new PlayerInformation(29, "Tomas", "Svensson", 5);
            // DEFENCE LINES
            defenceLines[0] = new DefenceLine(3, 6);
            defenceLines[1] = new DefenceLine(4, 7);
            defenceLines[2] = new DefenceLine(5, 8);
            // FORWARD LINES
            forwardLines[0] = new ForwardLine(9, 12, 15);
            forwardLines[1] = new ForwardLine(10, 13, 16);
            forwardLines[2] = new ForwardLine(11, 14, 17);
            // Yellow TEAM FINAL
            hockeyTeams[4] = new HockeyTeam
                (
                "Yellow team",
                "YEL",
                "HockeyTeamTextures/YellowTeam/",
                content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("HockeyTeamTextures/YellowTeam/HomeJersey"),
                content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("HockeyTeamTextures/YellowTeam/AwayJersey"),
                players,
                defenceLines,
                forwardLines
                );

            ///////////////////////
            ///   Orange TEAM
            ///////////////////////
            // Defencemen
            players = new PlayerInformation[18];
            // Fresh arrays for Orange, for the same sharing reason as the earlier blocks.
            defenceLines = new DefenceLine[3];
            forwardLines = new ForwardLine[3];
            players[0] = new PlayerInformation(1, "Lucas", "Richardson", 0); //NOTE: last parameter = playingPosition
            players[1] = new PlayerInformation(2, "Vaclav", "Marik", 0);
            players[2] = new PlayerInformation(3, "Christoffer", "Iversen", 0);
            // Left wingers
            players[3] = new PlayerInformation(10, "Anthony", "Macdonald", 1);
            players[4] = new PlayerInformation(11, "Dawid", "Pawlak", 1);
            players[5] = new PlayerInformation(12, "Philipp", "Krueger", 1);
            // Center forwards
            players[6] = new PlayerInformation(13, "Gaudenzio", "Iadanza", 2);
            // The number here, 14, is printed as "14. " plus the names, while the player's slot is
            // 7.
            players[7] = new PlayerInformation(14, "Tyler", "Sykes", 2);
            players[8] = new PlayerInformation(15, "Franco", "Ferri", 2);
            // Right wingers
            players[9] = new PlayerInformation(22, "Dominik", "Kucharski", 3);
            players[10] = new PlayerInformation(24, "Travis", "Groce", 3);
            players[11] = new PlayerInformation(26, "Bratumil", "Adamczyk", 3);
            // Defencemen again ;)
            players[12] = new PlayerInformation(20, "Leonard", "Smith", 4);
            players[13] = new PlayerInformation(30, "Stepan", "Gerasimov", 4);
            // The last name field can hold a space; GetPlayerNumberAndName just inserts it as
            // given between the first name and the number prefix.
            players[14] = new PlayerInformation(40, "Natalino", "Li Fonti", 4);
            // Goalies
            players[15] = new PlayerInformation(23, "Dennis", "Ebersbacher", 5);
            players[16] = new PlayerInformation(25, "Ian", "Glazkov", 5);
            players[17] = new PlayerInformation(29, "Jari", "Niinimaa", 5);
            // DEFENCE LINES
            defenceLines[0] = new DefenceLine(3, 6);
            defenceLines[1] = new DefenceLine(4, 7);
            defenceLines[2] = new DefenceLine(5, 8);
            // FORWARD LINES
            forwardLines[0] = new ForwardLine(9, 12, 15);
            forwardLines[1] = new ForwardLine(10, 13, 16);
            forwardLines[2] = new ForwardLine(11, 14, 17);
            // Orange TEAM FINAL
            hockeyTeams[5] = new HockeyTeam
                (
                "Orange team",
                "ORA",
                "HockeyTeamTextures/OrangeTeam/",
                content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("HockeyTeamTextures/OrangeTeam/HomeJersey"),
                content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("HockeyTeamTextures/OrangeTeam/AwayJersey"),
                players,
                defenceLines,
                forwardLines
                );

            ///////////////////////
            ///   Purple TEAM
            ///////////////////////
            // Defencemen
            players = new PlayerInformation[18];
            // Fresh arrays for Purple; the Orange HockeyTeam keeps the previous ones.
            defenceLines = new DefenceLine[3];
            forwardLines = new ForwardLine[3];
            players[0] = new PlayerInformation(1, "Fabrizio", "Milani", 0); //NOTE: last parameter = playingPosition
            players[1] = new PlayerInformation(2, "Michael", "Wilkins", 0);
            players[2] = new PlayerInformation(3, "Viktor", "Sandstrom", 0);
            // Left wingers
            players[3] = new PlayerInformation(10, "Henryk", "Tomaszewski", 1);
            players[4] = new PlayerInformation(11, "Seppo", "Helenius", 1);
            players[5] = new PlayerInformation(12, "Theodore", "Berg", 1);
            // Center forwards
            players[6] = new PlayerInformation(13, "Janne", "Hannula", 2);
            players[7] = new PlayerInformation(14, "Luis", "Turner", 2);
            players[8] = new PlayerInformation(15, "Alessandro", "Piccio", 2);
            // Right wingers
            players[9] = new PlayerInformation(22, "Nicephorus", "Tikhonov", 3);
            players[10] = new PlayerInformation(24, "Vetle", "Malmedal", 3);
            players[11] = new PlayerInformation(26, "Jacob", "Johnsen", 3);
            // Defencemen again ;)
            players[12] = new PlayerInformation(20, "Thomas", "Edwards", 4);
            players[13] = new PlayerInformation(30, "Joakim", "Jonasson", 4);
            players[14] = new PlayerInformation(40, "Ingolf", "Nessa", 4);
            // Goalies
            players[15] = new PlayerInformation(23, "Tim", "Abend", 5);
            players[16] = new PlayerInformation(25, "Lucas", "Hirsch", 5);
            players[17] = new PlayerInformation(29, "Alexander", "Johansen", 5);
            // DEFENCE LINES
            defenceLines[0] = new DefenceLine(3, 6);
            defenceLines[1] = new DefenceLine(4, 7);
            defenceLines[2] = new DefenceLine(5, 8);
            // FORWARD LINES
            forwardLines[0] = new ForwardLine(9, 12, 15);
            forwardLines[1] = new ForwardLine(10, 13, 16);
            forwardLines[2] = new ForwardLine(11, 14, 17);
            // Purple TEAM FINAL
            hockeyTeams[6] = new HockeyTeam
                (
                "Purple team",
                "PUR",
                "HockeyTeamTextures/PurpleTeam/",
                content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("HockeyTeamTextures/PurpleTeam/HomeJersey"),
                content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("HockeyTeamTextures/PurpleTeam/AwayJersey"),
                players,
                defenceLines,
                forwardLines
                );

            ///////////////////////
            ///   Aqua TEAM
            ///////////////////////
            // Defencemen
            players = new PlayerInformation[18];
            // Fresh arrays for Aqua, the final block. After it, all eight hockeyTeams slots are
            // set and the constructor returns.
            defenceLines = new DefenceLine[3];
            forwardLines = new ForwardLine[3];
            players[0] = new PlayerInformation(1, "Heriberto", "Douglas", 0); //NOTE: last parameter = playingPosition
            players[1] = new PlayerInformation(2, "Eemil", "Vaskola", 0);
            players[2] = new PlayerInformation(3, "Allan", "Olsson", 0);
            // Left wingers
            players[3] = new PlayerInformation(10, "Oscar", "Schultz", 1);
            players[4] = new PlayerInformation(11, "Leon", "Beike", 1);
            players[5] = new PlayerInformation(12, "Youssef", "Martensson", 1);
            // Center forwards
            players[6] = new PlayerInformation(13, "Niklas", "Drescher", 2);
            players[7] = new PlayerInformation(14, "Gregorio", "Pisani", 2);
            players[8] = new PlayerInformation(15, "Fiorello", "Capon", 2);
            // Right wingers
            players[9] = new PlayerInformation(22, "Lucas", "Winkel", 3);
            players[10] = new PlayerInformation(24, "Reece", "Higgins", 3);
            players[11] = new PlayerInformation(26, "Cezar", "Olszewski", 3);
            // Defencemen again ;)
            players[12] = new PlayerInformation(20, "Ralph", "Pfeffer", 4);
            players[13] = new PlayerInformation(30, "Christian", "Brandt", 4);
            players[14] = new PlayerInformation(40, "Michal", "Koky", 4);
            // Goalies
            players[15] = new PlayerInformation(23, "Hipolit", "Duda", 5);
            players[16] = new PlayerInformation(25, "Torolf", "Utsi", 5);
            players[17] = new PlayerInformation(29, "Libero", "Beneventi", 5);
            // DEFENCE LINES
            defenceLines[0] = new DefenceLine(3, 6);
            defenceLines[1] = new DefenceLine(4, 7);
            defenceLines[2] = new DefenceLine(5, 8);
            // FORWARD LINES
            forwardLines[0] = new ForwardLine(9, 12, 15);
            forwardLines[1] = new ForwardLine(10, 13, 16);
            forwardLines[2] = new ForwardLine(11, 14, 17);
            // Aqua TEAM FINAL
            hockeyTeams[7] = new HockeyTeam
                (
                "Aqua team",
                "AQU",
                "HockeyTeamTextures/AquaTeam/",
                content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("HockeyTeamTextures/AquaTeam/HomeJersey"),
                content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("HockeyTeamTextures/AquaTeam/AwayJersey"),
                players,
                defenceLines,
                forwardLines
                );
        }
    }
}
