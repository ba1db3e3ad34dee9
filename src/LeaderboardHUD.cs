using System.Text;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Top-ten board drawn as three parallel text columns: rank, name and score. It only rebuilds the
/// strings that changed, to avoid allocating every frame.
/// </summary>
public class LeaderboardHUD : MonoBehaviour {

    public Text text1;
    public Text text2;
    public Text text3;

    private int[] ids = new int[10];
    private int[] scs = new int[10];
    private string[] s_s1 = new string[10];
    private string[] s_s2 = new string[10];
    private string[] s_s3 = new string[10];
    private bool[] u = new bool[10];
    
    public void UpdateHud(SnakeManager manager)
    {
        List<SnakeController> pls = manager.AllPlayers;

        SortByHighest(pls);

        // The cache is resized whenever fewer than ten players exist. Resizing zeroes the ids, so
        // every row redraws on the next pass.
        int Count = Mathf.Min(pls.Count, 10);
        if (Count != ids.Length)
        {
            ids = new int[Count];
            scs = new int[Count];
            s_s1 = new string[Count];
            s_s2 = new string[Count];
            s_s3 = new string[Count];
            u = new bool[Count];
        }

        bool flag_1 = false;
        bool flag_2 = false;
        bool flag_3 = false;

        for (int i = 0; i < Count; i++)
        {
            SnakeController controller = pls[i];
            int id = controller.SnakeID;
            int score = controller.SnakePoint;

            // A different snake in this row changes all three columns, because the colour tag also
            // wraps the rank. A score change alone touches only the score column.
            if (id != ids[i])
            {
                ids[i] = id;
                scs[i] = score;

                flag_1 = true;
                flag_2 = true;
                flag_3 = true;
                u[i] = true;
            }
            else if (score != scs[i])
            {
                scs[i] = score;
                flag_3 = true;
                u[i] = true;
            }
            else
            {
                u[i] = false;
            }
        }

        if (flag_1 || flag_2 || flag_3)
        {
            for (int i = 0; i < Count; i++)
            {
                if (u[i])
                {
                    SnakeController controller = pls[i];
                    string startText = "<color=#" + controller.colorHex + ">";
                    // No newline after the tenth row, so the text ends without a trailing empty
                    // line.
                    string endText = "</color>" + (i < 9 ? "\n" : string.Empty);
                    if (flag_1)
                    {
                        s_s1[i] = startText + "#" + (i + 1) + endText;
                    }

                    if (flag_2)
                    {
                        s_s2[i] = startText + controller.SnakeName + endText;
                    }

                    if (flag_3)
                    {
                        s_s3[i] = startText + controller.SnakePoint + endText;
                    }
                }
            }

            if (flag_1)
            {
                AddText(text1, ref s_s1);
            }

            if (flag_2)
            {
                AddText(text2, ref s_s2);
            }

            if (flag_3)
            {
                AddText(text3, ref s_s3);
            }
        }
    }

    private void AddText(Text t, ref string[] ss)
    {
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < ss.Length; i++)
        {
            sb.Append(ss[i]);
        }

        t.text = sb.ToString();
    }

    /// <summary>
    /// Insertion sort by score, descending, done in place on the manager's own list, so this also
    /// reorders manager.AllPlayers. Ties keep their order because only strictly higher scores move
    /// up.
    /// </summary>
    private void SortByHighest(List<SnakeController> c)
    {
        int count = c.Count;
        for (int i = 1; i < count; i++)
        {
            SnakeController current = c[i];
            // Already no higher than the entry above, so it stays where it is.
            if (current.SnakePoint < c[i - 1].SnakePoint)
            {
                continue;
            }

            int replace = -1;
            for (int j = i - 1; j >= 0; j--)
            {
                if (current.SnakePoint > c[j].SnakePoint)
                {
                    replace = j;
                }
                else
                {
                    break;
                }
            }

            if (replace > -1)
            {   
                //shift everything back
                c.RemoveAt(i);
                c.Insert(replace, current);
            }
        }
    }

    private string FormatEntry(string text, string colorHEX, int index) {
		return "<color=#" + colorHEX + ">" + text + "</color>" + (index < 9 ? "\n" : string.Empty);
	}


}
