/*
 * Moves a resource along a chain of nodes at travelSpeed, following each node's slot 2 link. It
 * adds one to the player's regular resources when the chain ends or reaches a home node.
 */
using UnityEngine;

public class Resource : MonoBehaviour
{
    public float travelSpeed = 1f;
    public Node targetNode;

    void Update()
    {
        // A lost target destroys the resource without counting it.
        if (targetNode == null)
        {
            Destroy(this.gameObject);
            return;
        }

        float distanceLeft = travelSpeed * Time.deltaTime;

        // Leftover movement carries past reached nodes: speed 2 and dt 0.5 give a budget of 1, so
        // a node 0.4 away is reached and 0.6 continues toward the next.
        while (distanceLeft > 0)
        {
            float distBetween = Vector3.Distance(transform.position, targetNode.transform.position);

            if (distBetween >= distanceLeft)
            {
                Vector3 dir = (targetNode.transform.position - transform.position).normalized;
                transform.position += dir * distanceLeft;

                distanceLeft = 0f;
            }
            else
            {
                distanceLeft -= distBetween;
                transform.position = targetNode.transform.position;
                targetNode = targetNode.GetNodeAtSlot(2);

                if (targetNode == null || targetNode.homeNode)
                {
                    PlayerController.Instance.regularResources++;
                    Destroy(this.gameObject);
                    distanceLeft = 0f;
                }
            }
        }
    }
}
