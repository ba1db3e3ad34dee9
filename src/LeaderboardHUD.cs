/*
 * Renders the top ten snakes into three text columns for rank, name and score. UpdateHud sorts the
 * manager's player list in place by points. It compares each row's snake id and score with the
 * values cached from the previous call and rebuilds only the lines and columns that changed. Each
 * row is wrapped in a rich-text colour tag built from that snake's colorHex.
 */
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class LeaderboardHUD : MonoBehaviour {

    public Text text1;
    public Text text2;
    public Text text3;

    /// <summary>
    /// Per-row values cached from the previous call; they are reallocated whenever the shown row
    /// count changes.
    /// </summary>
    private int[] ids = new int[10];
    private int[] scores = new int[10];
    private string[] rankLines = new string[10];
    private string[] nameLines = new string[10];
    private string[] scoreLines = new string[10];
    private bool[] changed = new bool[10];
    
    public void UpdateHud(SnakeManager manager)
    {
        List<SnakeController> players = manager.AllPlayers;

        // Reorders manager.AllPlayers itself, so any other code reading that list sees the sorted
        // order.
        SortByHighest(players);

        int count = Mathf.Min(players.Count, 10);
        // Reallocating resets every row to id 0 and score 0, so the loop below treats each row as
        // new unless its snake's id is 0.
        if (count != ids.Length)
        {
            ids = new int[count];
            scores = new int[count];
            rankLines = new string[count];
            nameLines = new string[count];
            scoreLines = new string[count];
            changed = new bool[count];
        }

        bool rankChanged = false;
        bool nameChanged = false;
        bool scoreChanged = false;

        for (int i = 0; i < count; i++)
        {
            SnakeController controller = players[i];
            int id = controller.SnakeID;
            int score = controller.SnakePoint;

            // A different snake at this rank changes all three columns; the same snake with a new
            // score changes only the score column.
            if (id != ids[i])
            {
                ids[i] = id;
                scores[i] = score;

                rankChanged = true;
                nameChanged = true;
                scoreChanged = true;
                changed[i] = true;
            }
            else if (score != scores[i])
            {
                scores[i] = score;
                scoreChanged = true;
                changed[i] = true;
            }
            else
            {
                changed[i] = false;
            }
        }

        // Skips all string building when no row changed.
        if (rankChanged || nameChanged || scoreChanged)
        {
            for (int i = 0; i < count; i++)
            {
                // Rows that did not change keep their cached line text.
                if (changed[i])
                {
                    SnakeController controller = players[i];
                    string startText = "<color=#" + controller.colorHex + ">";
                    // Every row except index 9 ends in a newline; with 3 players, row 2 still ends
                    // with "\n".
                    string endText = "</color>" + (i < 9 ? "\n" : string.Empty);
                    if (rankChanged)
                    {
                        rankLines[i] = startText + "#" + (i + 1) + endText;
                    }

                    if (nameChanged)
                    {
                        nameLines[i] = startText + controller.SnakeName + endText;
                    }

                    if (scoreChanged)
                    {
                        scoreLines[i] = startText + controller.SnakePoint + endText;
                    }
                }
            }

            if (rankChanged)
            {
                AddText(text1, ref rankLines);
            }

            if (nameChanged)
            {
                AddText(text2, ref nameLines);
            }

            if (scoreChanged)
            {
                AddText(text3, ref scoreLines);
            }
        }
    }

    /// <summary>
    /// Joins the cached lines with no separator, since each line already carries its own newline.
    /// </summary>
    private void AddText(Text t, ref string[] lines)
    {
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < lines.Length; i++)
        {
            sb.Append(lines[i]);
        }

        t.text = sb.ToString();
    }

    private void SortByHighest(List<SnakeController> c)
    {
        int count = c.Count;
        // Insertion sort in descending order: a snake with fewer points than its left neighbour is
        // already in place.
        for (int i = 1; i < count; i++)
        {
            SnakeController current = c[i];
            if (current.SnakePoint < c[i - 1].SnakePoint)
            {
                continue;
            }

            int replace = -1;
            // Walks left while current has more points; equal points stop the walk, so ties keep
            // their order. E.g. points [5,3,8]: at i=2, 8>3 and 8>5, so replace=0 and the list
            // becomes [8,5,3].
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
                // replace always lies left of i, so removing at i first leaves that insert
                // position unchanged.
                c.Insert(replace, current);
            }
        }
    }

    private string FormatEntry(string text, string colorHEX, int index) {
		// Produces one coloured line in the same format UpdateHud builds inline.
		return "<color=#" + colorHEX + ">" + text + "</color>" + (index < 9 ? "\n" : string.Empty);
	}


}
