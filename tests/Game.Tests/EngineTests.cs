using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class EngineTests
{
    [Fact]
    public void SingletonIsFoundAndKeptAcrossASceneLoad()
    {
        Host.Reset();
        Host.RegisterScene("Empty", 0, () => new GameObject("Scenery"));
        GameManager first = GameManager.I;
        SceneManager.LoadScene("Empty");
        Host.Frame();

        Assert.Same(first, GameManager.I);
        Assert.Single(Object.FindObjectsOfType<GameManager>());
    }
}
