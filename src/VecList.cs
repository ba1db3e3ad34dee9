/*
 * Doubly linked list of Vector2 points. Add appends at the tail, ChangeLast overwrites the tail's
 * value, and KillNodes drops nodes from the head, with Count kept by hand.
 */
using UnityEngine;
public class VecList
{
    public int Count;
    public VecNode first;
    public VecNode end;

    public VecList()
    {
        //Empty
    }

    public void Add(Vector2 num)
    {
        // This branches on Count rather than first, so after KillNodes empties the list, the next
        // Add resets both first and end.
        if (Count > 0)
        {
            VecNode node = new VecNode(num);
            end.next = node;
            node.prev = end;
            end = node;
        }
        else
        {
            end = first = new VecNode(num);
        }
        Count++;
    }

    public void ChangeLast(Vector2 num)
    {
        if (end != null)
        {
            end.data = num;
        }
    }

    public void KillNodes(int count)
    {
        // count must not exceed Count, since stepping past the last node dereferences a null
        // first. end is not changed here.
        Count -= count;
        for(int i = 0; i < count; i++)
        {
            first = first.next;
        }
        // Drops the link back to the removed nodes so they can be collected.
        if (first != null) first.prev = null;
    }

    public class VecNode
    {
        public VecNode next;
        public VecNode prev;

        public Vector2 data;

        public VecNode(Vector2 _data)
        {
            data = _data;
        }
    }
}
