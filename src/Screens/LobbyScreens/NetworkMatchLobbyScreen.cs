#region File Description
//-----------------------------------------------------------------------------
// NetworkMatchLobbyScreen.cs
#endregion

#region Using Statements

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using HockeyAction.Screens.GameScreens;
using HockeyAction.Screens.MenuScreens;
using HockeyAction.ScreenManagement;
using HockeyAction.HockeyTeamManagement;
using HockeyAction.Networking;
#endregion

namespace HockeyAction.Screens.LobbyScreens
{
    /// <summary>
    /// Runs the online match lobby. Each gamer picks a side, a team and a jersey and readies up,
    /// the host starts the session, and game settings and full team rosters are then exchanged
    /// before gameplay loads. Per-gamer choices live in a LobbyPlayerSettings object held in each
    /// NetworkGamer's Tag, while the base screen's selectedHomeTeam, selectedAwayTeam and jersey
    /// fields drive what is shown. Input handlers edit the local gamer's settings. Update sends
    /// them every lobby frame and drains incoming packets through GetLobbySettings, which mirrors
    /// remote choices into those same shared fields.
    /// </summary>
    public class NetworkMatchLobbyScreen : LobbyScreen
    {
        /// <summary>
        /// Set once the host has sent the type-2 game settings packet, so Update sends it only once
        /// after the session enters Playing.
        /// </summary>
        bool hasSentGameSettings = false;
        /// <summary>
        /// True once game settings are in effect on this machine: the host sets it when sending, a
        /// client when a type-2 packet arrives. Together with hasUpdatedTeamInformation it gates
        /// loading the gameplay screen.
        /// </summary>
        bool hasUpdatedGameSettings = false;
        /// <summary>
        /// Set after a type-3 team data packet goes out; Update checks it before calling
        /// SendHockeyTeamData so the roster is sent once.
        /// </summary>
        bool hasSentTeamInformation = false;
        /// <summary>
        /// Set when a type-3 packet from a remote gamer has been read into that gamer's settings.
        /// </summary>
        bool hasUpdatedTeamInformation = false;
        /// <summary>
        /// One writer and one reader are reused for every packet; each Send method writes the type
        /// byte first and the receiver reads it first to choose the layout.
        /// </summary>
        PacketWriter packetWriter = new PacketWriter();
        PacketReader packetReader = new PacketReader();

        #region Inizialization

        public NetworkMatchLobbyScreen(NetworkSession networkSession) : base(networkSession)
        {
            //Set Player States for all the players locally
            foreach (NetworkGamer player in networkSession.AllGamers)
            {
                // Every handler and network method reads Tag with 'as LobbyPlayerSettings' and
                // uses it without a null check, so each gamer already present needs settings
                // before the first Update.
                player.Tag = new LobbyPlayerSettings();
            }

            // A gamer who joins later gets settings of his own too.
            networkSession.GamerJoined += delegate(object sender, GamerJoinedEventArgs e)
            {
                // The null check keeps settings that already exist for this gamer instead of
                // replacing them.
                if (e.Gamer.Tag == null)
                    e.Gamer.Tag = new LobbyPlayerSettings();
            };

        }

        #endregion

        #region Handle Input


