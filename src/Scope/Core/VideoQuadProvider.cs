using UnityEngine;

namespace Scope.Core
{
    /// <summary>
    /// Builds a quad that fills the camera's view.
    /// </summary>
    public static class VideoQuadProvider
    {
        public static Mesh MakeQuad(Matrix4x4 projectionMatrix)
        {
            var mesh = new Mesh();

            mesh.vertices = VerticesForFullScreenQuadInCameraSpace(projectionMatrix);

            // Two triangles share the diagonal from vertex 0 to vertex 2.
            mesh.triangles = new[] { 0, 1, 2, 0, 2, 3 };
            // Each UV pairs with the vertex at the same index; the top-right corner (1,1) maps to
            // UV (1,1).
            mesh.uv = new[]
            {
            new Vector2(1, 1),
            new Vector2(1, 0),
            new Vector2(0, 0),
            new Vector2(0, 1)
        };

            return mesh;
        }

        public static Vector3[] VerticesForFullScreenQuadInCameraSpace(Matrix4x4 projectionMatrix)
        {
            var invProj = projectionMatrix.inverse;

            //these coordinates correspond to the four corners of the screen, in camera space
            var vertices = new[]
            {
            new Vector3(1, 1, 0.99f),  
            new Vector3(1, -1, 0.99f),  
            new Vector3(-1, -1, 0.99f), 
            new Vector3(-1, 1, 0.99f),  
        };
            var convVertices = new Vector3[4];

            for (int i = 0; i < 4; i++)
            {
                // MultiplyPoint performs the perspective divide, turning clip-space corners into
                // camera-space positions.
                convVertices[i] = invProj.MultiplyPoint(vertices[i]);
                convVertices[i].z *= -1; //unity uses a left handed matrix, so the third axis is going the opposite way we expect.
            }
            return convVertices;
        }
    }
}
