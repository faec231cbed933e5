/*
 * Adds spacing between the characters of a UGUI Text. It splits the text on newlines and gives
 * each line a range of six stream vertices per character. Each character then moves right by
 * _textSpacing times its position in its line, and the moved vertices are written back to the
 * VertexHelper's quads.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

[AddComponentMenu("UI/Effects/TextSpacing")]
public class TextSpace : BaseMeshEffect
{
    public float _textSpacing = 1f;    //字符间隔

    public override void ModifyMesh(VertexHelper vh)
    {
        if (!IsActive() || vh.currentVertCount == 0)
        {
            return;
        }

        Text text = GetComponent<Text>();

        if (text == null)
        {
            Debug.LogError("Missing Text component");
            return;
        }
        //获取文本Vertexs
        List<UIVertex> stream = new List<UIVertex>();
        // Each character quad comes out as six entries in triangle order 0, 1, 2, 2, 3, 0, so
        // entry j belongs to character j / 6.
        vh.GetUIVertexStream(stream);

        int vertexIndex = vh.currentIndexCount;
        //根据文本换行符分割成行
        string[] lines = text.text.Split('\n');
        //存储行文本，留有开头空出的位置，和最后的换行符
        Line[] lineArray = new Line[lines.Length];

        for (int i = 0; i < lineArray.Length; ++i)
        {
            if (i == 0)
            {
                lineArray[i] = new Line(0, lines[i].Length + 1);
            }
            else if (i > 0 && i < lineArray.Length - 1)
            {
                lineArray[i] = new Line(lineArray[i - 1].EndVertexIndex + 1, lines[i].Length + 1);
            }
            else
            {
                lineArray[i] = new Line(lineArray[i - 1].EndVertexIndex + 1, lines[i].Length);
            }

        }

        UIVertex vertex;

        for (int i = 0; i < lineArray.Length; i++)
        {
            // Starts one character in, so the first character of each line stays where it is.
            for (int j = lineArray[i].StartVertexIndex + 6; j <= lineArray[i].EndVertexIndex; ++j)
            {
                //从字符开头位置游标开始遍历
                if (j < 0 || j >= stream.Count)
                {
                    // Skips entries past the end of the stream, such as a newline slot with no
                    // vertices.
                    continue;
                }

                vertex = stream[j];

                // Integer division gives the character's position in its line; with spacing 1, j =
                // start + 13 gives 13 / 6 = 2, a 2-unit shift.
                vertex.position += new Vector3(_textSpacing * ((j - lineArray[i].StartVertexIndex) / 6), 0, 0);    //偏移相应的距离
                stream[j] = vertex;

                // Entries 0, 1 and 2 map to quad vertices 0, 1 and 2. Entries 3 and 5 repeat quad
                // vertices 2 and 0, so they are skipped.
                if (j % 6 <= 2)     //这是判断矩形是否需要更新
                {
                    vh.SetUIVertex(vertex, (j / 6) * 4 + j % 6);
                }

                // Entry 4 is quad vertex 3; for j = 10 the target is 1 * 4 + 4 - 1 = 7, which is
                // vertex 3 of quad 1.
                if (j % 6 == 4)
                {
                    //矩形四个顶点需要更新完毕，注意t的取值
                    vh.SetUIVertex(vertex, (j / 6) * 4 + j % 6 - 1);
                }
            }
        }
    }
}