        /// <summary>
        /// Responds to user input, changing the selected entry and
        /// accepting or cancelling the menu.
        /// </summary>
        public override bool RespondToInput(LocalNetworkGamer gamer, PlayerIndex playerIndex)
        {
            // Only the select, cancel and game-settings actions report a response; moves, team
            // changes and jersey changes leave this false.
            bool hasResponded = false;
            // Gamepad and keyboard states are both indexed by the gamer's PlayerIndex. Each check
            // below fires only on the frame a button or key goes from up to down, so holding it
            // does not repeat the action.
            GamePadState gamepadState = Program.inputState.currentGamePadStates[(int)playerIndex];
            GamePadState gamepadStatePrev = Program.inputState.previousGamePadStates[(int)playerIndex];
            KeyboardState keyboardState = Program.inputState.currentKeyboardStates[(int)playerIndex];
            KeyboardState keyboardStatePrev = Program.inputState.previousKeyboardStates[(int)playerIndex];

            //Check Left
            if (gamepadState.IsButtonDown(Buttons.LeftThumbstickLeft) && gamepadStatePrev.IsButtonUp(Buttons.LeftThumbstickLeft) ||
                keyboardState.IsKeyDown(Keys.Left) && keyboardStatePrev.IsKeyUp(Keys.Left))
            {
                // Because && binds tighter than ||, each condition reads as a gamepad edge or a
                // keyboard edge; the else-if makes left win if both directions are pressed in the
                // same frame.
                HandleMoveLeft(gamer);
            }
            else if (gamepadState.IsButtonDown(Buttons.LeftThumbstickRight) && gamepadStatePrev.IsButtonUp(Buttons.LeftThumbstickRight) ||
                     keyboardState.IsKeyDown(Keys.Right) && keyboardStatePrev.IsKeyUp(Keys.Right))
            {
                HandleMoveRight(gamer);
            }

            //Check Up and Down
            if (gamepadState.IsButtonDown(Buttons.RightThumbstickUp) && gamepadStatePrev.IsButtonUp(Buttons.RightThumbstickUp) ||
                keyboardState.IsKeyDown(Keys.Up) && keyboardStatePrev.IsKeyUp(Keys.Up))
            {
                // Vertical input on the right stick or the arrow keys steps through the team list
                // for the side the gamer is on.
                HandleChangeTeamUp(gamer);
            }
            else if (gamepadState.IsButtonDown(Buttons.RightThumbstickDown) && gamepadStatePrev.IsButtonUp(Buttons.RightThumbstickDown) ||
                     keyboardState.IsKeyDown(Keys.Down) && keyboardStatePrev.IsKeyUp(Keys.Down))
            {
                HandleChangeTeamDown(gamer);
            }


            //Check Jersey J and K
            if (gamepadState.IsButtonDown(Buttons.RightThumbstickLeft) && gamepadStatePrev.IsButtonUp(Buttons.RightThumbstickLeft) ||
                keyboardState.IsKeyDown(Keys.J) && keyboardStatePrev.IsKeyUp(Keys.J))
            {
                // J and K, or right stick left and right, both call the same toggle, since the
                // jersey choice is a single true/false flag per side.
                HandleChangeJersey(gamer);
            }
            else if (gamepadState.IsButtonDown(Buttons.RightThumbstickRight) && gamepadStatePrev.IsButtonUp(Buttons.RightThumbstickRight) ||
                     keyboardState.IsKeyDown(Keys.K) && keyboardStatePrev.IsKeyUp(Keys.K))
            {
                HandleChangeJersey(gamer);
            }


            //Check MenuAction, MenuCancel and GameSettings
            if (gamepadState.IsButtonDown(Buttons.A) && gamepadStatePrev.IsButtonUp(Buttons.A) ||
                keyboardState.IsKeyDown(Keys.Enter) && keyboardStatePrev.IsKeyUp(Keys.Enter))
            {
                // Select, cancel and game settings form one else-if chain, so at most one of them
                // runs per frame, in that order of priority.
                HandleMenuSelect(gamer);
                hasResponded = true;
            }
            else if (gamepadState.IsButtonDown(Buttons.B) && gamepadStatePrev.IsButtonUp(Buttons.B) ||
                     keyboardState.IsKeyDown(Keys.Escape) && keyboardStatePrev.IsKeyUp(Keys.Escape))
            {
                HandleMenuCancel(gamer);
                 hasResponded = true;
            }
            else if (gamepadState.IsButtonDown(Buttons.Y) && gamepadStatePrev.IsButtonUp(Buttons.Y) ||
                      keyboardState.IsKeyDown(Keys.Z) && keyboardStatePrev.IsKeyUp(Keys.Z))
            {
                HandleMenuGameSettings(gamer);
                hasResponded = true;
            }
            
            return hasResponded;
        }

        

