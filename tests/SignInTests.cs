/*
 * Checks that a new user, once signed in, reaches the main screen showing gold 110, platinum 10
 * and level 1.
 */
using System.Linq;
using Xunit;

public class SignInTests
{
    [Fact]
    public void NewUserRegistersAndSeesMainScreenWithWallets()
    {
        using var game = new Game().SignedIn();
        Assert.False(game.Shown("/Scene/UI/WaitForConnection"));
        Assert.Equal("110", game.Text("/Scene/UI/Main/Gold/Amount"));
        Assert.Equal("10", game.Text("/Scene/UI/Main/Platinum/Amount"));
        Assert.Equal("1", game.Text("/Scene/UI/Main/XP/Level"));
    }
}
