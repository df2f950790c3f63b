/*
 * Builds a tapered, open cylinder of 12 columns by 7 rings when the object starts, writes it into
 * the MeshFilter's mesh, and hands that mesh to the InteractiveCloth. The cloth is then pinned to
 * the colliders of the rim objects. On four listed device models, outside the editor, the
 * ClothRenderer is swapped for the plain MeshRenderer. setWind can be called afterwards to drive
 * the cloth along x from one scalar.
 */
using UnityEngine;

public class MeshNetBehavior : MonoBehaviour {

    /// <summary>
    /// The cloth is attached to the collider of each object in this array at the end of buildMesh.
    /// </summary>
    public GameObject[] rim_objects;

	// Use this for initialization
	void Start () {
	
        buildMesh();

	}

    /// <summary>
    /// A wind of 1 gives an external acceleration of 7 and a random acceleration of 3, both along x
    /// only.
    /// </summary>
    public void setWind(float wind)
    {
        InteractiveCloth cloth = GetComponent<InteractiveCloth>();
        cloth.externalAcceleration = new Vector3(wind * 7.0f, 0.0f, 0.0f);
        cloth.randomAcceleration = new Vector3(wind * 3.0f, 0.0f, 0.0f);
    }

    void buildMesh()
    {
        // The radius starts at 1.714 and shrinks by 0.2 per ring, so ring 6 has radius 0.514. A
        // phase_offset of 0 keeps every column at the same angle on every ring.
        int num_columns = 12;
        int num_rows = 7;
        float phase_offset = 0.0f;
        float cylinder_scalar_start = 1.714f;
        float cylinder_scalar_stride = 0.20f;

        
        // Each entry is the drop from ring i to the ring below it. Only six entries are set, so
        // the last one stays 0.
        float[] vertical_stepping = new float[num_rows];
        vertical_stepping[0] = 0.24f;
        vertical_stepping[1] = 0.24f;
        vertical_stepping[2] = 0.28f;
        vertical_stepping[3] = 0.32f;
        vertical_stepping[4] = 0.40f;
        vertical_stepping[5] = 0.40f;

        
        // The gaps add up to 1.88, so mesh_height is -1.88, the height of the lowest ring.
        float mesh_height = 0;
        for (int i = 0; i < num_rows; i++)
        {
            mesh_height -= vertical_stepping[i];
        }

        Mesh mesh = GetComponent<MeshFilter>().mesh;
        Vector3[] vertices = new Vector3[num_columns * num_rows];
        Vector3[] normals = new Vector3[num_columns * num_rows];
        Vector2[] uv = new Vector2[num_columns * num_rows];
        int[] triangles = new int[num_columns * 3 * num_rows*2];

        float height = 0.0f;
        // generating vertices
        for (int i = 0; i < num_rows; i++)
        {
            float cylinder_scalar = cylinder_scalar_start - i * cylinder_scalar_stride;
            for (int j = 0; j < num_columns; j++)
            {
                // Column j sits at angle 2πj/12, in 30° steps, with x = -r·sin and z = r·cos.
                vertices[i * num_columns + j] = new Vector3(cylinder_scalar * -Mathf.Sin(i * phase_offset + 2.0f * Mathf.PI * j / num_columns),
                        height, cylinder_scalar * Mathf.Cos(i * phase_offset + 2.0f * Mathf.PI * j / num_columns));
                // The vertex position itself serves as the normal.
                normals[i * num_columns + j] = vertices[i * num_columns + j];

                // calculating UVs
                float X = 0.0f;
                // Both branches give |atan2(x,z)|/π, so U goes from 0 up to 1 and back around the
                // ring. For example, j=3 and j=9 both get 0.5.
                if( vertices[i*num_columns+j].x < 0.0f)
                {
                    X = -( Mathf.Atan2(vertices[i*num_columns+j].x, vertices[i*num_columns+j].z) / Mathf.PI);
                } else {
                    X = Mathf.Atan2(vertices[i*num_columns+j].x, vertices[i*num_columns+j].z) / Mathf.PI;
                }
                // V is the height divided by mesh_height, so ring 0 maps to 0 and the lowest ring,
                // at -1.88, maps to 1.
                uv[i * num_columns + j] = new Vector2(X,
                        vertices[i * num_columns + j].y / mesh_height);
            }
            height -= vertical_stepping[i];
        }

        // throw it on the mesh
        mesh.vertices = vertices;
        mesh.uv = uv;

        // generating triangles
        int v1, v2;
        int rows = 0;
        // Each band between ring i and ring i+1 writes two strips of 12 triangles, 36 ints per
        // strip. `rows` counts the strips written so far.
        for (int i = 0; i < num_rows - 1; i++)
        {
            v1 = i * num_columns;
            v2 = (i + 1) * num_columns;
            for (int m = rows * (num_columns * 3); m < (rows + 1) * (num_columns * 3); m+=3)
            {
                triangles[m] = v1;
                // The last column wraps back to column 0 of the same ring. For example, i=0 and
                // j=11 give the triangle (11, 0, 23).
                if (v1 < (i + 1) * num_columns - 1)
                {
                    triangles[m + 1] = v1 + 1;
                }
                else
                {
                    triangles[m + 1] = v1 - (num_columns - 1);
                }
                triangles[m + 2] = v2;
                v1++;
                v2++;
            }
            rows++;

            v1 = i * num_columns;
            v2 = (i + 1) * num_columns;
            for (int m = rows * (num_columns * 3); m < (rows + 1) * (num_columns * 3); m+=3)
            {
                triangles[m] = v1 + 1;
                triangles[m + 1] = v2 + 1;
                triangles[m + 2] = v2;
                // The last column's second triangle closes the seam. With i=0 it becomes (12, 23,
                // 0), the same winding as (0, 12, 23).
                if (v1 > (i + 1) * num_columns - 2)
                {
                    triangles[m + 1] = v2;
                    triangles[m + 2] = v1 - (num_columns - 1);
                }
                v1++;
                v2++;
            }
            rows++;
        }

        // shove generated data onto the mesh
        mesh.triangles = triangles;
        mesh.normals = normals;

        InteractiveCloth cloth = GetComponent<InteractiveCloth>();
        cloth.mesh = mesh;

        // attach all rim objects
        for (int i = 0; i < rim_objects.Length; i++)
        {
            cloth.AttachToCollider(rim_objects[i].collider, false, true);
        }

        string device_name = SystemInfo.deviceModel;
        Debug.Log("DEVICE NAME "+ device_name);
        
        // The editor always keeps the ClothRenderer. Any other device only logs a message.
        if( !Application.isEditor )
        {
            if (device_name == "samsung SCH-I800")
            {
                GetComponent<ClothRenderer>().enabled = false;
                GetComponent<MeshRenderer>().enabled = true;
            }
            else if (device_name == "samsung GT-P3113")
            {
                GetComponent<ClothRenderer>().enabled = false;
                GetComponent<MeshRenderer>().enabled = true;
            }
            else if (device_name == "samsung Galaxy Nexus")
           {
                GetComponent<ClothRenderer>().enabled = false;
                GetComponent<MeshRenderer>().enabled = true;
            }
            else if( device_name == "samsung Nexus 10")
            {
                GetComponent<ClothRenderer>().enabled = false;
                GetComponent<MeshRenderer>().enabled = true;
            }
            else
            {
                Debug.Log("Showing net");
            }  
        }
    }
}
