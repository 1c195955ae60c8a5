// Stand-in for the sign-in service behind UnityEngine.Social (the platform's achievements), not
// rebuilt: nobody is signed in until a caller sets localUser.authenticated (nothing in the game
// does); ReportProgress keeps the achievement's id and answers its callback.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class LocalUser
    {
        public bool authenticated;
    }

    public static class Social
    {
        public static readonly LocalUser localUser = new LocalUser();
        public static readonly List<string> reported = new List<string>();

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            reported.Add(achievementID);
            callback(true);
        }
    }
}
