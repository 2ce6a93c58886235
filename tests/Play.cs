using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using TMPro;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Drives the host's scene as a player does: button presses, then frames until nothing waits.
/// </summary>
static class Play
{
    public static T Field<T>(object target, string name)
    {
        return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(target);
    }

    public static string Text(object target, string name)
    {
        return Field<TextMeshProUGUI>(target, name).text;
    }

    public static int Count(string screen, string pattern)
    {
        return Regex.Matches(screen, pattern).Count;
    }

    public static Scene NewRun()
    {
        var scene = Scene.Build();
        scene.Press("MainMenuMaster.ClickStartGame");
        return scene;
    }

    /// <summary>
    /// Makes the next room of the type and walks into it.
    /// </summary>
    public static void Enter(Scene scene, RoomData.RoomType type, EnemyData enemy = null)
    {
        var rooms = scene.Get<RoomController>().levelRooms;
        rooms[Field<int>(scene.Get<RoomController>(), "currentRoomIndex") + 1] = new RoomData { roomType = type, enemy = enemy };
        scene.Press("EventHud.ClickContinue");
    }

    public static Card Card(Scene scene, string sign, string effect = null)
    {
        return new Card { signSide = (CardSignData)scene.assets[sign], effectSide = effect == null ? null : (CardEffectData)scene.assets[effect] };
    }

    /// <summary>
    /// Sets the player's deck to plain sign cards.
    /// </summary>
    public static void Deck(Scene scene, params string[] signs)
    {
        scene.Get<PlayerController>().deck = signs.Select(sign => Card(scene, sign)).ToList();
    }

    /// <summary>
    /// Walks into a room of the type holding an enemy that always plays the one sign, and fights it.
    /// </summary>
    public static void Fight(Scene scene, RoomData.RoomType type, int enemyHealth, string enemySign)
    {
        Enter(scene, type, new EnemyData { maxHealth = enemyHealth, xpYield = 10, deck = new[] { (CardSignData)scene.assets[enemySign] } });
        scene.Press("EventHud.ClickFight");
    }

    public static void PlaySign(Scene scene, int index)
    {
        scene.Press($"BattleMaster.PickCard {index}");
        scene.Press("BattleActionSelection.ClickSignSide");
    }

    public static int FullHearts(HealthBar bar)
    {
        return bar.hearts.Count(heart => heart.gameObject.activeSelf && heart.sprite == bar.fullHeart);
    }
}
