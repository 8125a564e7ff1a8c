/*
 * Plain counters and totals for play; every field is int except maximumHeight, a float.
 */
using UnityEngine;

namespace pkflightdll
{
    public struct statistics
    {
        public int totalScore;
        public int jumps;
        public int doubleFlips;
        public int tripleFlips;
        public int falls;
        public int completedMathes;
        public int totalCoinsReceived;
        public float maximumHeight;
        public int timeInTheGame;
    }
}
