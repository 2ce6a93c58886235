/*
 * Each test builds a fresh scene with `Scene.Build`, or with `Play.NewRun`, which also presses
 * Start, and then drives it only through named button presses. It checks the results in two
 * places: the text lines `scene.Screen()` prints as "path: value", and the public or private
 * fields read back through `Play`'s helpers. `Play.Enter` overwrites the room after the current
 * one before pressing Continue, so each test picks its room type and enemy instead of relying on
 * the random floor layout. Static game state such as `Application.quitting` is shared, and the
 * tests are set not to run in parallel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using static Play;

/// <summary>
/// One test a job, through the host's scene and the presses its buttons make.
/// </summary>
public class JobTests
{
    [Fact]
    public void MainMenuBrowsesClassesBothWaysAndStartsARunWithTheChosenDeck()
    {
        var scene = Scene.Build();
        var classes = scene.Get<MainMenuMaster>().playerCharacters;
        // From the first class, -1 wraps round to the last class, and the next +1 wraps back to
        // index 0, as the two screen checks show.
        scene.Press("MainMenuMaster.ClickChangeCharacter -1");
        var screen = scene.Screen();
        Assert.Contains("characterNameText: " + classes[^1].className, screen);
        Assert.Contains("strongPointText: " + classes[^1].strongPoints, screen);
        Assert.Contains("weakPointText: " + classes[^1].weakPoints, screen);
        scene.Press("MainMenuMaster.ClickChangeCharacter 1");
        Assert.Contains("characterNameText: " + classes[0].className, scene.Screen());

        // One more +1 selects class 1, and the run must start with that class's deck.
        scene.Press("MainMenuMaster.ClickChangeCharacter 1");
        scene.Press("MainMenuMaster.ClickStartGame");

        var deck = scene.Get<PlayerController>().deck;
        // The run deck matches the class's starting deck side by side and in order.
        Assert.Equal(classes[1].startingDeck.Select(c => (c.signSide, c.effectSide)), deck.Select(c => (c.signSide, c.effectSide)));
        // None of the run's cards is an entry of the class's own list, so the run works on its own
        // cards with equal sides.
        Assert.DoesNotContain(deck, classes[1].startingDeck.Contains);
        screen = scene.Screen();
        Assert.Contains("Room/Player/statusHud/dungeonText: Floor 1, Room 1", screen);
        Assert.DoesNotContain("MainMenu/", screen);
    }

    [Fact]
    public void HowToPlayShowsOnePageAtATimeAndGoesBack()
    {
        var scene = Scene.Build();
        scene.Press("MainMenuMaster.ShowHowToPlay");
        // The pattern anchors the whole screen to one line, so page 0 is the only thing drawn.
        Assert.Matches("^MainMenu/howToPlayObject/howToPlayMaster/pages\\[0\\]: [^\n]*\n$", scene.Screen());
        // `GoToPage` jumps straight to page 2 rather than stepping through page 1.
        scene.Press("HowToPlayMaster.GoToPage 2");
        Assert.Matches("^MainMenu/howToPlayObject/howToPlayMaster/pages\\[2\\]: [^\n]*\n$", scene.Screen());
        scene.Press("MainMenuMaster.ShowMenu");
        Assert.Contains("MainMenu/startMenuObject/characterNameText", scene.Screen());
        Assert.DoesNotContain("howToPlayObject", scene.Screen());
    }

    [Fact]
    public void ContinueReachesTheNextRoomWithItsPromptAndAnEmptyRoomHeals()
    {
        var scene = NewRun();
        var player = scene.Get<PlayerController>();
        // Health starts at 1 so the empty room's heal shows as 1 → 2.
        player.health = 1;
        Enter(scene, RoomData.RoomType.EMPTY);
        var screen = scene.Screen();
        Assert.Contains("dungeonText: Floor 1, Room 2", screen);
        Assert.Contains("Room/EventHud/objectEmpty/emptyRoomText: The room is empty.", screen);
        Assert.Equal(2, player.health);

        // A treasure room does not heal: health stays at 2, and the empty-room prompt is hidden.
        Enter(scene, RoomData.RoomType.TREASURE);
        screen = scene.Screen();
        Assert.Contains("dungeonText: Floor 1, Room 3", screen);
        Assert.Contains("Room/EventHud/objectTreasure/treasureBoxText: You found a treasure chest.", screen);
        Assert.DoesNotContain("objectEmpty", screen);
        Assert.Equal(2, player.health);
    }

    [Fact]
    public void OpeningAChestGainsCoinsInTheFloorsRangeWithTheMoneyBonus()
    {
        var scene = NewRun();
        var player = scene.Get<PlayerController>();
        Enter(scene, RoomData.RoomType.TREASURE);
        Assert.Contains("RoomScene/treasureBlock", scene.Screen());
        // The bonus is set after entering but before opening, so it applies to this chest.
        player.bonusMoney = 20;

        scene.Press("EventHud.ClickOpen");

        var screen = scene.Screen();
        int rolled = int.Parse(Regex.Match(screen, "emptyRoomText: Gained (\\d+) coins.").Groups[1].Value);
        var range = scene.Get<RoomController>().floorList[0].moneyX10;
        // The roll is a whole number of tens taken from `moneyX10`, with the upper end left out.
        // For example, a range of (5, 10) allows 50 through 90.
        Assert.InRange(rolled, range.x * 10, (range.y - 1) * 10);
        Assert.Equal(0, rolled % 10);
        // Money starts at 100 after Start. The printed roll is the amount before the bonus, and
        // the bonus is added with integer division, so a roll of 70 adds 70 * 120 / 100 = 84 and
        // gives 184.
        Assert.Equal(100 + rolled * 120 / 100, player.money);
        Assert.DoesNotContain("RoomScene/treasureBlock", screen);
    }

    [Fact]
    public void UpgradePutsThePickedEffectOnThePickedCardAndNeedsBothPicks()
    {
        var scene = NewRun();
        var upgrade = scene.Get<UpgradeMaster>();
        var deck = scene.Get<PlayerController>().deck;
        var before = deck.Select(c => c.effectSide).ToList();
        Enter(scene, RoomData.RoomType.UPGRADE);
        scene.Press("EventHud.ClickOpen");
        // With a card picked but no attribute, Upgrade leaves every effect as it was and keeps the
        // upgrade screen open.
        scene.Press("UpgradeMaster.SelectCard 1");
        scene.Press("UpgradeMaster.Upgrade");
        Assert.Equal(before, deck.Select(c => c.effectSide));
        Assert.Contains("Upgrade/cardSlots[1]", scene.Screen());

        scene.Press("UpgradeMaster.SelectAttribute 2");
        scene.Press("UpgradeMaster.Upgrade");

        // `Single` throws unless exactly one card's effect changed.
        int changed = Enumerable.Range(0, deck.Count).Single(i => deck[i].effectSide != before[i]);
        // The upgraded card had no effect side before.
        Assert.Null(before[changed]);
        // The new effect is the one named in attribute slot 2, and it lands on the card shown in
        // card slot 1.
        Assert.Equal(upgrade.attributeSlots[2].text, deck[changed].effectSide.effectName);
        Assert.Equal(Text(upgrade.cardSlots[1], "cardName"), deck[changed].signSide.cardName);
        var screen = scene.Screen();
        Assert.Contains("emptyRoomText: Card upgraded.", screen);
        Assert.DoesNotContain("Upgrade/", screen);
    }

    [Fact]
    public void ShopSellsHealMoneyUpHandUpAndCardsAtTheirPrices()
    {
        var scene = NewRun();
        var player = scene.Get<PlayerController>();
        var shop = scene.Get<ShopMaster>();
        player.health = 2;
        player.money = 400;
        Enter(scene, RoomData.RoomType.SHOP);
        scene.Press("EventHud.ClickOpen");
        // The first three slots are heal, money up and hand up, priced 30, 50 and 150.
        Assert.Equal(new[] { "30", "50", "150" }, shop.shopSlots.Take(3).Select(slot => slot.itemCostText.text));

        scene.Press("ShopMaster.SelectShop 0");
        scene.Press("ShopMaster.Buy");
        // Healing costs 30 and takes health from 2 to 3. The slot then reads Already full, and a
        // second Buy charges nothing.
        Assert.Equal((3, 370), (player.health, player.money));
        Assert.Equal(3, FullHearts(shop.statusHud.healthBar));
        Assert.Contains("Shop/shopSlots[0]/soldOut: Already full", scene.Screen());
        scene.Press("ShopMaster.Buy");
        Assert.Equal(370, player.money);

        scene.Press("ShopMaster.SelectShop 1");
        scene.Press("ShopMaster.Buy");
        // Money up costs 50 and gives a bonus of 10, and its price then rises to 100.
        Assert.Equal((10, 320, "100"), (player.bonusMoney, player.money, shop.shopSlots[1].itemCostText.text));
        scene.Press("ShopMaster.SelectShop 2");
        scene.Press("ShopMaster.Buy");
        // Hand up costs 150 and gives a hand size of 4, and its price then rises to 200.
        Assert.Equal((4, 170, "200"), (player.fightHandSize, player.money, shop.shopSlots[2].itemCostText.text));

        scene.Press("ShopMaster.SelectShop 3");
        scene.Press("ShopMaster.Buy");
        var bought = player.deck[^1];
        Assert.Equal(9, player.deck.Count);
        // A card costs its sign price plus its effect price and goes to the end of the deck, which
        // grows from 8 to 9.
        Assert.Equal(170 - bought.signSide.price - bought.effectSide.price, player.money);
        Assert.Contains("Shop/shopSlots[3]/soldOut: Sold Out", scene.Screen());
        scene.Press("ShopMaster.SelectShop 3");
        scene.Press("ShopMaster.Buy");
        // A sold-out card slot cannot be bought a second time.
        Assert.Equal(9, player.deck.Count);

        player.money = 10;
        scene.Press("ShopMaster.SelectShop 4");
        scene.Press("ShopMaster.Buy");
        // With only 10 coins, buying from slot 4 leaves both the deck and the money as they were.
        Assert.Equal((9, 10), (player.deck.Count, player.money));

        scene.Press("ShopMaster.Leave");
        var screen = scene.Screen();
        Assert.Contains("emptyRoomText: The merchant went on.", screen);
        Assert.DoesNotContain("Shop/", screen);
    }

    [Fact]
    public void APlayedSignHitsBothHealthBarsByCalculateDamageAndCancelOrADisabledEffectPlaysNothing()
    {
        var scene = NewRun();
        var player = scene.Get<PlayerController>();
        var battle = scene.Get<BattleMaster>();
        Fight(scene, RoomData.RoomType.FIGHT, 3, "GUN");
        // The hand is drawn at the player's hand size of 3, with one card UI for each card.
        Assert.Equal(3, Count(scene.Screen(), "handTemplater/CardSplitUI\\(Clone\\)/cardNameText"));
        var hand = Field<List<Card>>(battle, "hand");

        scene.Press("BattleMaster.PickCard 0");
        scene.Press("BattleActionSelection.ClickCancel");
        Assert.DoesNotContain("selectScreen", scene.Screen());
        // Cancel closes the choice without playing anything: the hand keeps 3 cards and the grave
        // stays empty.
        Assert.Equal((3, "0"), (hand.Count, battle.graveCountText.text));

        // The effect side of a card with no effect is a disabled button: pressing it changes nothing.
        int plain = hand.FindIndex(c => c.effectSide == null);
        scene.Press("BattleMaster.PickCard " + plain);
        scene.Press("BattleActionSelection.ClickEffectSide");
        Assert.Contains("selectScreen", scene.Screen());
        Assert.Equal((3, "0"), (hand.Count, battle.graveCountText.text));

        var card = hand[plain];
        // The expected damages are worked out from the card's own tables against GUN before the
        // play.
        card.signSide.CalculateDamage((CardSignData)scene.assets["GUN"], out int playerDamage, out int enemyDamage);
        scene.Press("BattleActionSelection.ClickSignSide");

        Assert.Equal(3 - playerDamage, player.health);
        Assert.Equal(3 - playerDamage, FullHearts(battle.playerHealthBar));
        Assert.Equal(3 - enemyDamage, FullHearts(battle.enemyHealthBar));
        // The grave reads 3 because the round sends the whole hand there, not only the played
        // card.
        Assert.Equal("3", battle.graveCountText.text);
    }

    [Fact]
    public void EffectSidesDrawBoostDefendHealAndScry()
    {
        var scene = NewRun();
        var battle = scene.Get<BattleMaster>();
        // With five cards and a hand size of 5, the whole deck is in the first hand and the deck
        // is empty.
        scene.Get<PlayerController>().deck = new List<Card> {
            Card(scene, "ROCK", "Draw2"), Card(scene, "PAPER", "BoostRock"), Card(scene, "GUN", "DefendGun"),
            Card(scene, "SCISSORS", "Heal"), Card(scene, "SHIELD", "Scry") };
        scene.Get<PlayerController>().fightHandSize = 5;
        Fight(scene, RoomData.RoomType.FIGHT, 2, "PAPER");
        var hand = Field<List<Card>>(battle, "hand");
        // `Use` finds each card by its effect asset's name, because indexes shift as cards leave
        // the hand.
        void Use(string effect)
        {
            scene.Press("BattleMaster.PickCard " + hand.FindIndex(c => c.effectSide?.name == effect));
            scene.Press("BattleActionSelection.ClickEffectSide");
        }

        Use("BoostRock");
        Use("DefendGun");
        Use("Heal");
        Assert.Equal(1, Field<int[]>(battle, "playerBoosts")[(int)CardSignData.Sign.ROCK]);
        Assert.Equal(1, Field<int[]>(battle, "playerDefenses")[(int)CardSignData.Sign.GUN]);
        Assert.True(Field<bool>(battle, "playerHealing"));
        var boosts = Regex.Matches(scene.Screen(), "BattleBoost\\(Clone\\)/(typeImage|boostImage|defenseImage): (\\w+)").Select(m => m.Groups[2].Value);
        // The icons are listed in screen order: heal first, then the rock boost, then the gun
        // defense, each sign followed by its kind of image.
        Assert.Equal(new[] { "heal", "rock", "boostImage", "gun", "defenseImage" }, boosts);

        Use("Scry");
        int selected = Field<int>(battle, "enemySelectedIndex");
        // After Scry, the thought the enemy will play shows at full alpha, and every other thought
        // shows at half.
        Assert.All(battle.enemyThoughtUIs.Select((thought, i) => (thought.color.a, i)), t => Assert.Equal(t.i == selected ? 1f : 0.5f, t.a));

        Use("Draw2");
        Assert.Equal(2, hand.Count);
        // By the time Draw2 resolves, all five cards have gone to the grave. The grave is turned
        // back into the deck, two cards are drawn, and three stay in the deck with none left in
        // the grave.
        Assert.Equal(("3", "0"), (battle.deckCountText.text, battle.graveCountText.text));
        Assert.Equal(2, Count(scene.Screen(), "handTemplater/CardSplitUI\\(Clone\\)/cardNameText"));
    }

    [Fact]
    public void AWonFightGainsXpAndALevelUpShowsItsPrompt()
    {
        var scene = NewRun();
        var player = scene.Get<PlayerController>();
        Deck(scene, "ROCK", "ROCK", "ROCK");
        player.xp = 15;
        // The enemy has 1 health and always plays SCISSORS, so ROCK ends the fight in one round.
        Fight(scene, RoomData.RoomType.FIGHT, 1, "SCISSORS");
        PlaySign(scene, 0);
        Assert.Contains("Battle/resultsScreen/resultsText: YOU WIN", scene.Screen());
        Assert.Contains("resultsGainText: Gained 10 XP", scene.Screen());

        // The results screen closes through the `Win` handler, whether the fight was won or lost.
        scene.Press("BattleMaster.Win");

        // The 10 XP earned takes xp from 15 to 25, which passes the level-1 threshold. The 5 that
        // is left carries over, and the next threshold is 30.
        Assert.Equal((2, 5, 30), (player.level, player.xp, player.maxXp));
        var screen = scene.Screen();
        Assert.Contains("Room/EventHud/levelUpPrompt: Level up!", screen);
        Assert.Contains("emptyRoomText: The room is empty.", screen);
        Assert.DoesNotContain("Battle", screen);
        Assert.DoesNotContain("enemyBlock", screen);
    }

    [Fact]
    public void ABeatenBossLeadsToTheNextFloorAndTheLastFloorToVictory()
    {
        var scene = NewRun();
        var rooms = scene.Get<RoomController>();
        Deck(scene, "ROCK", "ROCK", "ROCK");
        Fight(scene, RoomData.RoomType.BOSS, 1, "SCISSORS");
        PlaySign(scene, 0);
        scene.Press("BattleMaster.Win");
        Assert.Contains("emptyRoomText: Floor cleared!", scene.Screen());

        // Continuing after a cleared boss starts floor 2 at room 1, and that floor's last room
        // holds its own boss.
        scene.Press("EventHud.ClickContinue");

        Assert.Contains("dungeonText: Floor 2, Room 1", scene.Screen());
        Assert.Equal(rooms.floorList[1].bossEnemy, rooms.levelRooms[^1].enemy);
        // `NextFloor` is called directly here, with frames run between the two calls. The second
        // call, made from floor 2, ends the run: the finish menu shows Victory with the counter at
        // Floor 3.
        rooms.NextFloor();
        scene.Run();
        rooms.NextFloor();
        var screen = scene.Screen();
        Assert.Contains("MainMenu/finishMenuObject: Victory!", screen);
        Assert.Contains("finishMenuObject/statusHud/dungeonText: Floor 3, Room 1", screen);
        Assert.DoesNotContain("Room/", screen);
    }

    [Fact]
    public void ALostFightShowsGameOverAndTheNextRunStartsAfresh()
    {
        var scene = NewRun();
        var player = scene.Get<PlayerController>();
        Deck(scene, "ROCK", "ROCK", "ROCK");
        player.health = 1;
        // At 1 health against PAPER, ROCK loses the only round.
        Fight(scene, RoomData.RoomType.FIGHT, 2, "PAPER");
        PlaySign(scene, 0);
        Assert.Contains("resultsText: YOU LOSE", scene.Screen());

        scene.Press("BattleMaster.Win");

        var screen = scene.Screen();
        Assert.Contains("MainMenu/gameOverObject: Game over", screen);
        Assert.Contains("gameOverObject/statusHudGameOver/dungeonText: Floor 1, Room 2", screen);
        // The game-over screen keeps where the run ended and how many cards the deck held, and xp
        // is reset.
        Assert.Contains("gameOverObject/deckHudGameOver/deckCountText: 3", screen);
        Assert.Equal(0, player.xp);
        Assert.DoesNotContain("Room/", screen);

        scene.Press("MainMenuMaster.ShowMenu");
        scene.Press("MainMenuMaster.ClickStartGame");
        // A new run resets health to 3, money to 100 and the deck to 8 cards, even though the same
        // `PlayerController` is reused.
        Assert.Equal((3, 100, 8), (player.health, player.money, player.deck.Count));
        Assert.Contains("dungeonText: Floor 1, Room 1", scene.Screen());
        Assert.DoesNotContain("MainMenu/", scene.Screen());
    }

    [Fact]
    public void DeckViewShowsEveryCardAndOverlapsPastTwelve()
    {
        var scene = NewRun();
        var player = scene.Get<PlayerController>();
        var view = scene.Get<DeckViewUI>();
        scene.Press("DeckViewUI.ClickShow");
        var names = Regex.Matches(scene.Screen(), "deckViewObject/cardTemplater/CardSplitUI\\(Clone\\)/cardNameText: (\\w+)").Select(m => m.Groups[1].Value);
        Assert.Equal(player.deck.Select(c => c.signSide.cardName), names);
        // The starting eight cards fit in the grid, so the spacing stays at 12.
        Assert.Equal(12f, view.gridLayout.spacing.x);

        for (int i = 0; i < 5; i++) player.AddToDeck(Card(scene, "GUN"));
        scene.Press("DeckViewUI.ClickShow");
        Assert.Equal(13, Count(scene.Screen(), "deckViewObject/cardTemplater/CardSplitUI\\(Clone\\)/cardNameText"));
        // Thirteen cards is more than twelve, so the spacing turns negative and the cards overlap.
        Assert.Equal(-70f, view.gridLayout.spacing.x);

        scene.Press("DeckViewUI.Hide");
        Assert.DoesNotContain("deckViewObject", scene.Screen());
    }

    [Fact]
    public void ExitRaisesQuitting()
    {
        var scene = Scene.Build();
        bool quit = false;
        // The handler is removed right after the press because `Application.quitting` is a static
        // event that later scenes would still raise.
        Action onQuit = () => quit = true;
        Application.quitting += onQuit;
        scene.Press("PlayerController.ExitGame");
        Application.quitting -= onQuit;
        Assert.True(quit);
    }
}
