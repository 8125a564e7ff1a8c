using UnityEngine;

namespace pkflightdll
{
    public enum clothType
    {
        NONE,
        big
    }

    [System.Serializable]
    public struct cloth
    {
        /// <summary>
        /// Size class of the outfit item, either NONE or big.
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
