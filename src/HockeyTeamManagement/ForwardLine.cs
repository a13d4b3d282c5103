using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using HockeyAction.Screens.MenuScreens;

namespace HockeyAction.HockeyTeamManagement
{
    /// <summary>
    /// Represents one Forward Line
    /// </summary>
    public class ForwardLine
    {
        // Use Player.Number to allocate specific player to a forwardline
        // forwardLine.leftForward = 29(leftforward Number)

        public byte leftForward; // Left Forward Player Number 00-99, where 255 = Undefined;
        /// <summary>
        /// Player numbers run from 00 to 99, and 255 marks an empty position.
        /// </summary>
        public byte center; // Center Forward Player Number 00-99, where 255 = Undefined
        public byte rightForward; // Right Forward Player Number 00-99, where 255 = Undefined
        
        public ForwardLine(byte leftForward, byte center, byte rightForward)
        {
            this.leftForward = leftForward;
            this.center = center;
            this.rightForward = rightForward;
        }

        
        
        
    }
}
