/*
 * Checks which island the loading scene opens for a save. The test hooks scene building so that
 * loading "LoadScene" builds the loading scene, then runs frames until another scene is active and
 * compares its name. A new save goes to the tutorial island, and a save with the tutorial marked
 * ended goes to the start island after a restart.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Velnotia.Tests
{
    public class StartTests : GameTest
    {
        private string RunLoadingScene()
        {
            // SceneBuilder fills a scene with objects when it loads by name. Only the loading
            // scene is built here.
            EngineLoop.SceneBuilder = scene => { if (scene == "LoadScene") LoadingScene(); };
            SceneManager.LoadScene("LoadScene");
            EngineLoop.Frame();
            // Frames run until the loading scene hands over. RunUntil returns false if that never
            // happens, which fails the test.
            Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name != "LoadScene"));
            return SceneManager.GetActiveScene().name;
        }

        [Fact]
        public void NewSavePlaysTheTutorialIslandThenTheStartIsland()
        {
            Assert.Equal("TutorialSceneIsland", RunLoadingScene());

            // The flag is saved data, so it survives Restart and changes the loading scene's
            // choice.
            RpgData.IsGameTutorialEnded = true;
            Restart();
            Assert.Equal("StartSceneIsland", RunLoadingScene());
        }
    }
}
