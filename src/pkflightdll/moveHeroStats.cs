/*
 * Pairs two flags, letJump and letFlip, as one value.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace pkflightdll
{
    public struct moveHeroStats
    {
        public bool letJump;
        public bool letFlip;

    }
}