        /// <summary>
        /// User selected Move Left from the menu.
        /// </summary>
        void HandleMoveLeft(LocalNetworkGamer gamer)
        {
            LobbyPlayerSettings ps = gamer.Tag as LobbyPlayerSettings;
            // ps2 starts as a fresh settings object so the comparison below has something to read
            // when no other gamer exists; with several other gamers it ends as the last one found
            // in AllGamers.
            LobbyPlayerSettings ps2 = new LobbyPlayerSettings(); // Create a dummy

            //You can't do anything if you are Ready
            if (ps.isReady)
                return;

            //Get the other player and compare their values
            foreach (var gamer2 in networkSession.AllGamers)
            {
                if (gamer.Id != gamer2.Id)
                {
                    ps2 = gamer2.Tag as LobbyPlayerSettings;
                }
            }


            // The gamer moves one step toward Home and never past it. If the other gamer already
            // holds Home, the step is undone at once, so this handler never puts both gamers on
            // Home.
            if (ps.homeAwayTeam > Team.Home)
            {
                ps.homeAwayTeam--;

                if (ps2.homeAwayTeam == Team.Home && ps.homeAwayTeam == ps2.homeAwayTeam)
                {
                    ps.homeAwayTeam++;
                }
                

                // Arriving on Home adopts the currently shown home team as the gamer's own team
                // and the away team as its opponent; a step that does not reach Home leaves
                // selectedTeam unchanged.
                if (ps.homeAwayTeam == Team.Home)
                {
                    //Set Teams in List Screen
                    ps.selectedTeam = (byte)selectedHomeTeam;
                    ps.computerTeam = (byte)selectedAwayTeam;
                    selectedHomeTeamName = Program.teamManager.hockeyTeams[selectedHomeTeam].teamName;
                }

            }
        }


        /// <summary>
        /// User selected Move Right from the menu.
        /// </summary>
        void HandleMoveRight(LocalNetworkGamer gamer)
        {
            LobbyPlayerSettings ps = gamer.Tag as LobbyPlayerSettings;
            // Mirror of HandleMoveLeft toward Away: ps2 ends as the last other gamer, or stays a
            // fresh object if there is none.
            LobbyPlayerSettings ps2 = new LobbyPlayerSettings(); // Create a dummy

            //You can't do anything if you are Ready
            if (ps.isReady)
                return;

            //Get the other player and compare their values
            foreach (var gamer2 in networkSession.AllGamers)
            {
                if (gamer.Id != gamer2.Id)
                {
                    ps2 = gamer2.Tag as LobbyPlayerSettings;
                }
            }

            // One step toward Away, undone at once if the other gamer already sits on Away.
            if (ps.homeAwayTeam < Team.Away)
            {
                ps.homeAwayTeam++;

                if (ps2.homeAwayTeam == Team.Away && ps.homeAwayTeam == ps2.homeAwayTeam)
                {
                   ps.homeAwayTeam--;
                }

                // On reaching Away, the shown away team becomes the gamer's team and the home team
                // becomes its opponent.
                if (ps.homeAwayTeam == Team.Away)
                {
                    //Set Teams in List Screen
                    ps.selectedTeam = (byte)selectedAwayTeam;
                    ps.computerTeam = (byte)selectedHomeTeam;
                    selectedAwayTeamName = Program.teamManager.hockeyTeams[selectedAwayTeam].teamName;
                }

            }
        }



