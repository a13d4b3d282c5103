// Stand-in for the Xbox on-screen keyboard of XNA 4.0's Guide (Microsoft.Xna.Framework.GamerServices).
// The keyboard is host UI, so here it is plain: the title and description go to standard output,
// and one line of standard input, read without blocking the game, is the typed text. End of input
// cancels, which the game sees as null.
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Microsoft.Xna.Framework.GamerServices
{
    public static partial class Guide
    {
        public static IAsyncResult BeginShowKeyboardInput(PlayerIndex player, string title, string description, string defaultText, AsyncCallback callback, object state)
        {
            Console.WriteLine(title);
            Console.WriteLine(description + " [" + defaultText + "]");

            // The input is the one in place when the keyboard opens, even if the line comes later.
            TextReader input = Console.In;
            Task<string> readLine = Task.Factory.StartNew(s => input.ReadLine(), state);

            if (callback != null)
                readLine.ContinueWith(task => callback(task));

            return readLine;
        }

        /// <summary>Returns the typed line, or null when the input was cancelled.</summary>
        public static string EndShowKeyboardInput(IAsyncResult result)
        {
            return ((Task<string>)result).Result;
        }
    }
}
