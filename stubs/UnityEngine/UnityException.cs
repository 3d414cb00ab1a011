// Stand-in for Unity's UnityException (not the engine; just enough for the game's scripts to run).
using System;

namespace UnityEngine
{
    public class UnityException : Exception
    {
        public UnityException()
        {
        }

        public UnityException(string message) : base(message)
        {
        }
    }
}
