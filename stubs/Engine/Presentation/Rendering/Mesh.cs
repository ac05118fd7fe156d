// Stand-in for UnityEngine.Mesh: holds blend shape names only; no geometry.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        private readonly List<string> blendShapes = new List<string>();

        public Mesh()
        {
        }

        // Records the shape's name; the vertex deltas are not kept.
        public void AddBlendShapeFrame(string shapeName, float frameWeight, Vector3[] deltaVertices, Vector3[] deltaNormals, Vector3[] deltaTangents)
        {
            if (!blendShapes.Contains(shapeName))
            {
                blendShapes.Add(shapeName);
            }
        }

        // -1 when the mesh has no blend shape of that name, as in the engine.
        public int GetBlendShapeIndex(string blendShapeName) => blendShapes.IndexOf(blendShapeName);
    }
}
