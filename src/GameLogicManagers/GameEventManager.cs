using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;

namespace HockeyAction.GameLogicManagers
{
    /// <summary>
    /// Keeps penalties and goals in separate lists, in the order they happened.
    /// </summary>
    public class GameEventManager
    {
        //Penalties
        public List<GameEventInformation> penaltyEvents;
        public List<GameEventInformation> goalEvents;


        public GameEventManager()
        {
            // 20 is only the starting capacity; the lists grow past it.
            penaltyEvents = new List<GameEventInformation>(20);
            goalEvents = new List<GameEventInformation>(20);
        }

        /// <summary>
        /// Adds a game event to the list
        /// </summary>
        /// <param name="period">At which period the penalty occurred</param>
        /// <param name="time">At which time the penalty occurred (in milliseconds)</param>
        /// <param name="penaltyType">The type of penalty is a faceoff was not drawn in the correct area etc.</param>
        /// <param name="playerName">The name of the player who commited the penatly</param>
        public void AddPenaltyEvent(int period, int time, string penaltyType, string playerName)
        {
            penaltyEvents.Add(new GameEventInformation (period, time, penaltyType + " by " + playerName));
        }

        /// <summary>
        /// Adds a game event to the list
        /// </summary>
        /// <param name="period">At which period the goal occurred</param>
        /// <param name="time">At which time the goal occurred (in milliseconds)</param>
        /// <param name="currentScore">The current score of the hockey game</param>
        /// <param name="playerName">The name of the player who scored the goal</param>
        public void AddGoalEvent(int period, int time, string currentScore, string playerName)
        {
            goalEvents.Add(new GameEventInformation(period, time, currentScore + " by " + playerName));
        }

        /// <summary>
        /// Returns the string of the last penalty function
        /// </summary>
        public string GetTheLatestPenaltyEvent()
        {
            // Needs at least one penalty event. With none, index -1 throws.
            int latestIndex = penaltyEvents.Count - 1;
            // Format 0 gives "message - m:ss".
            return penaltyEvents[latestIndex].GetGameEventInformation(0);
        }

        /// <summary>
        /// Returns the string of the last goal function
        /// </summary>
        public string GetTheLatestGoalEvent()
        {
            // Needs at least one goal event. With none, index -1 throws.
            int latestIndex = goalEvents.Count - 1;
            return goalEvents[latestIndex].GetGameEventInformation(0);
        }

        /// <summary>
        /// Wraps each event's format 2 text word by word to fit lineWidth. Every event starts on a
        /// new line and never shares one with another event.
        /// </summary>
        public List<string> GetGameEventLines(List<GameEventInformation> gameEventList, SpriteFont font, float lineWidth)
        {
            List<string> wrappedLines = new List<string>();

            string currentLine = "";

            for (int i = 0; i < gameEventList.Count; i++)
            {
                string[] words = gameEventList[i].GetGameEventInformation(2).Split(' ');
                for (int j = 0; j < words.Length; j++)
                {
                    float width = font.MeasureString(words[j]).X;
                    float size = font.MeasureString(currentLine).X + width;
                    // The measured width includes the trailing space already added to the line,
                    // and a line must stay strictly under lineWidth.
                    if (size < lineWidth)
                    {
                        currentLine = currentLine + words[j] + " ";
                    }
                    else
                    {
                        wrappedLines.Add(currentLine);
                        currentLine = string.Empty;
                        currentLine = currentLine + words[j] + " ";
                    }
                }
                wrappedLines.Add(currentLine);
                currentLine = string.Empty;
            }

            return wrappedLines;
        }    
    }

    /// <summary>
    /// Keeps track of when a game event occurred.
    /// </summary>
    public class GameEventInformation
    {
        public int periodNumber;
        public int time;
        public string message;

        public GameEventInformation(int periodNumber, int time, string message)
        {
            this.periodNumber = periodNumber;
            this.time = time;
            this.message = message;
        }

        public string GetGameEventInformation(byte messageTimeOrder)
        {
            string eventText = string.Empty;
            // Example: 125400 ms gives 2 minutes and (125400 - 120000) / 1000 = 5 seconds, shown
            // as "2:05".
            int timeMinutes = time / 60000;
            int timeSeconds = (time - timeMinutes * 60000) / 1000;
            string displayString = timeMinutes + ":" + string.Format("{0:00}", timeSeconds);

            // Any value other than 0, 1 or 2 returns an empty string.
            if (messageTimeOrder == 0)
                eventText = message + " - " + displayString;

            else if (messageTimeOrder == 1)
                eventText = displayString + " - " + message;
            else if (messageTimeOrder == 2)
                eventText = periodNumber + " - " + displayString + " - " + message;

            return eventText;
        }        
    }
}
