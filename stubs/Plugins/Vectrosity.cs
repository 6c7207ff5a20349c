// Stand-in for the Vectrosity asset's VectorLine: keeps its points, colour and width, and lays
// points out on a circle; drawing shows nothing.
using UnityEngine;

namespace Vectrosity
{
    public class VectorLine
    {
        public string name;
        public Vector3[] points3;
        public Color color;
        public Material material;
        public float lineWidth;

        public VectorLine(string name, Vector3[] points, Color color, Material material, float width)
        {
            this.name = name;
            points3 = points;
            this.color = color;
            this.material = material;
            lineWidth = width;
        }

        /// <summary>Spreads the points evenly round a circle about origin, in the plane facing up.</summary>
        public void MakeCircle(Vector3 origin, Vector3 up, float radius)
        {
            if (points3 == null || points3.Length < 2) return;
            Quaternion turn = Quaternion.FromToRotation(Vector3.up, up.normalized);
            int segments = points3.Length - 1;
            for (int i = 0; i <= segments; i++)
            {
                float a = 2f * Mathf.PI * i / segments;
                points3[i] = origin + turn * new Vector3(Mathf.Cos(a) * radius, 0f, Mathf.Sin(a) * radius);
            }
        }

        /// <summary>Would draw the line in the scene for time seconds; nothing is drawn here.</summary>
        public void Draw3DAuto(float time) { }
    }
}
