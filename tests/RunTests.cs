using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The world map's floor buttons start a run at a reached checkpoint.
public class RunTests
{
    [Fact]
    public void WorldMapFloorButtonStartsTheRunAtThatCheckpoint()
    {
        Game.Load(() => Game.Veteran(45));

        Game.Tap("button_Main_World");
        Game.Tap("button_Tower0");
        Assert.True(Game.Find("button_Floor2").GetComponent<Button>().interactable);
        Assert.False(Game.Find("button_Floor3").GetComponent<Button>().interactable);
        Game.Tap("button_Floor2");
        Engine.Run(1f);

        Assert.Equal(0, GameManager.instance.towerCount);
        Assert.Equal(40, GameManager.instance.floorCount);
        Assert.Equal("41F / 111F", Game.Find("text_InGameFloorCount").GetComponent<Text>().text);
    }
}
