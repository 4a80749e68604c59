/*
 * Builds a flat grid mesh on this object's MeshFilter at Start, and again whenever S is pressed.
 * CreateMesh walks a size.x by size.y lattice and adds one vertex, UV and normal per point to the
 * shared lists. It then adds two triangles per cell and copies the lists into a new Mesh.
 * ResetData empties the lists before each build, so a rebuild never adds onto the previous data.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(MeshFilter))]
public class SquareMeshCreator : MonoBehaviour
{
    private enum PassType
    {
        calm, wave
    }

    [SerializeField]
    private float unitLength = 0.0003f;

    [SerializeField]
    private Vector2 ratio = Vector2.one;

    /// <summary>
    /// Counts of grid points per axis, not a world size; 100 by 100 gives 10000 vertices.
    /// </summary>
    [SerializeField]
    private Vector2 size = new Vector2(100, 100);

    private List<Vector3> vertices = new List<Vector3>();
    private List<Vector2> uvs = new List<Vector2>();
    private List<int> triangleNodes = new List<int>();
    private List<Vector3> normals = new List<Vector3>();

    private MeshFilter filter;

    // Use this for initialization
    void Start()
    {
        CreateMeshs();
    }

    private void CreateMeshs()
    {
        ResetData();
        filter = gameObject.GetComponent<MeshFilter>();
        filter.mesh = CreateMesh();
    }

    private void ResetData()
    {
        vertices.Clear();
        uvs.Clear();
        triangleNodes.Clear();
        normals.Clear();
    }

    private Mesh CreateMesh()
    {
        Mesh mesh = new Mesh();
        Vector2 node = new Vector2();
        for (int i = 0; i < size.x; ++i)
            for (int j = 0; j < size.y; ++j)
            {
                node.Set(i, j);
                AddVert(node);
                AddUVs(node);
                AddNormals();
            }

        for (int i = 0; i < size.x - 1; ++i)
            for (int j = 0; j < size.y - 1; ++j)
            {
                node.Set(i, j);
                AddTriangles(node);
            }

        mesh.vertices = vertices.ToArray();
        mesh.triangles = triangleNodes.ToArray();
        mesh.uv = uvs.ToArray();
        mesh.normals = normals.ToArray();
        return mesh;
    }

    private void AddVert(Vector2 node)
    {
        float x = unitLength * ratio.x;
        float z = unitLength * ratio.y;
        // Subtracts half the grid extent to centre the grid on the origin. With size 100,
        // unitLength 0.0003 and ratio 1, x runs from -0.01485 to 0.01485. The node's y goes into
        // the Vector3 y component, so the grid lies in the XY plane.
        vertices.Add(new Vector3(node.x * x - 0.5f * (size.x - 1) * x, node.y * z - 0.5f * (size.y - 1) * z, 0));
    }

    private void AddUVs(Vector2 node)
    {
        // Maps the first point on each axis to 0 and the last to 1; a size of 1 on an axis makes
        // the divisor zero.
        uvs.Add(new Vector2(node.x / (size.x - 1), node.y / (size.y - 1)));
    }

    private void AddNormals()
    {
        normals.Add(Vector3.back);
    }
    private void AddTriangles(Vector2 node)
    {
        // Point (i, j) has index i*size.y+j, which matches the fill order above. For cell (0,0)
        // with size.y 100, the two triangles are 1,100,0 and 1,101,100.
        triangleNodes.Add((int)(node.x * size.y + node.y + 1));
        triangleNodes.Add((int)((node.x + 1) * size.y + node.y));
        triangleNodes.Add((int)(node.x * size.y + node.y));
        triangleNodes.Add((int)(node.x * size.y + node.y + 1));
        triangleNodes.Add((int)((node.x + 1) * size.y + node.y + 1));
        triangleNodes.Add((int)((node.x + 1) * size.y + node.y));
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.S))
        {
            CreateMeshs();
        }
    }


}
