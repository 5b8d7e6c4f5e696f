/*
 * A linked graph node; a slot past linkedNodes' end reads as no link.
 */
using UnityEngine;

public class Node : MonoBehaviour
{
    public bool homeNode;
    public Node[] linkedNodes = new Node[0];

    public Node GetNodeAtSlot(int slot)
    {
        return slot < linkedNodes.Length ? linkedNodes[slot] : null;
    }
}