        /// <summary>
        /// User selected Change Team Up from the menu.
        /// </summary>
        void HandleChangeTeamUp(LocalNetworkGamer gamer)
        {
            LobbyPlayerSettings ps = gamer.Tag as LobbyPlayerSettings;

            //You can't do anything if you are Ready
            if (ps.isReady)
                return;

            // Only the list for the gamer's own side changes; a gamer on neither side changes
            // nothing here.
            if (ps.homeAwayTeam == Team.Home)
            {
                selectedHomeTeam++;

                // Wraps to the start: with 8 teams, index 7 steps to 8, which equals Length, so it
                // becomes 0.
                if (selectedHomeTeam == Program.teamManager.hockeyTeams.Length)
                    selectedHomeTeam = 0;

                //Set Teams in List Screen
                selectedHomeTeamName = Program.teamManager.hockeyTeams[selectedHomeTeam].teamName;
                // The gamer's team, its opponent and both jersey flags are copied from the shared
                // fields, so the next lobby packet carries the new choice.
                ps.selectedTeam = (byte)selectedHomeTeam;
                ps.computerTeam = (byte)selectedAwayTeam;
                ps.homeTeamJersey = homeJerseyHomeTeam;
                ps.computerHomeTeamJersey = homeJerseyAwayTeam;
            }

            // This is a separate if rather than an else-if, but homeAwayTeam cannot equal both
            // values, so at most one of the two blocks runs.
            if(ps.homeAwayTeam == Team.Away)
            {
                selectedAwayTeam++;

                if (selectedAwayTeam == Program.teamManager.hockeyTeams.Length)
                    selectedAwayTeam = 0;

                //Set Teams in List Screen
                selectedAwayTeamName = Program.teamManager.hockeyTeams[selectedAwayTeam].teamName;
                ps.selectedTeam = (byte)selectedAwayTeam;
                ps.computerTeam = (byte)selectedHomeTeam;
                ps.homeTeamJersey = homeJerseyAwayTeam;
                ps.computerHomeTeamJersey = homeJerseyHomeTeam;
            }
        }


        /// <summary>
        /// User selected Change Team Down from the menu.
        /// </summary>
        void HandleChangeTeamDown(LocalNetworkGamer gamer)
        {


            LobbyPlayerSettings ps = gamer.Tag as LobbyPlayerSettings;

            //You can't do anything if you are Ready
            if (ps.isReady)
                return;

            if (ps.homeAwayTeam == Team.Home)
            {
                selectedHomeTeam--;

                // Wraps to the end: with 8 teams, index 0 steps to -1 and becomes 7, the last
                // index.
                if (selectedHomeTeam < 0)
                    selectedHomeTeam = Program.teamManager.hockeyTeams.Length-1;

                //Set Teams in List Screen
                selectedHomeTeamName = Program.teamManager.hockeyTeams[selectedHomeTeam].teamName;
                ps.selectedTeam = (byte)selectedHomeTeam;
                ps.computerTeam = (byte)selectedAwayTeam;
                ps.homeTeamJersey = homeJerseyHomeTeam;
                ps.computerHomeTeamJersey = homeJerseyAwayTeam;
            }

            if (ps.homeAwayTeam == Team.Away)
            {
                selectedAwayTeam--;

                if (selectedAwayTeam < 0)
                    selectedAwayTeam = Program.teamManager.hockeyTeams.Length - 1;

                //Set Teams in List Screen
                selectedAwayTeamName = Program.teamManager.hockeyTeams[selectedAwayTeam].teamName;
                ps.selectedTeam = (byte)selectedAwayTeam;
                ps.computerTeam = (byte)selectedHomeTeam;
                ps.homeTeamJersey = homeJerseyAwayTeam;
                ps.computerHomeTeamJersey = homeJerseyHomeTeam;
            }
        }


