/*
 * Each test checks one rule directly, often by calling a method or setting a field rather than
 * pressing buttons. The rules covered are sign damage tables, xp and death, the floor layout,
 * refilling the hand, hand buttons, the health bar and icons. `Play`'s helpers read private fields
 * and count full hearts.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;
using static Play;

public class RuleTests
{
    /// <summary>
    /// The sign built here has no wins or losses tables.
    /// </summary>
    static CardSignData Sign(CardSignData.Sign sign)
    {
        return new CardSignData { sign = sign };
    }

    /// <summary>
    /// This returns the damage the player takes, then the damage the enemy takes.
    /// </summary>
    static (int player, int enemy) Clash(CardSignData card, CardSignData.Sign enemy)
    {
        card.CalculateDamage(Sign(enemy), out int player, out int enemyDamage);
        return (player, enemyDamage);
    }

    [Fact]
    public void CalculateDamageUsesTheFirstMatchOfEachTableAndPassTradesOne()
    {
        var rock = Sign(CardSignData.Sign.ROCK);
        rock.wins = new[] {
            new CardSignData.DamageTuple { enemySign = CardSignData.Sign.SCISSORS, damage = 2 },
            new CardSignData.DamageTuple { enemySign = CardSignData.Sign.SCISSORS, damage = 5 } };
        // This losses entry leaves damage at its default, yet the player takes 1.
        rock.losses = new[] { new CardSignData.DamageTuple { enemySign = CardSignData.Sign.PAPER } };

        Assert.Equal((0, 2), Clash(rock, CardSignData.Sign.SCISSORS));
        Assert.Equal((1, 0), Clash(rock, CardSignData.Sign.PAPER));
        // When the enemy's sign matches neither table, neither side takes damage.
        Assert.Equal((0, 0), Clash(rock, CardSignData.Sign.ROCK));
        // PASS has no tables, yet it trades 1 damage each way.
        Assert.Equal((1, 1), Clash(Sign(CardSignData.Sign.PASS), CardSignData.Sign.PAPER));
    }

    [Fact]
    public void PlayerGainsOneLevelACallCarryingXpOverAndDeathClampsHealthAtZero()
    {
        var player = NewRun().Get<PlayerController>();
        int deaths = 0;
        player.onDeath += () => deaths++;
        player.xp = 15;

        // Adding 50 to 15 gives 65, but the call raises the level only once. The threshold of 20
        // is taken away, leaving 45 against the new threshold of 30, and max health rises to 4.
        player.GainXp(50);

        Assert.Equal((2, 45, 30, 4, 4), (player.level, player.xp, player.maxXp, player.health, player.maxHealth));
        player.TakeDamage(9);
        // Nine damage against 4 health stops at 0 rather than going below it, and `onDeath` is
        // raised once.
        Assert.Equal((0, 1), (player.health, deaths));
        Assert.Equal(0, FullHearts(player.statusHud.healthBar));
    }

    [Fact]
    public void AFloorStartsWithItsStartRoomEndsWithItsBossAndDrawsTheRestFromItsRooms()
    {
        var rooms = NewRun().Get<RoomController>();
        var floor = rooms.floorList[0];

        // The floor holds the start room, the extra rooms and the boss room.
        Assert.Equal(floor.extraRoomCount + 2, rooms.levelRooms.Length);
        Assert.Equal(floor.startRoom, rooms.levelRooms[0].roomType);
        Assert.Equal((RoomData.RoomType.BOSS, floor.bossEnemy), (rooms.levelRooms[^1].roomType, rooms.levelRooms[^1].enemy));
        var left = floor.rooms.ToList();
        foreach (var room in rooms.levelRooms.Skip(1).SkipLast(1))
        {
            // Each middle room removes one entry from the floor's room list, so no room type
            // appears more often than the floor lists it.
            Assert.True(left.Remove(room.roomType));
            // Only fight rooms carry an enemy, and that enemy comes from the floor's list.
            Assert.Equal(room.roomType == RoomData.RoomType.FIGHT, floor.enemies.Contains(room.enemy));
        }
    }

    [Fact]
    public void TheHandRefillsFromTheGraveAndAnEmptiedHandGetsAPassCard()
    {
        var scene = NewRun();
        var battle = scene.Get<BattleMaster>();
        Deck(scene, "ROCK", "ROCK", "ROCK", "ROCK");
        Fight(scene, RoomData.RoomType.FIGHT, 9, "ROCK");
        PlaySign(scene, 0);
        Assert.Equal(3, Field<List<Card>>(battle, "hand").Count);
        // Against 9 health and a ROCK tie, the round sends the hand of three to the grave. One
        // card is drawn from the deck, the grave then refills the deck and two more are drawn,
        // leaving 1 in the deck and 0 in the grave.
        Assert.Equal(("1", "0"), (battle.deckCountText.text, battle.graveCountText.text));

        scene.Get<PlayerController>().deck = new List<Card> { Card(scene, "ROCK", "Scry") };
        scene.Get<PlayerController>().fightHandSize = 1;
        battle.StartBattle(battle.enemy);
        // Using the only card's effect empties the hand, so a pass card is dealt into it.
        scene.Press("BattleMaster.PickCard 0");
        scene.Press("BattleActionSelection.ClickEffectSide");
        Assert.Equal(battle.passCard, Field<List<Card>>(battle, "hand").Single().signSide);
        int health = scene.Get<PlayerController>().health;
        PlaySign(scene, 0);
        // PASS against ROCK costs the player 1 health.
        Assert.Equal(health - 1, scene.Get<PlayerController>().health);
        // The pass card leaves with the round: the next hand is the one real card, drawn back from the grave.
        Assert.Equal(("0", "0"), (battle.deckCountText.text, battle.graveCountText.text));
    }

    [Fact]
    public void EachHandButtonPicksItsOwnCard()
    {
        var scene = NewRun();
        var battle = scene.Get<BattleMaster>();
        Deck(scene, "ROCK", "PAPER", "GUN");
        Fight(scene, RoomData.RoomType.FIGHT, 2, "ROCK");
        var hand = Field<List<Card>>(battle, "hand");

        // Child 0 is the recycler's template; the hand's entries follow it.
        battle.handTemplater.transform.GetChild(2).GetComponent<CardSplitUI>().button.onClick.Invoke();

        Assert.Contains("selectScreen/signSide/cardName: " + hand[1].signSide.cardName, scene.Screen());
    }

    [Fact]
    public void HealthBarShowsFullThenEmptyHeartsUpToMaxAndCutsOffAtItsLength()
    {
        var bar = Scene.Build().Get<StatusHud>().healthBar;
        // Two full hearts are followed by two empty ones, up to the maximum of 4.
        bar.SetHearts(2, 4);
        Assert.Equal(new[] { bar.fullHeart, bar.fullHeart, bar.emptyHeart, bar.emptyHeart }, bar.hearts.Where(h => h.gameObject.activeSelf).Select(h => h.sprite));
        // Twelve hearts are more than the bar holds, so only its length is drawn.
        bar.SetHearts(12, 12);
        Assert.Equal(bar.hearts.Length, FullHearts(bar));
    }

    [Fact]
    public void IconLibraryGivesPassItsOwnSpriteAndSignsTheirIcon()
    {
        var icons = (IconLibrary)Scene.Build().assets["Icons"];
        Assert.Equal(icons.signPass, icons.GetSignSprite(CardSignData.Sign.PASS));
        Assert.Equal(icons.signIcons[3], icons.GetSignSprite(CardSignData.Sign.GUN));
    }
}
