using Xunit;

public class RuleTests
{
    static CardSignData Sign(CardSignData.Sign sign)
    {
        return new CardSignData { sign = sign };
    }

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
        rock.losses = new[] { new CardSignData.DamageTuple { enemySign = CardSignData.Sign.PAPER } };

        Assert.Equal((0, 2), Clash(rock, CardSignData.Sign.SCISSORS));
        Assert.Equal((1, 0), Clash(rock, CardSignData.Sign.PAPER));
        Assert.Equal((0, 0), Clash(rock, CardSignData.Sign.ROCK));
        Assert.Equal((1, 1), Clash(Sign(CardSignData.Sign.PASS), CardSignData.Sign.PAPER));
    }
}
