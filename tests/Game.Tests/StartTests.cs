/*
 * Checks the splash scene's timing by running the engine loop for 1, then a further 1.5, then a
 * further 2.5 seconds: first only the logo has faded in, then the title shows too while Splash is
 * still active, and finally the Menus scene is active.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public class StartTests : GameRun
    {
        [Fact]
        public void SplashPlaysItsElementsInOrderThenLoadsMenus()
        {
            CanvasGroup logo = Find("StudioLogo").GetComponent<CanvasGroup>();
            CanvasGroup title = Find("GameTitle").GetComponent<CanvasGroup>();

            // The logo must be visible while the title alpha is still exactly zero, so the
            // elements play one after the other rather than together.
            EngineLoop.Run(1f);
            Assert.True(logo.alpha > 0f);
            Assert.Equal(0f, title.alpha);
            EngineLoop.Run(1.5f);
            Assert.True(title.alpha > 0f);
            Assert.Equal("Splash", SceneManager.GetActiveScene().name);

            EngineLoop.Run(2.5f);
            Assert.Equal("Menus", SceneManager.GetActiveScene().name);
        }
    }
}
