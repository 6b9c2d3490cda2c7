/*
 * Declares a callback that receives mesh buffers: the vertex count, positions, UVs, Color32 colors
 * and the MeshGenerator that owns them.
 */
using UnityEngine;

namespace Spine.Unity
{
    public delegate void MeshGeneratorDelegate (MeshGeneratorBuffers buffers);

    public struct MeshGeneratorBuffers
    {
        public int vertexCount;
        public Vector3[] vertexBuffer;
        public Vector2[] uvBuffer;
        public Color32[] colorBuffer;

        public MeshGenerator meshGenerator;
    }
}
