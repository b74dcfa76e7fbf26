/*
 * Checks that pressing the start button's centre for 0.6 seconds leaves the menu in place, while
 * the tap command starts the game.
 */
using UnityEngine;
using Xunit;

/// <summary>What counts as a tap.</summary>
public class InputTests
{
    [Fact]
    public void ATouchHeldHalfASecondIsNotATap()
    {
        Game game = Play.Launch();
        Rect start = Play.Gui("start").GetScreenRect();
        var centre = new Vector3(start.x + start.width / 2, start.y + start.height / 2, 0);
        Input.Touch(centre, true);
        game.Wait(0.6f);
        Input.Touch(centre, false);
        // One more frame lets the game handle the release before the state is read.
        game.Wait(Game.FrameTime);
        Assert.Equal(GameLogic.GameState.Main_Menu, game.Logic.currentState);
        game.Run("tap start");
        Assert.Equal(GameLogic.GameState.Starting_Game, game.Logic.currentState);
    }
}
