/*
 * Places both teams and the puck for a face-off on a rink whose ice lies in the X-Z plane, with
 * the home goalie kept at Z = 660 and the away goalie at Z = -660. SetPlayerFaceOffPositions takes
 * a face-off index from 0 to 8, a side flag and one team's players, gives each player a fixed spot
 * chosen by its role subclass, turns the player toward the far net through SetRotation, and calls
 * the player's face-off reset. GetPuckFaceOffPosition maps the same index range to nine drop
 * points. For a given index, each team's center stands on that drop point's X, a few units toward
 * its own net. The class holds no state, so each team is placed by its own call.
 */
using System;
using Microsoft.Xna.Framework;
using HockeyAction.Models;
using HockeyAction.Models.HockeyPlayers;

namespace HockeyAction.GameLogicManagers
{
    /// <summary>
    /// Stateless helper whose only data are the coordinate tables written inline in its methods. A
    /// change to any spot usually needs matching changes in the mirrored case of the same side, in
    /// the half-turned case of the other side, and in the puck table.
    /// </summary>
    public static class FaceOffManager
    {
        /// <summary>
        /// Updates the players in place; nothing is returned. An index above 8 matches no case, so
        /// every player keeps its position, direction and action state. A null array throws on
        /// Length. A null entry passes no type test and then throws when SetRotation dereferences
        /// it. Each case repeats the same loop and differs only in the coordinate table and the
        /// facing.
        /// </summary>
        public static void SetPlayerFaceOffPositions(byte faceOffType, bool homeSide, HockeyPlayer[] hockeyPlayers)
        {
            // Home side: the goalie always goes to Z = 660, and every player is turned toward -Z,
            // the away net.
            if (homeSide)
            {
                // Each home case k has a partner: the away case 8 - k uses the same table with
                // both X and Z negated.
                switch (faceOffType)
                {
                    // Center at (-219, -507), on the X of drop point 0 (-219, 300, -540) and 33
                    // units toward the home net. The defence at Z = -230 and the sixth player at Z
                    // = -400 stand farther back.
                    case 0: //neutral; away team takeaway
                        // The role tests run in order and the first match wins. An entry that
                        // matches no listed role keeps its old position but is still rotated and
                        // reset.
                        for (int i = 0; i < hockeyPlayers.Length; i++)
                        {
                            if (hockeyPlayers[i] is Goalie)
                                hockeyPlayers[i].currentPosition = new Vector3(0, 0, 660);
                            else if (hockeyPlayers[i] is LeftDefence)
                                hockeyPlayers[i].currentPosition = new Vector3(-326, 0, -230);
                            else if (hockeyPlayers[i] is RightDefence)
                                hockeyPlayers[i].currentPosition = new Vector3(-125, 0, -230);
                            else if (hockeyPlayers[i] is LeftForward)
                                hockeyPlayers[i].currentPosition = new Vector3(-386, 0, -507);
                            else if (hockeyPlayers[i] is Center)
                                hockeyPlayers[i].currentPosition = new Vector3(-219, 0, -507);
                            else if (hockeyPlayers[i] is RightForward)
                                hockeyPlayers[i].currentPosition = new Vector3(-61, 0, -507);
                            else if (hockeyPlayers[i] is SixthPlayer)
                                hockeyPlayers[i].currentPosition = new Vector3(0, 0, -400);

                            // Runs after the position is written, so the player ends the loop both
                            // placed and facing -Z.
                            SetRotation(hockeyPlayers[i],new Vector3(0,0,-1));
                            hockeyPlayers[i].ResetActionVariablesFaceOff();
                        }
                        break;

                    // Mirror of case 0 across X = 0 with left and right roles swapped: LeftDefence
                    // at -326 in case 0 becomes RightDefence at 326 here, and RightDefence at -125
                    // becomes LeftDefence at 125. The center lands at X = 219, the X of drop point
                    // 1.
                    case 1: //neutral; home team takeaway (mirror away team)
                        for (int i = 0; i < hockeyPlayers.Length; i++)
                        {
                            if (hockeyPlayers[i] is Goalie)
                                hockeyPlayers[i].currentPosition = new Vector3(0, 0, 660);
                            else if (hockeyPlayers[i] is LeftDefence)
                                hockeyPlayers[i].currentPosition = new Vector3(125, 0, -230);
                            else if (hockeyPlayers[i] is RightDefence)
                                hockeyPlayers[i].currentPosition = new Vector3(326, 0, -230);
                            else if (hockeyPlayers[i] is LeftForward)
                                hockeyPlayers[i].currentPosition = new Vector3(61, 0, -507);
                            else if (hockeyPlayers[i] is Center)
                                hockeyPlayers[i].currentPosition = new Vector3(219, 0, -507);
                            else if (hockeyPlayers[i] is RightForward)
                                hockeyPlayers[i].currentPosition = new Vector3(386, 0, -507);
                            else if (hockeyPlayers[i] is SixthPlayer)
                                hockeyPlayers[i].currentPosition = new Vector3(0, 0, -400);

                            SetRotation(hockeyPlayers[i],new Vector3(0,0,-1));
                            hockeyPlayers[i].ResetActionVariablesFaceOff();
                        }
                        break;

                    // Same X columns as case 0 but moved up the ice: the center at (-219, -105)
                    // sits 49 units toward the home net from drop point 2 at Z = -154, and the
                    // sixth player joins the forward row at Z = -105.
                    case 2: //kickaway neutral takeaway
                        for (int i = 0; i < hockeyPlayers.Length; i++)
                        {
                            if (hockeyPlayers[i] is Goalie)
                                hockeyPlayers[i].currentPosition = new Vector3(0, 0, 660);
                            else if (hockeyPlayers[i] is LeftDefence)
                                hockeyPlayers[i].currentPosition = new Vector3(-326, 0, -20);
                            else if (hockeyPlayers[i] is RightDefence)
                                hockeyPlayers[i].currentPosition = new Vector3(-125, 0, -20);
                            else if (hockeyPlayers[i] is LeftForward)
                                hockeyPlayers[i].currentPosition = new Vector3(-386, 0, -105);
                            else if (hockeyPlayers[i] is Center)
                                hockeyPlayers[i].currentPosition = new Vector3(-219, 0, -105);
                            else if (hockeyPlayers[i] is RightForward)
                                hockeyPlayers[i].currentPosition = new Vector3(-61, 0, -105);
                            else if (hockeyPlayers[i] is SixthPlayer)
                                hockeyPlayers[i].currentPosition = new Vector3(0, 0, -105);

                            SetRotation(hockeyPlayers[i],new Vector3(0,0,-1));
                            hockeyPlayers[i].ResetActionVariablesFaceOff();
                        }
                        break;

                    // Mirror of case 2 across X = 0 with left and right swapped. The center at
                    // (219, -105) lines up with drop point 3.
                    case 3: //kickaway home takeaway (mirror of away)
                        for (int i = 0; i < hockeyPlayers.Length; i++)
                        {
                            if (hockeyPlayers[i] is Goalie)
                                hockeyPlayers[i].currentPosition = new Vector3(0, 0, 660);
                            else if (hockeyPlayers[i] is LeftDefence)
                                hockeyPlayers[i].currentPosition = new Vector3(125, 0, -20);
                            else if (hockeyPlayers[i] is RightDefence)
                                hockeyPlayers[i].currentPosition = new Vector3(326, 0, -20);
                            else if (hockeyPlayers[i] is LeftForward)
                                hockeyPlayers[i].currentPosition = new Vector3(61, 0, -105);
                            else if (hockeyPlayers[i] is Center)
                                hockeyPlayers[i].currentPosition = new Vector3(219, 0, -105);
                            else if (hockeyPlayers[i] is RightForward)
                                hockeyPlayers[i].currentPosition = new Vector3(386, 0, -105);
                            else if (hockeyPlayers[i] is SixthPlayer)
                                hockeyPlayers[i].currentPosition = new Vector3(0, 0, -105);

                            SetRotation(hockeyPlayers[i],new Vector3(0,0,-1));
                            hockeyPlayers[i].ResetActionVariablesFaceOff();
                        }
                        break;

                    // The only home layout that is symmetric about X = 0 without a partner case:
                    // defence at X = ±90 and Z = 180, wingers at ±180 and Z = 40. The center at
                    // (0, 40) is 40 units from drop point 4 at the origin. Away case 4 is this
                    // table negated.
                    case 4: //boards faceoff
                        for (int i = 0; i < hockeyPlayers.Length; i++)
                        {
                            if (hockeyPlayers[i] is Goalie)
                                hockeyPlayers[i].currentPosition = new Vector3(0, 0, 660);
                            else if (hockeyPlayers[i] is LeftDefence)
                                hockeyPlayers[i].currentPosition = new Vector3(-90, 0, 180);
                            else if (hockeyPlayers[i] is RightDefence)
                                hockeyPlayers[i].currentPosition = new Vector3(90, 0, 180);
                            else if (hockeyPlayers[i] is LeftForward)
                                hockeyPlayers[i].currentPosition = new Vector3(-180, 0, 40);
                            else if (hockeyPlayers[i] is Center)
                                hockeyPlayers[i].currentPosition = new Vector3(0, 0, 40);
                            else if (hockeyPlayers[i] is RightForward)
                                hockeyPlayers[i].currentPosition = new Vector3(180, 0, 40);
                            else if (hockeyPlayers[i] is SixthPlayer)
                                hockeyPlayers[i].currentPosition = new Vector3(0, 0, 220);

                            SetRotation(hockeyPlayers[i],new Vector3(0,0,-1));
                            hockeyPlayers[i].ResetActionVariablesFaceOff();
                        }
                        break;

                    // Forward row at Z = 185, 31 units toward the home net from drop point 5 at
                    // (-219, 154). The defence at Z = 290 stands between the forwards and the
                    // goalie at 660.
                    case 5: //home top defensive
                        for (int i = 0; i < hockeyPlayers.Length; i++)
                        {
                            if (hockeyPlayers[i] is Goalie)
                                hockeyPlayers[i].currentPosition = new Vector3(0, 0, 660);
                            else if (hockeyPlayers[i] is LeftDefence)
                                hockeyPlayers[i].currentPosition = new Vector3(-326, 0, 290);
                            else if (hockeyPlayers[i] is RightDefence)
                                hockeyPlayers[i].currentPosition = new Vector3(-125, 0, 290);
                            else if (hockeyPlayers[i] is LeftForward)
                                hockeyPlayers[i].currentPosition = new Vector3(-386, 0, 185);
                            else if (hockeyPlayers[i] is Center)
                                hockeyPlayers[i].currentPosition = new Vector3(-219, 0, 185);
                            else if (hockeyPlayers[i] is RightForward)
                                hockeyPlayers[i].currentPosition = new Vector3(-61, 0, 185);
                            else if (hockeyPlayers[i] is SixthPlayer)
                                hockeyPlayers[i].currentPosition = new Vector3(0, 0, 185);

                            SetRotation(hockeyPlayers[i], new Vector3(0, 0, -1));
                            hockeyPlayers[i].ResetActionVariablesFaceOff();
                        }
                        break;

                    // Mirror of case 5 across X = 0 with left and right roles swapped. The center
                    // at (219, 185) lines up with drop point 6.
                    case 6: //home bottom defensive
                        for (int i = 0; i < hockeyPlayers.Length; i++)
                        {
                            if (hockeyPlayers[i] is Goalie)
                                hockeyPlayers[i].currentPosition = new Vector3(0, 0, 660);
                            else if (hockeyPlayers[i] is LeftDefence)
                                hockeyPlayers[i].currentPosition = new Vector3(125, 0, 290);
                            else if (hockeyPlayers[i] is RightDefence)
                                hockeyPlayers[i].currentPosition = new Vector3(326, 0, 290);
                            else if (hockeyPlayers[i] is LeftForward)
                                hockeyPlayers[i].currentPosition = new Vector3(61, 0, 185);
                            else if (hockeyPlayers[i] is Center)
                                hockeyPlayers[i].currentPosition = new Vector3(219, 0, 185);
                            else if (hockeyPlayers[i] is RightForward)
                                hockeyPlayers[i].currentPosition = new Vector3(386, 0, 185);
                            else if (hockeyPlayers[i] is SixthPlayer)
                                hockeyPlayers[i].currentPosition = new Vector3(0, 0, 185);

                            SetRotation(hockeyPlayers[i], new Vector3(0, 0, -1));
                            hockeyPlayers[i].ResetActionVariablesFaceOff();
                        }
                        break;

                    // Deepest home layout: the center at (-219, 573) is 33 units past drop point 7
                    // at Z = 540. The defence at Z = 682 stands farther up the ice than the
                    // goalie's 660.
                    case 7: //Top pentalty kill, away
                        for (int i = 0; i < hockeyPlayers.Length; i++)
                        {
                            if (hockeyPlayers[i] is Goalie)
                                hockeyPlayers[i].currentPosition = new Vector3(0, 0, 660);
                            else if (hockeyPlayers[i] is LeftDefence)
                                hockeyPlayers[i].currentPosition = new Vector3(-326, 0, 682);
                            else if (hockeyPlayers[i] is RightDefence)
                                hockeyPlayers[i].currentPosition = new Vector3(-125, 0, 682);
                            else if (hockeyPlayers[i] is LeftForward)
                                hockeyPlayers[i].currentPosition = new Vector3(-386, 0, 573);
                            else if (hockeyPlayers[i] is Center)
                                hockeyPlayers[i].currentPosition = new Vector3(-219, 0, 573);
                            else if (hockeyPlayers[i] is RightForward)
                                hockeyPlayers[i].currentPosition = new Vector3(-61, 0, 573);
                            else if (hockeyPlayers[i] is SixthPlayer)
                                hockeyPlayers[i].currentPosition = new Vector3(0, 0, 650);

                            // In this case, home case 8 and away case 0, the reset is called
                            // before the rotation instead of after it. The position is written
                            // first in every case.
                            hockeyPlayers[i].ResetActionVariablesFaceOff();
                            SetRotation(hockeyPlayers[i], new Vector3(0, 0, -1));
                        }
                        break;

                    // Mirror of case 7 across X = 0 with left and right swapped. The center at
                    // (219, 573) lines up with drop point 8.
                    case 8: //Top penalty kill, home
                        for (int i = 0; i < hockeyPlayers.Length; i++)
                        {
                            if (hockeyPlayers[i] is Goalie)
                                hockeyPlayers[i].currentPosition = new Vector3(0, 0, 660);
                            else if (hockeyPlayers[i] is LeftDefence)
                                hockeyPlayers[i].currentPosition = new Vector3(125, 0, 682);
                            else if (hockeyPlayers[i] is RightDefence)
                                hockeyPlayers[i].currentPosition = new Vector3(326, 0, 682);
                            else if (hockeyPlayers[i] is LeftForward)
                                hockeyPlayers[i].currentPosition = new Vector3(61, 0, 573);
                            else if (hockeyPlayers[i] is Center)
                                hockeyPlayers[i].currentPosition = new Vector3(219, 0, 573);
                            else if (hockeyPlayers[i] is RightForward)
                                hockeyPlayers[i].currentPosition = new Vector3(386, 0, 573);
                            else if (hockeyPlayers[i] is SixthPlayer)
                                hockeyPlayers[i].currentPosition = new Vector3(0, 0, 650);

                            hockeyPlayers[i].ResetActionVariablesFaceOff();
                            SetRotation(hockeyPlayers[i], new Vector3(0, 0, -1));
                        }
                        break;

                }
            }
            else if (!homeSide)
            {
                // Away side: each case k is home case 8 - k turned half a turn about the origin,
                // so X and Z both change sign. The goalie goes to Z = -660 and every player faces
                // +Z, the home net. For example, home case 8 LeftDefence (125, 0, 682) becomes
                // (-125, 0, -682) in away case 0.
                switch (faceOffType)
                {
                    // Negated home case 8. The center at (-219, -573) is 33 units toward the away
                    // net from drop point 0 at Z = -540, on the opposite side of the dot from the
                    // home center in home case 0.
                    case 0:
                        // The loop and the role tests work as on the home side, including the rule
                        // that an unmatched entry is still rotated and reset.
                        for (int i = 0; i < hockeyPlayers.Length; i++)
                        {
                            if (hockeyPlayers[i] is Goalie)
                                hockeyPlayers[i].currentPosition = new Vector3(0, 0, -660);
                            else if (hockeyPlayers[i] is LeftDefence)
                                hockeyPlayers[i].currentPosition = new Vector3(-125, 0, -682);
                            else if (hockeyPlayers[i] is RightDefence)
                                hockeyPlayers[i].currentPosition = new Vector3(-326, 0, -682);
                            else if (hockeyPlayers[i] is LeftForward)
                                hockeyPlayers[i].currentPosition = new Vector3(-61, 0, -573);
                            else if (hockeyPlayers[i] is Center)
                                hockeyPlayers[i].currentPosition = new Vector3(-219, 0, -573);
                            else if (hockeyPlayers[i] is RightForward)
                                hockeyPlayers[i].currentPosition = new Vector3(-386, 0, -573);
                            else if (hockeyPlayers[i] is SixthPlayer)
                                hockeyPlayers[i].currentPosition = new Vector3(0, 0, -650);

                            hockeyPlayers[i].ResetActionVariablesFaceOff();
                            SetRotation(hockeyPlayers[i], new Vector3(0, 0, 1));
                        }

                        break;

                    // Negated home case 7. The center at (219, -573) faces drop point 1, and the
                    // sixth player at Z = -650 stays close to the goalie at -660.
                    case 1:
                        for (int i = 0; i < hockeyPlayers.Length; i++)
                        {
                            if (hockeyPlayers[i] is Goalie)
                                hockeyPlayers[i].currentPosition = new Vector3(0, 0, -660);
                            else if (hockeyPlayers[i] is LeftDefence)
                                hockeyPlayers[i].currentPosition = new Vector3(326, 0, -682);
                            else if (hockeyPlayers[i] is RightDefence)
                                hockeyPlayers[i].currentPosition = new Vector3(125, 0, -682);
                            else if (hockeyPlayers[i] is LeftForward)
                                hockeyPlayers[i].currentPosition = new Vector3(386, 0, -573);
                            else if (hockeyPlayers[i] is Center)
                                hockeyPlayers[i].currentPosition = new Vector3(219, 0, -573);
                            else if (hockeyPlayers[i] is RightForward)
                                hockeyPlayers[i].currentPosition = new Vector3(61, 0, -573);
                            else if (hockeyPlayers[i] is SixthPlayer)
                                hockeyPlayers[i].currentPosition = new Vector3(0, 0, -650);

                            SetRotation(hockeyPlayers[i], new Vector3(0, 0, 1));
                            hockeyPlayers[i].ResetActionVariablesFaceOff();
                        }
                        break;

                    // Negated home case 6. The center at (-219, -185) is 31 units toward the away
                    // net from drop point 2 at Z = -154.
                    case 2:
                        for (int i = 0; i < hockeyPlayers.Length; i++)
                        {
                            if (hockeyPlayers[i] is Goalie)
                                hockeyPlayers[i].currentPosition = new Vector3(0, 0, -660);
                            else if (hockeyPlayers[i] is LeftDefence)
                                hockeyPlayers[i].currentPosition = new Vector3(-125, 0, -290);
                            else if (hockeyPlayers[i] is RightDefence)
                                hockeyPlayers[i].currentPosition = new Vector3(-326, 0, -290);
                            else if (hockeyPlayers[i] is LeftForward)
                                hockeyPlayers[i].currentPosition = new Vector3(-61, 0, -185);
                            else if (hockeyPlayers[i] is Center)
                                hockeyPlayers[i].currentPosition = new Vector3(-219, 0, -185);
                            else if (hockeyPlayers[i] is RightForward)
                                hockeyPlayers[i].currentPosition = new Vector3(-386, 0, -185);
                            else if (hockeyPlayers[i] is SixthPlayer)
                                hockeyPlayers[i].currentPosition = new Vector3(0, 0, -185);

                            SetRotation(hockeyPlayers[i], new Vector3(0, 0, 1));
                            hockeyPlayers[i].ResetActionVariablesFaceOff();
                        }

                        break;

                    // Negated home case 5. The center at (219, -185) lines up with drop point 3 at
                    // X = 219.
                    case 3:
                        for (int i = 0; i < hockeyPlayers.Length; i++)
                        {
                            if (hockeyPlayers[i] is Goalie)
                                hockeyPlayers[i].currentPosition = new Vector3(0, 0, -660);
                            else if (hockeyPlayers[i] is LeftDefence)
                                hockeyPlayers[i].currentPosition = new Vector3(326, 0, -290);
                            else if (hockeyPlayers[i] is RightDefence)
                                hockeyPlayers[i].currentPosition = new Vector3(125, 0, -290);
                            else if (hockeyPlayers[i] is LeftForward)
                                hockeyPlayers[i].currentPosition = new Vector3(386, 0, -185);
                            else if (hockeyPlayers[i] is Center)
                                hockeyPlayers[i].currentPosition = new Vector3(219, 0, -185);
                            else if (hockeyPlayers[i] is RightForward)
                                hockeyPlayers[i].currentPosition = new Vector3(61, 0, -185);
                            else if (hockeyPlayers[i] is SixthPlayer)
                                hockeyPlayers[i].currentPosition = new Vector3(0, 0, -185);

                            SetRotation(hockeyPlayers[i], new Vector3(0, 0, 1));
                            hockeyPlayers[i].ResetActionVariablesFaceOff();
                        }

                        break;

                    // Negated home case 4: the defence is at Z = -180 and the wingers at Z = -40.
                    // LeftDefence moves to X = +90 because X changes sign together with Z.
                    case 4: //Boards faceoff
                        for (int i = 0; i < hockeyPlayers.Length; i++)
                        {
                            if (hockeyPlayers[i] is Goalie)
                                hockeyPlayers[i].currentPosition = new Vector3(0, 0, -660);
                            else if (hockeyPlayers[i] is LeftDefence)
                                hockeyPlayers[i].currentPosition = new Vector3(90, 0, -180);
                            else if (hockeyPlayers[i] is RightDefence)
                                hockeyPlayers[i].currentPosition = new Vector3(-90, 0, -180);
                            else if (hockeyPlayers[i] is LeftForward)
                                hockeyPlayers[i].currentPosition = new Vector3(180, 0, -40);
                            else if (hockeyPlayers[i] is Center)
                                hockeyPlayers[i].currentPosition = new Vector3(0, 0, -40);
                            else if (hockeyPlayers[i] is RightForward)
                                hockeyPlayers[i].currentPosition = new Vector3(-180, 0, -40);
                            else if (hockeyPlayers[i] is SixthPlayer)
                                hockeyPlayers[i].currentPosition = new Vector3(0, 0, -220);

                            SetRotation(hockeyPlayers[i], new Vector3(0, 0, 1));
                            hockeyPlayers[i].ResetActionVariablesFaceOff();
                        }

                        break;

                    // Negated home case 3. The center at (-219, 105) is 49 units toward the away
                    // net from drop point 5 at Z = 154, and the defence at Z = 20 stands between
                    // the forwards and the away goal.
                    case 5:
                        for (int i = 0; i < hockeyPlayers.Length; i++)
                        {
                            if (hockeyPlayers[i] is Goalie)
                                hockeyPlayers[i].currentPosition = new Vector3(0, 0, -660);
                            else if (hockeyPlayers[i] is LeftDefence)
                                hockeyPlayers[i].currentPosition = new Vector3(-125, 0, 20);
                            else if (hockeyPlayers[i] is RightDefence)
                                hockeyPlayers[i].currentPosition = new Vector3(-326, 0, 20);
                            else if (hockeyPlayers[i] is LeftForward)
                                hockeyPlayers[i].currentPosition = new Vector3(-61, 0, 105);
                            else if (hockeyPlayers[i] is Center)
                                hockeyPlayers[i].currentPosition = new Vector3(-219, 0, 105);
                            else if (hockeyPlayers[i] is RightForward)
                                hockeyPlayers[i].currentPosition = new Vector3(-386, 0, 105);
                            else if (hockeyPlayers[i] is SixthPlayer)
                                hockeyPlayers[i].currentPosition = new Vector3(0, 0, 105);

                            SetRotation(hockeyPlayers[i], new Vector3(0, 0, 1));
                            hockeyPlayers[i].ResetActionVariablesFaceOff();
                        }

                        break;

                    // Negated home case 2. The center at (219, 105) lines up with drop point 6 at
                    // X = 219.
                    case 6:
                        for (int i = 0; i < hockeyPlayers.Length; i++)
                        {
                            if (hockeyPlayers[i] is Goalie)
                                hockeyPlayers[i].currentPosition = new Vector3(0, 0, -660);
                            else if (hockeyPlayers[i] is LeftDefence)
                                hockeyPlayers[i].currentPosition = new Vector3(326, 0, 20);
                            else if (hockeyPlayers[i] is RightDefence)
                                hockeyPlayers[i].currentPosition = new Vector3(125, 0, 20);
                            else if (hockeyPlayers[i] is LeftForward)
                                hockeyPlayers[i].currentPosition = new Vector3(386, 0, 105);
                            else if (hockeyPlayers[i] is Center)
                                hockeyPlayers[i].currentPosition = new Vector3(219, 0, 105);
                            else if (hockeyPlayers[i] is RightForward)
                                hockeyPlayers[i].currentPosition = new Vector3(61, 0, 105);
                            else if (hockeyPlayers[i] is SixthPlayer)
                                hockeyPlayers[i].currentPosition = new Vector3(0, 0, 105);

                            SetRotation(hockeyPlayers[i], new Vector3(0, 0, 1));
                            hockeyPlayers[i].ResetActionVariablesFaceOff();
                        }

                        break;

                    // Negated home case 1. The center at (-219, 507) is 33 units toward the away
                    // net from drop point 7 at Z = 540.
                    case 7:
                        for (int i = 0; i < hockeyPlayers.Length; i++)
                        {
                            if (hockeyPlayers[i] is Goalie)
                                hockeyPlayers[i].currentPosition = new Vector3(0, 0, -660);
                            else if (hockeyPlayers[i] is LeftDefence)
                                hockeyPlayers[i].currentPosition = new Vector3(-125, 0, 230);
                            else if (hockeyPlayers[i] is RightDefence)
                                hockeyPlayers[i].currentPosition = new Vector3(-326, 0, 230);
                            else if (hockeyPlayers[i] is LeftForward)
                                hockeyPlayers[i].currentPosition = new Vector3(-61, 0, 507);
                            else if (hockeyPlayers[i] is Center)
                                hockeyPlayers[i].currentPosition = new Vector3(-219, 0, 507);
                            else if (hockeyPlayers[i] is RightForward)
                                hockeyPlayers[i].currentPosition = new Vector3(-386, 0, 507);
                            else if (hockeyPlayers[i] is SixthPlayer)
                                hockeyPlayers[i].currentPosition = new Vector3(0, 0, 400);

                            SetRotation(hockeyPlayers[i], new Vector3(0, 0, 1));
                            hockeyPlayers[i].ResetActionVariablesFaceOff();
                        }

                        break;

                    // Negated home case 0. The center at (219, 507) lines up with drop point 8,
                    // and the sixth player is at Z = 400.
                    case 8:
                        for (int i = 0; i < hockeyPlayers.Length; i++)
                        {
                            if (hockeyPlayers[i] is Goalie)
                                hockeyPlayers[i].currentPosition = new Vector3(0, 0, -660);
                            else if (hockeyPlayers[i] is LeftDefence)
                                hockeyPlayers[i].currentPosition = new Vector3(326, 0, 230);
                            else if (hockeyPlayers[i] is RightDefence)
                                hockeyPlayers[i].currentPosition = new Vector3(125, 0, 230);
                            else if (hockeyPlayers[i] is LeftForward)
                                hockeyPlayers[i].currentPosition = new Vector3(386, 0, 507);
                            else if (hockeyPlayers[i] is Center)
                                hockeyPlayers[i].currentPosition = new Vector3(219, 0, 507);
                            else if (hockeyPlayers[i] is RightForward)
                                hockeyPlayers[i].currentPosition = new Vector3(61, 0, 507);
                            else if (hockeyPlayers[i] is SixthPlayer)
                                hockeyPlayers[i].currentPosition = new Vector3(0, 0, 400);

                            SetRotation(hockeyPlayers[i], new Vector3(0, 0, 1));
                            hockeyPlayers[i].ResetActionVariablesFaceOff();
                        }
                        break;
                }

            }
        }

