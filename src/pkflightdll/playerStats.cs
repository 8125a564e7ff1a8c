/*
 * Nests trick unlock and price data inside skills, which playerStats combines with a coin count
 * and three cloth selection indexes.
 */
using UnityEngine;


namespace pkflightdll
{
    public struct trick
    {
        public bool unlocked;
        public int price;
    }

    public struct skills
    {
        /// <summary>
        /// Is null in a new struct until an array is assigned.
        /// </summary>
        public trick[] trick;
        public int jumpPower;
        public int flipSpeed;
    }
  
    public struct playerStats
    {
        public skills heroSkills;
        public int coinCount;
        public int topClothSelectedIndex;
        public int bottomClothSelectedIndex;
        public int footClothSelectedIndex;
    }
}
