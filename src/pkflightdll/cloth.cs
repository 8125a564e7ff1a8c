using UnityEngine;

namespace pkflightdll
{
    public enum clothType
    {
        small,
        big
    }

    [System.Serializable]
    public struct cloth
    {
        /// <summary>
        /// Size class of the outfit item, either small or big.
        /// </summary>
        public clothType type;
        public Mesh mesh;
        public Material material;
        public Sprite image;
        public int price;
        /// <summary>
        /// Stays false until bought; price only matters while this is false.
        /// </summary>
        public bool purchased;
    }
}
