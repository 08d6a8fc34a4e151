using UnityEngine;

namespace EvbeVan.GGJ2020_Repair
{
    /// <summary>
    /// The path the body walks in one level, loaded from Resources/Levels
    /// </summary>
    public class SingleLevel : ScriptableObject
    {
        PointStruct[] m_Points;
        public PointStruct[] Points
        {
            get { return m_Points; }
            set { m_Points = value; }
        }
    }

    public struct PointStruct
    {
        Vector2 m_PointPos;
        public Vector2 PointPos
        {
            get { return m_PointPos; }
            set { m_PointPos = value; }
        }

        //The screen is black from reaching this point until a point that is not a cut
        bool m_IsCut;
        public bool IsCut
        {
            get { return m_IsCut; }
            set { m_IsCut = value; }
        }
    }
}
