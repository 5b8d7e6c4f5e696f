/*
 * xUnit tests that build a small scene for each case and drive it by calling Engine.Frame, mostly
 * at 30 frames a second. The constructor resets the engine's shared lists, then adds the player
 * before anything else, so its Awake sets PlayerController.Instance ahead of the other behaviours'
 * Awake in the first frame. Each test then places the player, runs frames and checks scales,
 * positions, destruction or game keys.
 */
using UnityEngine;
using Xunit;

// One class, so the tests take the shared scene in turn.
public class GameTests
{
    private readonly PlayerController player;

    public GameTests()
    {
        // The engine's lists are static; without this, earlier tests' behaviours and tweens would
        // keep running.
        Engine.Reset();
        player = new GameObject().AddComponent<PlayerController>();
        player.playerCamera = new GameObject().AddComponent<Camera>();
    }

    private static void Run(float seconds)
    {
        // Runs one frame for each whole number below seconds×30: Run(0.03f) runs one frame (0 <
        // 0.9), and Run(0.1f) runs three.
        for (int frame = 0; frame < seconds * 30; frame++)
            Engine.Frame(1 / 30f);
    }

    private void Place(float x, float y = 0) => player.transform.position = new Vector3(x, y, 0);

    private static Prompt MakePrompt(float x)
    {
        var prompt = new GameObject().AddComponent<Prompt>();
        prompt.rectTransform = prompt.childTransform = (RectTransform)prompt.transform;
        prompt.worldTarget = new Vector3(x, 0, 0);
        return prompt;
    }

    private static float Scale(Prompt prompt) => prompt.childTransform.localScale.x;

    [Fact]
    public void PromptShowsNearAndHidesPastTheMargin()
    {
        var prompt = MakePrompt(5);
        Run(0.6f);
        Assert.Equal(0, Scale(prompt));
        Place(4, 50);
        Run(0.1f);
        Assert.NotEqual(Quaternion.identity, prompt.childTransform.localRotation);
        // With the prompt at x=5, the player 1.4 units away is expected to bring it to full scale,
        // and 1.6 units away to hide it again.
        Place(3.6f);
        Run(1);
        Assert.Equal(1, Scale(prompt));
        Place(3.4f);
        Run(1);
        Assert.Equal(0, Scale(prompt));
    }

    [Fact]
    public void RevealDelayRunsInUnscaledTimeAndLinkedKeyFalseHolds()
    {
        var delayed = MakePrompt(0);
        var linked = MakePrompt(0);
        delayed.SetRevealTime(1);
        linked.linkedKey = "door";
        Run(0.6f);
        Assert.Equal(0, Scale(delayed));
        // At timeScale 0, Engine.Frame moves neither Time.time nor tweens, so these frames pass
        // only unscaled time.
        Time.timeScale = 0;
        Run(0.5f);
        Time.timeScale = 1;
        Run(0.55f);
        Assert.Equal(1, Scale(delayed));
        Assert.Equal(0, Scale(linked));
        player.SetGameKey("door", true);
        Run(0.6f);
        player.SetGameKey("door", false);
        // With the key false again and the player 5 units off, the linked prompt is still expected
        // at full scale.
        Place(5);
        Run(1);
        Assert.Equal(1, Scale(linked));
    }

    [Fact]
    public void CompletedPromptHidesThenGoesAndErrorPromptGoesAfterItsTime()
    {
        var shown = MakePrompt(0);
        var hidden = MakePrompt(9);
        var error = MakePrompt(9);
        shown.completeKey = hidden.completeKey = "done";
        error.isError = true;
        Run(0.6f);
        player.SetGameKey("done", true);
        // Three frames after the key is set, the unseen prompt is expected gone, and the shown one
        // still present but mid-shrink.
        Run(0.1f);
        Assert.True(hidden == null);
        Assert.False(shown == null || Scale(shown) == 1);
        Run(0.5f);
        Assert.True(shown == null);
        Assert.Equal(1, Scale(error));
        Run(1);
        Assert.True(error == null);
    }

    [Fact]
    public void PromptShowsTextAtCanvasPoint()
    {
        var prompt = MakePrompt(2);
        prompt.textLabel = new GameObject().AddComponent<TMPro.TextMeshProUGUI>();
        prompt.SetText("Hit");
        Screen.height = 1000;
        Run(0.1f);
        Assert.Equal("Hit", prompt.textLabel.text);
        // With the camera at the origin and the prompt at x=2, the point is 2 × 1000/10 = 200
        // pixels right of centre, and Screen.width cancels out.
        Assert.Equal(new Vector2(200, 0), prompt.rectTransform.anchoredPosition);
    }

    private static Resource MakeResource(float x, Node target)
    {
        var resource = new GameObject().AddComponent<Resource>();
        resource.transform.position = new Vector3(x, 0, 0);
        resource.targetNode = target;
        return resource;
    }

    private static Node MakeNode(float x, Node next = null)
    {
        var node = new GameObject().AddComponent<Node>();
        node.transform.position = new Vector3(x, 0, 0);
        node.linkedNodes = new[] { null, null, next };
        return node;
    }

    [Fact]
    public void ResourceCarriesLeftoverAndEnds()
    {
        var home = MakeNode(3);
        home.homeNode = true;
        var chained = MakeResource(0, MakeNode(0.4f, MakeNode(2, home)));
        var chainEnd = MakeResource(2.5f, home);
        var lost = MakeResource(50, MakeNode(99));
        // Destroy marks the node only at the end of a frame, so the node reads null from the
        // second Frame(1) on.
        Object.Destroy(lost.targetNode);
        Engine.Frame(1);
        // One second moves chained to x=1: 0.4 to its first node, then the leftover 0.6 toward the
        // node at 2.
        Assert.Equal(1, chained.transform.position.x, 4);
        Assert.True(chainEnd == null);
        Engine.Frame(1);
        Engine.Frame(1);
        Assert.True(chained == null && lost == null);
        Assert.Equal(2, player.regularResources);
    }

    [Fact]
    public void RockBreaksOnThirdHit()
    {
        var rock = new GameObject().AddComponent<Rock>();
        rock.HitRock();
        rock.HitRock();
        Run(0.03f);
        Assert.NotEqual(Vector3.one, rock.transform.localScale);
        Assert.False(rock == null || player.GetKeyValue("rock-destroyed"));
        rock.HitRock();
        Run(0.03f);
        Assert.True(rock == null && player.GetKeyValue("rock-destroyed"));
    }

    [Fact]
    public void ScreenFadeClearsAndLatestFadeWins()
    {
        var fade = new GameObject().AddComponent<ScreenFade>();
        fade.image = new GameObject().AddComponent<UnityEngine.UI.Image>();
        float Dark() => fade.image.material.GetFloat("_Dark");
        Screen.width = 1200;
        Run(0.03f);
        Assert.True(Dark() > 0.99f);
        Assert.Equal(new Vector2(1200, 1200), fade.image.rectTransform.sizeDelta);
        Run(1);
        Assert.Equal(0, Dark());
        fade.Fade(2, true);
        Run(0.5f);
        // The 2-second fade still has 1.5 s left; a final 0 shows that the later call decides the
        // result.
        fade.Fade(0.5f, false);
        Run(3);
        Assert.Equal(0, Dark());
    }
}
