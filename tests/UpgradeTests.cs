/*
 * Launches with stored upgrade levels and gem counts, then reads the upgrade screen's price
 * digits, level blocks and button colours. It also taps through the screen by element name with
 * game.Run. Each price is read digit by digit from ScoreScript objects named after the upgrade
 * plus a digit index from 0 to 3.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Upgrade = UpgradeScreenScript.UpgradeType;

/// <summary>Upgrade prices, the buy gate and maxed upgrades.</summary>
public class UpgradeTests
{
    [Fact]
    public void PricesAndLitBlocksFollowEachUpgradesLevel()
    {
        Play.Launch(("rampageUpgrade", 2), ("wayfarerUpgrade", 3));
        // The price depends on both the upgrade and its level: rampage at level 2 and wayfarer at
        // level 3 hold different digits.
        Assert.Equal(new[] { 6, 0, 0, 0 }, Enumerable.Range(0, 4).Select(i => Play.Script<ScoreScript>("rampagegems" + i).forceNumber));
        Assert.Equal(new[] { 8, 5, 0, 0 }, Enumerable.Range(0, 4).Select(i => Play.Script<ScoreScript>("wayfarergems" + i).forceNumber));
        // Level 2 lights the first two of the three rampage blocks and leaves the third grey.
        Assert.Equal(new[] { "unlocked block", "unlocked block", "grey block" }, Enumerable.Range(1, 3).Select(i => Play.Gui("rampageupgradeunlockblock" + i).texture.name));
    }

    [Fact]
    public void AnUnaffordableUpgradeCannotBeBought()
    {
        Game game = Play.Launch(("gemCount", 999));
        // With 999 gems the spend-gems button is orange, yet rampage's buy button turns grey.
        Assert.Equal(new Color(1.0f, 0.6f, 0.0f), Play.Gui("spendgems").color);
        game.Run("tap spendgems");
        game.Run("wait 1");
        game.Run("tap rampagearea");
        game.Run("wait 1");
        Assert.Equal(new Color(0.25f, 0.25f, 0.25f, 1), Play.Gui("buy").color);
        game.Run("tap buy");
        // The refused tap changes neither the gem count nor the rampage level, and the screen
        // stays on UPGRADEINFO.
        Assert.Equal(999, game.Logic.gemCount);
        Assert.Equal(0, game.Logic.GetComponent<UpgradeScreenScript>().upgradeLevel[Upgrade.Rampage]);
        Assert.Contains("screen UPGRADEINFO", game.Run("wait 1"));
    }

    [Fact]
    public void AMaxedUpgradeHidesItsPriceAndKeepsItsInfoClosed()
    {
        Game game = Play.Launch(("gemCount", 99999), ("airStrikeUpgrade", 4));
        // At level 4, air strike's gem icon is hidden and block 4 is lit. canAffordUpgrade is
        // false even with 99999 gems, so tapping the area stays on the UPGRADE screen.
        Assert.False(Play.Gui("airstrikegemicon").enabled);
        Assert.Equal("unlocked block", Play.Gui("airstrikeupgradeunlockblock4").texture.name);
        Assert.False(game.Logic.GetComponent<UpgradeScreenScript>().canAffordUpgrade(Upgrade.AirStrike));
        game.Run("tap spendgems");
        game.Run("wait 1");
        game.Run("tap airstrikearea");
        Assert.Contains("screen UPGRADE ", game.Run("wait 1"));

        game = Play.Launch(("gemCount", 99999), ("airStrikeUpgrade", 3));
        game.Run("tap spendgems");
        game.Run("wait 1");
        game.Run("tap airstrikearea");
        game.Run("wait 1");
        game.Run("tap buy");
        // From level 3, the buy tap followed by a tap at 450,200 raises air strike to 4 and takes
        // 7500 gems.
        game.Run("tap 450 200");
        Assert.Equal(4, game.Logic.GetComponent<UpgradeScreenScript>().upgradeLevel[Upgrade.AirStrike]);
        Assert.Equal(99999 - 7500, game.Logic.gemCount);
    }
}
