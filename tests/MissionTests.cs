using UnityEngine;
using Xunit;

public class MissionTests : SceneTest
{
    [Fact]
    public void MissionTextShowsAndTheCountdownRunsToTheFailScreen()
    {
        Run(1.5f);
        Assert.Equal("Reach the flag", scene.missionText.text);
        Assert.Equal("00:01:58", scene.timerText.text);

        Run(119);
        Assert.True(UIManager.Instance.levelFailScreen.activeSelf);
        Input.SetAxis("Vertical", 1);
        Vector3 stopped = scene.player.transform.position;
        Run(1);
        Assert.Equal(stopped, scene.player.transform.position);
    }
}