        /// <summary>
        /// User selected Change Jersey from the menu.
        /// </summary>
        void HandleChangeJersey(LocalNetworkGamer gamer)
        {
            LobbyPlayerSettings ps = gamer.Tag as LobbyPlayerSettings;

            //You can't do anything if you are Ready
            if (ps.isReady)
                return;

            //Home team
            if (ps.homeAwayTeam == Team.Home)
            {
                // Flips the shared jersey flag for the gamer's side, so each press alternates
                // between the two jerseys.
                if (homeJerseyHomeTeam == true)
                {
                    homeJerseyHomeTeam = false;
                }
                else
                {
                    homeJerseyHomeTeam = true;
                }
                
                // homeTeamJersey takes the gamer's own side's flag and computerHomeTeamJersey the
                // other side's, matching the assignments in the team-change handlers.
                ps.homeTeamJersey = homeJerseyHomeTeam;
                ps.computerHomeTeamJersey = homeJerseyAwayTeam;
            }

            //Away team
            if (ps.homeAwayTeam == Team.Away)
            {
                if (homeJerseyAwayTeam == true)
                {
                    homeJerseyAwayTeam = false;
                }
                else
                {
                    homeJerseyAwayTeam = true;
                }
                
                ps.homeTeamJersey = homeJerseyAwayTeam;
                ps.computerHomeTeamJersey = homeJerseyHomeTeam;
            }
        }


        /// <summary>
        /// User selected Ready.
        /// </summary>
        void HandleMenuSelect(LocalNetworkGamer gamer)
        {           
            LobbyPlayerSettings ps = gamer.Tag as LobbyPlayerSettings;

            //Ready Up
            if ((ps.homeAwayTeam == Team.Home || ps.homeAwayTeam == Team.Away) && !ps.isReady)
            {  
                
                // Readying needs the gamer on Home or Away. Once isReady is set, every other lobby
                // handler returns early, freezing the choices until cancel.
                ps.isReady = true;
                
            }
        }


        /// <summary>
        /// User selected Leave or Unready from the menu.
        /// </summary>
        void HandleMenuCancel(LocalNetworkGamer gamer)
        {
            LobbyPlayerSettings ps = gamer.Tag as LobbyPlayerSettings;

            //If you are ready first cancel means unready
            if (ps.isReady)
            {
                // Cancel works in two stages: a press while ready only drops ready so the choices
                // can change again; a press while not ready leaves the session.
                ps.isReady = false;
            }
            else
            {
                //User selected to leave, initiate cleanup.
                PlayerIndex playerIndex = gamer.SignedInGamer.PlayerIndex;
                // LeaveSession receives the screen manager and the signed-in gamer's PlayerIndex.
                NetworkSessionComponent.LeaveSession(ScreenManager, playerIndex);
            }
        }

        /// <summary>
        /// User selected Game Settings from the menu.
        /// </summary>
        void HandleMenuGameSettings(LocalNetworkGamer gamer)
        {
            // Only the host can open the settings screen; on a client the Y press still counts as
            // a response.
            if (networkSession.IsHost)
                ScreenManager.AddScreen(new GameSettingsScreen(), gamer.SignedInGamer.PlayerIndex);
        }
        #endregion

        #region Update and Draw


