using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
    [Fact]
    public void U9_TopDownPlayerWalksRightWhileRightIsHeld()
    {
        Transform player = Find("TopDownPlayer").transform;
        float x = player.position.x;
        Play("Right", "Right", "Right");
        Assert.True(player.position.x > x + 0.3f);
        Assert.False(player.GetComponent<SpriteRenderer>().flipX);
        Assert.True(player.GetComponent<Animator>().GetBool("Run"));
    }
}
