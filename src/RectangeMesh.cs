/*
 * Builds a flat 1×1 mesh made of a 10×10 grid of 0.1-sized tiles, with every triangle owning its
 * own vertices. PlayEffect starts a scatter effect and turns off the BoxCollider2D. Update then
 * moves each triangle along its own random direction for MoveTime seconds and moves it back for
 * the same time. At the end it snaps every vertex to its stored position and turns the collider
 * back on.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
public class RectangeMesh : MonoBehaviour
{
    private Mesh mesh;

    public float MoveSpeed = 1;
    public float MoveTime = 10;
    /// <summary>
    /// True while the effect runs; Update clears it once totalTime drops below zero.
    /// </summary>
    private bool isTile = false;
    private float totalTime = 0;
    /// <summary>
    /// Keyed by the first vertex index of each triangle (0, 3, 6, …); each value is a random
    /// direction in the XY plane with components in [-1, 1].
    /// </summary>
    private Dictionary<int, Vector3> dire = new Dictionary<int, Vector3>();
    /// <summary>
    /// Set after the first effect frame and never cleared, so the directions and rest positions
    /// captured then are reused by every later PlayEffect.
    /// </summary>
    private bool isFirstMove = false;
    /// <summary>
    /// True during the outward phase and false during the return phase.
    /// </summary>
    private bool isadd = true;
    /// <summary>
    /// Rest position of every vertex, captured on the first effect frame and restored when the
    /// effect ends.
    /// </summary>
    private Dictionary<int, Vector3> ver = new Dictionary<int, Vector3>();

    // Use this for initialization
    void Start()
    {
        // A single unit quad made of two triangles; StartTile replaces it right away.
        Vector3[] vertics = new Vector3[]{
            new Vector3(0,0,0),
            new Vector3(0,1,0),
            new Vector3(1,1,0),
            new Vector3(0,0,0),
            new Vector3(1,1,0),
            new Vector3(1,0,0)
        };

        Vector2[] uvs = new Vector2[]{
            new Vector2(0,0),
            new Vector2(0,1),
            new Vector2(1,1),
            new Vector2(0,0),
            new Vector2(1,1),
            new Vector2(1,0)
        };

        int[] trians = new int[]{
            0,1,2,3,4,5
        };

        mesh = new Mesh();
        GetComponent<MeshFilter>().mesh = mesh;

        mesh.vertices = vertics;
        mesh.uv = uvs;
        mesh.triangles = trians;

        // StartTile writes into the mesh field, so it must run after the mesh is created and
        // assigned.
        StartTile();
    }

    public void StartTile()
    {
        // 10 columns × 10 rows × 6 vertices = 600. Vertices are not shared, so each triangle can
        // be moved on its own.
        Vector3[] vertics = new Vector3[10 * 10 * 6];
        Vector2[] uvs = new Vector2[10 * 10 * 6];
        int[] trians = new int[10 * 10 * 6];

        //每个循环前进0.1 大小0.1平铺

        int index = 0;
        int uvindex = 0;
        for (int i = 0; i < 10; i++)
        {
            for (int j = 0; j < 10; j++)
            {
                // Tile (i, j) spans x from i*0.1 to (i+1)*0.1 and y likewise; tile (2, 3) covers x
                // 0.2–0.3 and y 0.3–0.4. Its triangles are (bottom-left, top-left, top-right) and
                // (bottom-left, top-right, bottom-right).
                vertics[index++] = new Vector3(i * 0.1f, j * 0.1f, 0);
                vertics[index++] = new Vector3(i * 0.1f, (j + 1) * 0.1f);
                vertics[index++] = new Vector3((i + 1) * 0.1f, (j + 1) * 0.1f);

                vertics[index++] = new Vector3(i * 0.1f, j * 0.1f, 0);
                vertics[index++] = new Vector3((i + 1) * 0.1f, (j + 1) * 0.1f);
                vertics[index++] = new Vector3((i + 1) * 0.1f, j * 0.1f);

                // The UVs equal the vertex XY, so one copy of the texture spans the whole grid;
                // each Vector3 converts to a Vector2 by dropping z.
                uvs[uvindex++] = new Vector3(i * 0.1f, j * 0.1f, 0);
                uvs[uvindex++] = new Vector3(i * 0.1f, (j + 1) * 0.1f);
                uvs[uvindex++] = new Vector3((i + 1) * 0.1f, (j + 1) * 0.1f);

                uvs[uvindex++] = new Vector3(i * 0.1f, j * 0.1f, 0);
                uvs[uvindex++] = new Vector3((i + 1) * 0.1f, (j + 1) * 0.1f);
                uvs[uvindex++] = new Vector3((i + 1) * 0.1f, j * 0.1f);
            }
        }

        // Each vertex is used exactly once and in order, so the index list is simply 0 to 599.
        for (int i = 0; i < vertics.Length; i++)
        {
            trians[i] = i;
        }

        // Vertices go in before triangles so that indices up to 599 are in range when the
        // triangles are set.
        mesh.vertices = vertics;
        mesh.uv = uvs;
        mesh.triangles = trians;
    }

    // Update is called once per frame
    void Update()
    {
        if (isTile == true)
        {
            if (isadd == true)//加入时间
            {
                // Outward phase: time builds up until it passes MoveTime, then motion reverses.
                totalTime += Time.deltaTime;
                if (totalTime > MoveTime)
                {
                    isadd = false;
                }
            }
            else//减去时间,，
            {
                // Return phase: time counts back down, and the frame that takes it below zero ends
                // the effect.
                totalTime -= Time.deltaTime;
                if (totalTime < 0)
                {
                    isTile = false;
                }
            }

            // The array is edited and then assigned back to the mesh at the end of the loop.
            Vector3[] tempVer = mesh.vertices;
            Vector3 collidelocaction = new Vector3(-1, 1, 0);
            // Steps one triangle (three vertices) at a time, 200 triangles in all. All three
            // vertices share one direction, so each triangle keeps its shape while it moves.
            for (int i = 0; i < tempVer.Length; i += 3)
            {
                //计算idrect
                if (isFirstMove == false)
                {
                    dire[i] = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), 0f);
                    ver[i] = tempVer[i];
                    ver[i + 1] = tempVer[i + 1];
                    ver[i + 2] = tempVer[i + 2];
                }

                if (isadd == true)
                {
                    // Offset per frame is dire × deltaTime × MoveSpeed; with direction (0.5, -1),
                    // deltaTime 0.02 and speed 1 the triangle moves (0.01, -0.02).
                    tempVer[i] += dire[i] * Time.deltaTime * MoveSpeed;
                    tempVer[i + 1] += dire[i] * Time.deltaTime * MoveSpeed;
                    tempVer[i + 2] += dire[i] * Time.deltaTime * MoveSpeed;
                }
                else
                {
                    // Mirrors the outward motion, but frame times differ between the phases, so
                    // positions drift slightly until the snap below.
                    tempVer[i] -= dire[i] * Time.deltaTime * MoveSpeed;
                    tempVer[i + 1] -= dire[i] * Time.deltaTime * MoveSpeed;
                    tempVer[i + 2] -= dire[i] * Time.deltaTime * MoveSpeed;

                    if (isTile == false)
                    {
                        // On the final frame the exact rest positions are restored and the
                        // collider is re-enabled; the collider call repeats once per triangle in
                        // that frame.
                        tempVer[i] = ver[i];
                        tempVer[i + 1] = ver[i + 1];
                        tempVer[i + 2] = ver[i + 2];
                        GetComponent<BoxCollider2D>().enabled = true;
                    }
                }
            }
            isFirstMove = true;
            mesh.vertices = tempVer;
        }
    }

    public void PlayEffect()
    {
        // Turns the effect on in its outward phase, continuing from the current totalTime; the
        // collider stays off until the effect finishes.
        isTile = true;
        isadd = true;
        GetComponent<BoxCollider2D>().enabled = false;
    }
}