        /// <summary>
        /// Updates the state of the network session, moving the
        /// game through from lobby to different game states.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // Nothing is sent or read while the screen is exiting.
            if (!IsExiting)
            {
                // Once playing, settings and team data are exchanged and the game loads; in the
                // lobby, lobby choices are exchanged until everyone is ready.
                if (networkSession.SessionState == NetworkSessionState.Playing)
                {
                    // The host sends the game settings and its own team data once each, then keeps
                    // draining incoming packets; that draining is where a client's team data sets
                    // hasUpdatedTeamInformation.
                    if (networkSession.IsHost)
                    {

                        LocalNetworkGamer gamer = (LocalNetworkGamer)networkSession.Host; //Gets the Host

                        if (!hasSentGameSettings)
                            SendGameSettings(gamer);

                        if (!hasSentTeamInformation)
                            SendHockeyTeamData(gamer);

                        GetLobbySettings(gamer);

                    }
                    else
                    {                      
                        // hasSentTeamInformation is a single flag for the screen, so once any
                        // local gamer has sent, the rest skip sending but still read packets. A
                        // client sets hasUpdatedGameSettings only when the host's type-2 packet
                        // arrives.
                        foreach (var gamer in networkSession.LocalGamers)
                        {
                            if (!hasSentTeamInformation)
                                SendHockeyTeamData(gamer);
                            GetLobbySettings(gamer);
                        }
                        
                    }
                    // Loading starts only when settings and remote team data are both in place; a
                    // host that has sent its settings but has not yet received a type-3 packet
                    // keeps waiting.
                    if (hasUpdatedGameSettings && hasUpdatedTeamInformation)
                    {
                        LoadingScreen.Load(ScreenManager, true, null, new GameplayScreen(networkSession, 2));
                    }

                }

                else
                {
                    // In the lobby, the host starts the game once isEveryOneReady is true. Until
                    // then, and always on clients, every local gamer sends its lobby settings each
                    // frame and then reads what has arrived.
                    if (networkSession.IsHost && isEveryOneReady())
                    {
                        networkSession.StartGame();
                    }
                    else
                    {
                        // Sending runs for all local gamers before any reading starts.
                        foreach (var gamer in networkSession.LocalGamers)
                        {
                            SendLobbySettings(gamer);
                        }
                        foreach (var gamer in networkSession.LocalGamers)
                        {
                            GetLobbySettings(gamer);
                        }
                    }
                }
            }
        }

        #endregion

        #region Networking


        //networkPacketType:
        // 1 is for lobby setting packets: Left/Right Team choice, team and ready status
        // 2 is for game setting packets: Skill Level, Period Time, etc.
        // 3 is for hockey team data: Players, jersey, etc.
        
     
        public void SendLobbySettings(LocalNetworkGamer gamer)
        {
            
            LobbyPlayerSettings ps = gamer.Tag as LobbyPlayerSettings;
          
            // Type-1 layout is type byte, side, team index, jersey flag, team name, ready flag.
            // GetLobbySettings reads the same fields in the same order, so the two must change
            // together.
            byte networkPackageType = 1;

            packetWriter.Write(networkPackageType);
            packetWriter.Write(ps.homeAwayTeam);
            packetWriter.Write(ps.selectedTeam);
            packetWriter.Write(ps.homeTeamJersey);
            // The name is looked up in this machine's team table by the gamer's selectedTeam
            // index.
            packetWriter.Write(Program.teamManager.hockeyTeams[ps.selectedTeam].teamName);
            packetWriter.Write(ps.isReady); 

            // ReliableInOrder keeps lobby updates arriving in the order they were sent; this runs
            // every lobby frame.
            gamer.SendData(packetWriter, SendDataOptions.ReliableInOrder);
        }

      
        public void SendGameSettings(LocalNetworkGamer server)
        {
            // Type-2 layout is type, skill, period length multiplier, offside, icing, penalty
            // percentage. The receiver reads them as byte, Single, Boolean, Boolean and Int32, so
            // these Program fields' types fix the wire format.
            byte networkPackageType = 2;

            packetWriter.Write(networkPackageType);
            packetWriter.Write(Program.currentSkill);
            packetWriter.Write(Program.periodLengthMultiplier);
            packetWriter.Write(Program.offsideOn);
            packetWriter.Write(Program.icingOn);
            packetWriter.Write(Program.penaltiesInPercent);

            server.SendData(packetWriter, SendDataOptions.Reliable);

            // The host counts its own settings as applied, since it is their source.
            hasSentGameSettings = true;
            hasUpdatedGameSettings = true;
        }


