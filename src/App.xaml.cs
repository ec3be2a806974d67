using System.Windows;

namespace selnevex.Games.TicTacToe
{
    public partial class App : Application
    {
    }
}
