// Stand-in for the rewarded-video ad service (UnityEngine.Advertisements): prints that a video was
// shown and answers Finished, or the result that a test sets.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        /// <summary>The result that the next videos end with; only tests change it.</summary>
        internal static ShowResult nextResult = ShowResult.Finished;

        public static void Show(string placementId, ShowOptions showOptions)
        {
            Console.WriteLine("rewarded video shown");
            showOptions.resultCallback?.Invoke(nextResult);
        }
    }
}