        /// <summary>
        /// Sets the facing from the sign of direction.Z. The callers pass only the literals -1 and
        /// 1, so the exact float comparisons match. For any other Z, only rotationMatrix is reset
        /// to identity; currentDirection and rotation keep their old values.
        /// </summary>
        private static void SetRotation(HockeyPlayer hockeyPlayer, Vector3 direction)
        {
            // Starting from identity keeps the turns from piling up across repeated face-offs.
            // Without it, a second call facing +Z would multiply in another 180 degrees and turn
            // the player back to -Z.
            hockeyPlayer.rotationMatrix = Matrix.Identity;
            //Object is Moving Towards -Z, i.e. towards away net
            if (direction.Z == -1)
            {
                // Facing -Z needs no turn, so this matches the model's unrotated pose.
                hockeyPlayer.currentDirection = new Vector3(0, 0, -1);
                // A turn of 0 degrees about Y leaves the matrix at identity. The multiply is kept
                // only so both branches have the same shape.
                hockeyPlayer.rotationMatrix =
                    hockeyPlayer.rotationMatrix * Matrix.CreateRotationY(MathHelper.ToRadians(0));
                // The quaternion is rebuilt from the same matrix, so the matrix and quaternion
                // forms of the orientation stay in agreement.
                hockeyPlayer.rotation =
                    Quaternion.CreateFromRotationMatrix(hockeyPlayer.rotationMatrix);
            }
                //Object is Moving Towards Z, i.e. towards home net
            else if (direction.Z == 1)
            {
                // Facing +Z is the half turn of the -Z pose about the vertical Y axis.
                hockeyPlayer.currentDirection = new Vector3(0, 0, 1);
                // 180 degrees about Y maps (0, 0, -1) to (0, 0, 1). Because the sine of pi in
                // floating point is tiny but not exactly zero, the matrix entries can differ very
                // slightly from exact -1 and 0.
                hockeyPlayer.rotationMatrix =
                    hockeyPlayer.rotationMatrix * Matrix.CreateRotationY(MathHelper.ToRadians(180));
                // For a half turn about Y, the quaternion has its weight almost entirely on the Y
                // component and almost none on W.
                hockeyPlayer.rotation =
                    Quaternion.CreateFromRotationMatrix(hockeyPlayer.rotationMatrix);
            } 
        }

