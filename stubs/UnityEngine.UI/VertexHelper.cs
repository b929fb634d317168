// Stand-in for UnityEngine.UI.VertexHelper (Unity UI): the vertex and index lists a graphic's mesh is built from.
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class VertexHelper
    {
        private readonly List<Vector3> m_Positions = new List<Vector3>();
        private readonly List<int> m_Indices = new List<int>();

        public void Clear()
        {
            m_Positions.Clear();
            m_Indices.Clear();
        }
    }
}
