// A plain stand-in for the Unity Ads service, so that the game's scripts run without it: not Unity's code.
// Every video is ready; its result reaches the callback on the next frame, as after the video has played.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        // What the videos shown from now on report; the host sets it.
        public static ShowResult outcome = ShowResult.Finished;

        public static bool IsReady() { return true; }

        /// <summary>
        /// placementId is ignored here, while Unity shows that placement's ad.
        /// </summary>
        public static void Show(string placementId, ShowOptions showOptions)
        {
            ShowResult result = outcome;
            Engine.later.Add(() => showOptions.resultCallback(result));
        }
    }
}