        /// <summary>
        /// Returns one of nine drop points: X is -219, 0 or 219, and Z is -540, -154, 0, 154 or
        /// 540. Index k and index 8 - k give points that are negations of each other in X and Z,
        /// matching the half-turn rule between the two sides' player tables. Any index above 8
        /// returns Vector3.Zero.
        /// </summary>
        public static Vector3 GetPuckFaceOffPosition(byte faceOffPosition)
        {
            // Stays at zero when no case matches. That is the center of the ice, but at Y = 0
            // rather than the drop height of 300 used by every case.
            Vector3 dropPos = Vector3.Zero;
            switch (faceOffPosition)
            {
                case 0: //away Zone to the left of net
                    // Every drop point uses Y = 300, above the players' Y of 0, so the puck starts
                    // above the ice at the chosen spot.
                    dropPos = new Vector3(-219, 300, -540);
                    break;

                case 1: //away Zone to the right of net
                    dropPos = new Vector3(219, 300, -540);
                    break;

                case 2: //Bot away d-circle
                    // Same X as point 0, but Z = -154 sits between the away end zone and center
                    // ice.
                    dropPos = new Vector3(-219, 300, -154);
                    break;

                case 3: //Bot home d-circle
                    dropPos = new Vector3(219, 300, -154);
                    break;

                case 4: //center
                    // Only drop point on X = 0. The centers of both teams' case 4 layouts stand 40
                    // units on either side of it along Z.
                    dropPos = new Vector3(0, 300, 0);
                    break;
                case 5: //Top away d-circle
                    dropPos = new Vector3(-219, 300, 154);
                    break;

                case 6: //Top home d-circle
                    dropPos = new Vector3(219, 300, 154);
                    break;
                case 7: //Home Zone to the left of net
                    // Index 7 is the negation of index 1 (219, 300, -540) in X and Z, with Y kept
                    // at 300.
                    dropPos = new Vector3(-219, 300, 540);
                    break;

                case 8: //Home Zone to the right of net
                    dropPos = new Vector3(219, 300, 540);
                    break;
            }
            // The vector is returned by value, so a caller can change it without affecting later
            // calls.
            return dropPos;
        }
    }
}
