// The example scene, built as a scene file would; the player walks to the rock and hits it.
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

var player = new GameObject().AddComponent<PlayerController>();
player.playerCamera = new GameObject().AddComponent<Camera>();
player.transform.position = new Vector3(-5, 0, 0);
var rock = new GameObject().AddComponent<Rock>();
var prompt = new GameObject().AddComponent<Prompt>();
// GameObject gives every object a RectTransform, so this cast holds and the prompt's own transform
// serves as both of its transforms.
prompt.rectTransform = prompt.childTransform = (RectTransform)prompt.transform;
prompt.textLabel = new GameObject().AddComponent<TextMeshProUGUI>();
prompt.completeKey = "rock-destroyed";
prompt.SetText("Hit the rock");
Node next = null;
// Nodes are built from x=2 down to 0, so each node's slot 2 links to the node made before it: 0 to
// 1 to 2, with the node at 2 as home.
for (int i = 2; i >= 0; i--)
{
    var node = new GameObject().AddComponent<Node>();
    node.transform.position = new Vector3(i, 0, 0);
    node.linkedNodes = new[] { null, null, next };
    node.homeNode = i == 2;
    next = node;
}
var resource = new GameObject().AddComponent<Resource>();
// After the loop, next is the node at x=0, the start of the chain.
resource.targetNode = next;
var fade = new GameObject().AddComponent<ScreenFade>();
fade.image = new GameObject().AddComponent<Image>();

void Run(string step)
{
    // Fifteen frames of 1/30 s give half a second per step.
    for (int frame = 0; frame < 15; frame++)
        Engine.Frame(1 / 30f);
    Console.WriteLine($"{step}: prompt {prompt.childTransform.localScale.x}, rock gone {rock == null}, prompt gone "
        + $"{prompt == null}, resources {player.regularResources}, _Dark {fade.image.material.GetFloat("_Dark")}");
}

Run("start");
player.transform.position = new Vector3(0.5f, 0, 0);
Run("at the rock");
for (int hit = 1; hit <= 3; hit++)
{
    rock.HitRock();
    Run($"hit {hit}");
}
