/*
 * Runs a card battle round by round. The player's deck is copied and shuffled and a hand is drawn.
 * The enemy fills a row of thoughts and picks one of them. The player then plays either a card's
 * effect side, which changes the hand or the temporary boosts, defenses and healing, or its sign
 * side, which ends the round. BattleActionSelection reports each choice into CardPlayed, and a
 * sign play starts Co_BattleAnimation, which resolves damage, clears per-round bonuses and then
 * either calls NextRound or shows the results. Win passes the outcome to RoomController, grants XP
 * if the player survived, and hides the scene.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BattleMaster : MonoBehaviour
{
    /// <summary>
    /// There is one slot per non-PASS sign: Sign runs from PAPER = 0 to SHIELD = 4, so a sign cast
    /// to int indexes playerBoosts and playerDefenses directly.
    /// </summary>
    private const int BOOST_COUNT = 5;

    public PlayerController playerController;
    public RoomController roomController;
    public BattleActionSelection actionSelection;

    public EnemyData enemy;
    public CardSignData passCard;

    [Header("Battle")]
    public GameObject battleScene;
    public SpriteRenderer playerSpriteRend;
    public SpriteRenderer enemySpriteRend;
    public SpriteRenderer playerSign;
    public SpriteRenderer enemySign;
    public GameObject thoughtBubble;
    public SpriteRenderer[] enemyThoughtUIs;

    [Header("UI")]
    public Canvas menuCanvas;
    public GameObject battleObject;
    public TextMeshProUGUI battleText;
    public HealthBar playerHealthBar;
    public HealthBar enemyHealthBar;

    public TextMeshProUGUI deckCountText;
    public TextMeshProUGUI graveCountText;
    public TemplateRecycler handTemplater;
    public ImageOrganizer handOrganizer;
    public CardSignUI selectedCardUI;
    public GameObject handUIObject;

    public TemplateRecycler boostTemplater;
    public GameObject resultsScreen;
    public TextMeshProUGUI resultsText;
    public TextMeshProUGUI resultsGainText;

    private List<Card> playerDeck = new List<Card>();
    private List<Card> playerGrave = new List<Card>();
    private List<Card> hand = new List<Card>();
    /// <summary>
    /// Index into hand of the card whose popup is open; CardPlayed reads it when the choice comes
    /// back.
    /// </summary>
    private int showCardIndex;
    private Card playerSelected;

    private CardSignData enemySelected;
    private CardSignData[] enemyThoughts;
    /// <summary>
    /// Index into enemyThoughts of the enemy's real pick; SCRY dims every other thought, and the
    /// battle animation reveals this one.
    /// </summary>
    private int enemySelectedIndex;
    private int enemyHealth = 3;

    private int playerHandSize;
    /// <summary>
    /// Bonus damage per sign, added when a card of that sign hits. It is spent only when a card of
    /// that sign is played, whether or not it hits, so otherwise it carries over between rounds.
    /// </summary>
    private int[] playerBoosts = new int[BOOST_COUNT];
    /// <summary>
    /// Reduction per sign of the damage taken from an enemy card of that sign; every slot is
    /// cleared after each round.
    /// </summary>
    private int[] playerDefenses = new int[BOOST_COUNT];
    /// <summary>
    /// Set by a HEAL effect. For the rest of the round, a hit on the enemy also takes one point off
    /// the damage the player takes.
    /// </summary>
    private bool playerHealing = false;

    void Start()
    {
        actionSelection.onActionSelected += CardPlayed;
        // The array is sized from the thought renderers, so each thought gets its own renderer in
        // PickEnemySign.
        enemyThoughts = new CardSignData[enemyThoughtUIs.Length];

        battleScene.SetActive(false);
        menuCanvas.enabled = false;
    }

    public void SetPlayerClass(PlayerClassData classData)
    {
        playerSpriteRend.sprite = classData.sprite;
        playerSpriteRend.color = Color.white;
    }

    public void StartBattle(EnemyData enemy)
    {
        this.enemy = enemy;
        SetupBattle();
    }

    private void SetupBattle()
    {
        enemyHealth = enemy.maxHealth;
        enemySpriteRend.sprite = enemy.enemySprite;
        enemySpriteRend.color = Color.white;
        enemyHealthBar.SetHearts(enemyHealth, enemy.maxHealth);
        playerHealthBar.SetHearts(playerController.health, playerController.maxHealth);

        CreatePlayerDeck();

        battleObject.SetActive(false);
        resultsScreen.SetActive(false);
        playerSign.enabled = false;
        enemySign.enabled = false;
        battleScene.SetActive(true);
        menuCanvas.enabled = true;

        NextRound();

        // Boosts left over from an earlier battle are discarded here, and then the badge list is
        // redrawn.
        playerBoosts = new int[BOOST_COUNT];
        RefreshBattleBoosts();
    }

    private void CreatePlayerDeck()
    {
        playerHandSize = playerController.fightHandSize;
        // A new list is made, so drawing and discarding during battle don't add or remove cards in
        // playerController.deck.
        playerDeck = new List<Card>(playerController.deck);

        playerDeck.Shuffle();

        playerGrave.Clear();
        RefreshDeck();
    }

    private void NextRound()
    {
        DrawHand();
        PickEnemySign();
    }

    private void DrawHand()
    {
        // When the deck can't fill a hand, the shuffled grave is appended after the remaining
        // cards. Example: 2 cards in the deck, hand size 5 and 8 in the grave: the deck becomes
        // those 2 followed by the 8, and the first 5 are drawn.
        if (playerDeck.Count < playerHandSize)
        {
            playerGrave.Shuffle();
            playerDeck.AddRange(playerGrave);
            playerGrave.Clear();
        }

        // The previous hand needs no handling here, because CardPlayed has already moved it to the
        // grave.
        hand.Clear();
        for (int i = 0; i < playerHandSize; i++)
        {
            hand.Add(playerDeck[i]);
        }
        playerDeck.RemoveRange(0, playerHandSize);

        RefreshDeck();
        RefreshHand();
        handUIObject.SetActive(true);
        selectedCardUI.gameObject.SetActive(false);
    }

    private void RefreshDeck()
    {
        deckCountText.text = playerDeck.Count.ToString();
        graveCountText.text = playerGrave.Count.ToString();
    }

    private void RefreshHand()
    {
        handTemplater.Clear();
        for (int i = 0; i < hand.Count; i++)
        {
            var entry = handTemplater.CreateEntry<CardSplitUI>();
            entry.SetCard(hand[i]);

            // RemoveAllListeners keeps a button to a single PickCard call. Copying i into index
            // gives each lambda its own value: a for loop shares one variable, so the lambdas
            // would otherwise all see its final value.
            entry.button.onClick.RemoveAllListeners();
            var index = i;
            entry.button.onClick.AddListener(() => PickCard(index));
        }

        handOrganizer.UpdateLayout();
    }

    private void RefreshBattleBoosts()
    {
        boostTemplater.Clear();

        // The heal badge comes first, then boosts in sign order, then defenses; only non-zero
        // slots get a badge.
        if (playerHealing)
        {
            var boost = boostTemplater.CreateEntry<BattleBoost>();
            boost.SetHealBoost();
        }

        for (int i = 0; i < BOOST_COUNT; i++)
        {
            if (playerBoosts[i] != 0)
            {
                var boost = boostTemplater.CreateEntry<BattleBoost>();
                boost.SetSignBoost((CardSignData.Sign)i, playerBoosts[i]);
            }
        }

        for (int i = 0; i < BOOST_COUNT; i++)
        {
            if (playerDefenses[i] != 0)
            {
                var boost = boostTemplater.CreateEntry<BattleBoost>();
                boost.SetSignDefense((CardSignData.Sign)i, playerDefenses[i]);
            }
        }
    }

    private void PickEnemySign()
    {
        // Think thoughts
        for (int i = 0; i < enemyThoughts.Length; i++)
        {
            // Each thought is a separate draw from enemy.deck, so the same sign can appear more
            // than once, and every renderer is reset to opaque after an earlier SCRY.
            enemyThoughts[i] = enemy.deck[XorRandom.GetInt(0, enemy.deck.Length)];
            enemyThoughtUIs[i].sprite = enemyThoughts[i].cardIcon;
            enemyThoughtUIs[i].color = Color.white;
        }

        // Select enemy card
        enemySelectedIndex = XorRandom.GetInt(0, enemyThoughts.Length);

        // Reveal it's thoughts
        thoughtBubble.SetActive(true);
    }

    public void PickCard(int cardIndex)
    {
        if (hand[cardIndex] != null)
        {
            showCardIndex = cardIndex;

            actionSelection.ShowSelection(hand[cardIndex]);
        }
    }

    private void CardPlayed(int side)
    {
        // Cancel changes nothing: the hand stays as it is and the player can pick again.
        if (side == -1)
            return;

        if (side == 1)
        {
            playerSelected = hand[showCardIndex];
            selectedCardUI.SetCard(playerSelected);
            selectedCardUI.gameObject.SetActive(true);
            handUIObject.SetActive(false);

            // Playing a sign discards the whole hand, including the played card, to the grave; the
            // stand-in PASS card is not part of the deck and is dropped.
            for (int i = 0; i < hand.Count; i++)
            {
                if (hand[i] != null && hand[i].signSide != passCard)
                    playerGrave.Add(hand[i]);
            }

            StartCoroutine(Co_BattleAnimation());
        }
        else if (side == 2)
        {
            // The effect card goes to the grave before its effect runs, so a DRAW that reshuffles
            // the grave can draw this same card back.
            var effect = hand[showCardIndex].effectSide;
            playerGrave.Add(hand[showCardIndex]);
            hand.RemoveAt(showCardIndex);

            if (effect.effectType == CardEffectData.EffectType.DRAW)
            {
                // Example: power 3 with 1 card in the deck and 4 in the grave: the deck becomes 5
                // cards and 3 are drawn. Min only limits the draw when the deck and grave together
                // hold fewer than power.
                if (effect.power > playerDeck.Count)
                {
                    playerGrave.Shuffle();
                    playerDeck.AddRange(playerGrave);
                    playerGrave.Clear();
                    graveCountText.text = playerGrave.Count.ToString();
                }

                int drawAmount = Mathf.Min(effect.power, playerDeck.Count);
                for (int i = 0; i < drawAmount; i++)
                {
                    hand.Add(playerDeck[i]);
                }
                playerDeck.RemoveRange(0, drawAmount);
            }
            else if (effect.effectType == CardEffectData.EffectType.BOOST)
            {
                // Effects stack: two effects that each boost ROCK by 1 give playerBoosts[ROCK] =
                // 2.
                playerBoosts[(int)effect.sign] += effect.power;
                RefreshBattleBoosts();
            }
            else if (effect.effectType == CardEffectData.EffectType.DEFENSE)
            {
                playerDefenses[(int)effect.sign] += effect.power;
                RefreshBattleBoosts();
            }
            else if (effect.effectType == CardEffectData.EffectType.SCRY)
            {
                // SCRY only fades the other thoughts to half alpha, which leaves the real pick
                // fully opaque.
                for (int i = 0; i < enemyThoughtUIs.Length; i++)
                {
                    if (i != enemySelectedIndex)
                        enemyThoughtUIs[i].color = new Color(1f, 1f, 1f, 0.5f);
                }
            }
            else if (effect.effectType == CardEffectData.EffectType.HEAL)
            {
                playerHealing = true;
                RefreshBattleBoosts();
            }

            // When effects empty the hand, a card with the PASS sign and no effect is added so the
            // round can still end with a sign play; CardPlayed keeps it out of the grave by
            // comparing against passCard.
            if (hand.Count == 0)
            {
                hand.Add(new Card { signSide = passCard });
            }

            // The hand buttons are rebuilt because RemoveAt shifted the indexes that the PickCard
            // lambdas captured.
            RefreshDeck();
            RefreshHand();
        }
    }

    private IEnumerator Co_BattleAnimation()
    {
        thoughtBubble.SetActive(false);

        // Countdown words appear at half-second steps. Both signs are revealed with the third
        // word, and damage is applied one second after that.
        yield return new WaitForSeconds(0.5f);
        battleText.text = "ROCK";
        battleObject.SetActive(true);

        yield return new WaitForSeconds(0.5f);
        battleText.text = "PAPER";

        yield return new WaitForSeconds(0.5f);
        battleText.text = "ROGUELIKE";

        playerSign.sprite = playerSelected.signSide.cardIcon;
        playerSign.enabled = true;

        // The enemy's choice is read only now, from the index that PickEnemySign set at the start
        // of the round.
        enemySelected = enemyThoughts[enemySelectedIndex];
        enemySign.sprite = enemySelected.cardIcon;
        enemySign.enabled = true;

        yield return new WaitForSeconds(0.5f);
        battleObject.SetActive(false);

        yield return new WaitForSeconds(0.5f);
        // playerDamage is the damage the player takes, enemyDamage the damage dealt to the enemy.
        playerSelected.signSide.CalculateDamage(enemySelected, out int playerDamage, out int enemyDamage);

        // Defense counts only against the enemy's sign and can push damage below zero: taking 1
        // with defense 2 gives -1, which heals 1 below.
        if (playerDamage > 0 && playerDefenses[(int)enemySelected.sign] > 0)
        {
            playerDamage -= playerDefenses[(int)enemySelected.sign];
        }

        // Healing needs a hit on the enemy: with enemyDamage 1 and playerDamage 0, playerDamage
        // becomes -1 and the player heals 1. Healing stacks with defense because both subtract.
        if (playerHealing && enemyDamage > 0)
        {
            playerDamage--;
        }

        if (playerDamage > 0)
        {
            playerSpriteRend.transform.DOShakePosition(0.4f, 0.5f, 15, 90f, false, true);
            playerController.TakeDamage(playerDamage);
            playerHealthBar.SetHearts(playerController.health, playerController.maxHealth);
        }
        else if (playerDamage < 0)
        {
            playerController.Heal(-playerDamage);
            playerHealthBar.SetHearts(playerController.health, playerController.maxHealth);
        }

        // The PASS check keeps sign -1 out of the array index. Example: ROCK beats SCISSORS for 1
        // with a ROCK boost of 2, so 3 damage is dealt and the boost returns to 0.
        if (playerSelected.signSide.sign != CardSignData.Sign.PASS && playerBoosts[(int)playerSelected.signSide.sign] != 0)
        {
            if (enemyDamage > 0)
            {
                enemyDamage += playerBoosts[(int)playerSelected.signSide.sign];
            }

            playerBoosts[(int)playerSelected.signSide.sign] = 0;
        }

        if (enemyDamage > 0)
        {
            enemySpriteRend.transform.DOShakePosition(0.4f, 0.5f, 15, 90f, false, true);
            enemyHealth -= enemyDamage;
            enemyHealthBar.SetHearts(enemyHealth, enemy.maxHealth);
        }

        // Healing and defenses last one round only; boosts are kept.
        playerHealing = false;
        for (int i = 0; i < BOOST_COUNT; i++)
        {
            playerDefenses[i] = 0;
        }
        RefreshBattleBoosts();

        // Player defeat is checked first, so when both sides reach zero the fight counts as lost,
        // the same order ShowResults and Win use. SetUpdate(true) runs the DOTween fade
        // independently of Unity's time scale.
        if (playerController.health <= 0)
        {
            playerSpriteRend.DOFade(0f, 0.5f).SetDelay(0.25f).SetUpdate(true);
        }
        else if (enemyHealth <= 0)
        {
            enemySpriteRend.DOFade(0f, 0.5f).SetDelay(0.25f).SetUpdate(true);
        }

        yield return new WaitForSeconds(1.5f);
        playerSign.enabled = false;
        enemySign.enabled = false;

        if (playerController.health <= 0)
        {
            ShowResults();
        }
        else if (enemyHealth <= 0)
        {
            ShowResults();
        }
        else
        {
            NextRound();
        }
    }

    /// <summary>
    /// Only called when one side is down; a loss shows no XP line.
    /// </summary>
    private void ShowResults()
    {
        if (playerController.health <= 0)
        {
            resultsText.text = "YOU LOSE";
            resultsGainText.text = "";
            resultsScreen.SetActive(true);
            selectedCardUI.gameObject.SetActive(false);
        }
        else if (enemyHealth <= 0)
        {
            resultsText.text = "YOU WIN";
            resultsGainText.text = $"Gained {enemy.xpYield} XP";
            resultsScreen.SetActive(true);
            selectedCardUI.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Uses the same health check as ShowResults, so XP is granted only when the player is still
    /// alive.
    /// </summary>
    public void Win()
    {
        if (playerController.health <= 0)
        {
            roomController.FightLost();
        }
        else
        {
            playerController.GainXp(enemy.xpYield);
            roomController.FightWon();
        }

        battleScene.SetActive(false);
        menuCanvas.enabled = false;
    }
}
