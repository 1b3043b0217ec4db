using System;
using System.Threading;
using UnityAOT;

namespace Multiplayer.Tests
{
    /// <summary>
    /// Waits for an operation or a condition that the stand-in's worker thread completes.
    /// </summary>
    static class Wait
    {
        public static T For<T>(T op) where T : AsyncOp<T>
        {
            Until(() => op.IsComplete);
            return op;
        }

        public static void Until(Func<bool> condition)
        {
            DateTime end = DateTime.UtcNow.AddSeconds(10);
            while (!condition())
            {
                if (DateTime.UtcNow > end)
                {
                    throw new TimeoutException();
                }
                Thread.Sleep(5);
            }
        }
    }
}
