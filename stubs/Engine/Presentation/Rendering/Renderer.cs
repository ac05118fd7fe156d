// Stand-in for UnityEngine.Renderer, MeshRenderer, SkinnedMeshRenderer and TrailRenderer: keep their materials
// (and blend shape weights); draw nothing. Reading material(s) gives this renderer its own copies, as the engine does.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material[] rendererMaterials = new Material[0];
        [NonSerialized] private List<Material> ownCopies = new List<Material>();

        public Material sharedMaterial
        {
            get => rendererMaterials.Length > 0 ? rendererMaterials[0] : null;
            set => SetFirst(value);
        }

        public Material[] sharedMaterials
        {
            get => (Material[])rendererMaterials.Clone();
            set => rendererMaterials = value == null ? new Material[0] : (Material[])value.Clone();
        }

        public Material material
        {
            get
            {
                MakeOwnCopies();
                return sharedMaterial;
            }
            set => SetFirst(value);
        }

        public Material[] materials
        {
            get
            {
                MakeOwnCopies();
                return sharedMaterials;
            }
            set => sharedMaterials = value;
        }

        private void SetFirst(Material value)
        {
            if (rendererMaterials.Length == 0)
            {
                rendererMaterials = new Material[1];
            }
            rendererMaterials[0] = value;
        }

        private void MakeOwnCopies()
        {
            ownCopies ??= new List<Material>();
            for (int i = 0; i < rendererMaterials.Length; i++)
            {
                Material m = rendererMaterials[i];
                if (m == null || ownCopies.Exists(c => ReferenceEquals(c, m)))
                {
                    continue;
                }
                Material copy = new Material(m);
                copy.name = m.name + " (Instance)";
                ownCopies.Add(copy);
                rendererMaterials[i] = copy;
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
        private Mesh mesh;
        private Dictionary<int, float> blendShapeWeights = new Dictionary<int, float>();

        public Mesh sharedMesh
        {
            get => mesh;
            set => mesh = value;
        }

        /// <summary>
        /// This stub stores a weight for any index, with or without a sharedMesh, and an index
        /// never set reads 0; Unity checks the index against the mesh's blend shapes.
        /// </summary>
        public void SetBlendShapeWeight(int index, float value)
        {
            blendShapeWeights[index] = value;
        }

        public float GetBlendShapeWeight(int index) => blendShapeWeights.TryGetValue(index, out float value) ? value : 0f;
    }

    public class TrailRenderer : Renderer
    {
    }
}