        public void SendHockeyTeamData(LocalNetworkGamer gamer)
        {
            LobbyPlayerSettings ps = gamer.Tag as LobbyPlayerSettings;

            // The roster sent is this machine's entry at the gamer's selectedTeam, and it is also
            // stored as the gamer's own hockeyTeam.
            HockeyTeam teamToSend = Program.teamManager.hockeyTeams[ps.selectedTeam];

            ps.hockeyTeam = teamToSend;

            byte networkPackageType = 3;

            // Type-3 layout starts like type 1, then adds name and abbreviation, every player
            // (number, first name, last name, position), every goalie, each defence pair and each
            // forward trio. The receiver loops over its own array lengths, so both machines' teams
            // need the same numbers of players, goalies and lines for the fields to stay in step.
            packetWriter.Write(networkPackageType);
            packetWriter.Write(ps.homeAwayTeam);
            packetWriter.Write(ps.selectedTeam);
            packetWriter.Write(ps.homeTeamJersey);
            
            packetWriter.Write(teamToSend.teamName);
            packetWriter.Write(teamToSend.teamAbbreviation);
            
            for (int i = 0; i < teamToSend.players.Length; i++)
            {
                PlayerInformation player = teamToSend.players[i];

                packetWriter.Write(player.number);
                packetWriter.Write(player.firstName);
                packetWriter.Write(player.lastName);
                packetWriter.Write(player.position);
            }

            for (int i = 0; i < teamToSend.goalies.Length; i++)
            {
                packetWriter.Write(teamToSend.goalies[i]);
            }

            for (int i = 0; i < teamToSend.defenceLines.Length; i++)
            {
                packetWriter.Write(teamToSend.defenceLines[i].leftDefence);
                packetWriter.Write(teamToSend.defenceLines[i].rightDefence);
            }

            for (int i = 0; i < teamToSend.forwardLines.Length; i++)
            {
                packetWriter.Write(teamToSend.forwardLines[i].leftForward);
                packetWriter.Write(teamToSend.forwardLines[i].center);
                packetWriter.Write(teamToSend.forwardLines[i].rightForward);
            }

            // Reliable delivery without ordering; Update guards this call with
            // hasSentTeamInformation.
            gamer.SendData(packetWriter, SendDataOptions.Reliable);

            hasSentTeamInformation = true;
        }



       
        public void GetLobbySettings(LocalNetworkGamer gamer)
        {

            // Drains every packet queued for this local gamer; each ReceiveData refills the shared
            // reader with one packet.
            while (gamer.IsDataAvailable)
            {
                NetworkGamer sender;

                gamer.ReceiveData(packetReader, out sender);
                
                // The first byte picks the layout, as written by the Send methods.
                byte networkPackageType = packetReader.ReadByte();

                // Packets from a local sender are dropped after the type byte is read; only remote
                // gamers' data is applied.
                if (!sender.IsLocal)
                {
                    LobbyPlayerSettings ps;

                    if (networkPackageType == 1)
                    {
                        ps = sender.Tag as LobbyPlayerSettings;

                        byte receivedHomeAwayTeam = packetReader.ReadByte();
                        byte receivedSelectedTeam = packetReader.ReadByte();

                        // An out-of-range team index skips the rest of the packet before anything
                        // is stored; with 8 teams, an index of 8 or more is dropped. Later lookups
                        // such as hockeyTeams[ps.selectedTeam] rely on this bound.
                        if (receivedSelectedTeam >= Program.teamManager.hockeyTeams.Length)
                            continue;

                        ps.homeAwayTeam = receivedHomeAwayTeam;
                        ps.selectedTeam = receivedSelectedTeam;
                        ps.homeTeamJersey = packetReader.ReadBoolean();
                        ps.hockeyTeam.teamName = packetReader.ReadString();
                        ps.isReady = packetReader.ReadBoolean();

                        //Handle Teams and jersey
                        if (ps.homeAwayTeam == Team.Home)  // Home team
                        {
                            // The remote gamer's choice is copied into the shared fields for its
                            // side, so this screen shows the other gamer's team, name and jersey.
                            selectedHomeTeam = ps.selectedTeam;
                            selectedHomeTeamName = ps.hockeyTeam.teamName;
                            homeJerseyHomeTeam = ps.homeTeamJersey;
                        }
                        else if (ps.homeAwayTeam == Team.Away)  // Away team
                        {
                            selectedAwayTeam = ps.selectedTeam;
                            selectedAwayTeamName = ps.hockeyTeam.teamName;
                            homeJerseyAwayTeam = ps.homeTeamJersey;
                        }
                 
                    }

                    // Game settings from the remote sender overwrite the global Program values
                    // directly, read in the order SendGameSettings writes them.
                    if (networkPackageType == 2)
                    {
                        Program.currentSkill = packetReader.ReadByte();
                        Program.periodLengthMultiplier = packetReader.ReadSingle();
                        Program.offsideOn = packetReader.ReadBoolean();
                        Program.icingOn = packetReader.ReadBoolean();
                        Program.penaltiesInPercent = packetReader.ReadInt32();
                        hasUpdatedGameSettings = true;

                    }

                    if (networkPackageType == 3)
                    {
                        ps = sender.Tag as LobbyPlayerSettings;

                        byte receivedHomeAwayTeam = packetReader.ReadByte();
                        byte receivedSelectedTeam = packetReader.ReadByte();

                        // Same bound as for type 1; the lookups by ps.selectedTeam just below need
                        // a valid index.
                        if (receivedSelectedTeam >= Program.teamManager.hockeyTeams.Length)
                            continue;

                        ps.homeAwayTeam = receivedHomeAwayTeam;
                        ps.selectedTeam = receivedSelectedTeam;
                        ps.homeTeamJersey = packetReader.ReadBoolean();
                        // Texture folder and jersey data are not in the packet; they come from
                        // this machine's entry at the same index, so both machines' team tables
                        // must match by index.
                        ps.hockeyTeam.teamTexturesFolder = Program.teamManager.hockeyTeams[ps.selectedTeam].teamTexturesFolder;
                        ps.hockeyTeam.homeJersey = Program.teamManager.hockeyTeams[ps.selectedTeam].homeJersey;
                        ps.hockeyTeam.awayJersey = Program.teamManager.hockeyTeams[ps.selectedTeam].awayJersey;
                        ps.hockeyTeam.teamName = packetReader.ReadString();
                        ps.hockeyTeam.teamAbbreviation = packetReader.ReadString();

                        for (int i = 0; i < ps.hockeyTeam.players.Length; i++)
                        {
                            ps.hockeyTeam.players[i].number = packetReader.ReadInt32();
                            ps.hockeyTeam.players[i].firstName = packetReader.ReadString();
                            ps.hockeyTeam.players[i].lastName = packetReader.ReadString();
                            ps.hockeyTeam.players[i].position = packetReader.ReadByte();
                        }

                        for (int i = 0; i < ps.hockeyTeam.goalies.Length; i++)
                        {
                            ps.hockeyTeam.goalies[i] = packetReader.ReadInt32();
                        }
                        for (int i = 0; i < ps.hockeyTeam.defenceLines.Length; i++)
                        {
                            ps.hockeyTeam.defenceLines[i].leftDefence = packetReader.ReadByte();
                            ps.hockeyTeam.defenceLines[i].rightDefence = packetReader.ReadByte();
                        }
                        for (int i = 0; i < ps.hockeyTeam.forwardLines.Length; i++)
                        {
                            ps.hockeyTeam.forwardLines[i].leftForward = packetReader.ReadByte();
                            ps.hockeyTeam.forwardLines[i].center = packetReader.ReadByte();
                            ps.hockeyTeam.forwardLines[i].rightForward = packetReader.ReadByte();
                        }

                        // This flag lets Update start loading once game settings are also in
                        // place.
                        hasUpdatedTeamInformation = true;
                    }

                } //end if not local
                
            } //end while data Available

        }


        #endregion


         
    }
}
