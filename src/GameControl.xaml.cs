/*
 * Hosts one Game in a 3x3 grid of labels built in code, turns clicks into moves, and lets computer
 * players answer before redrawing. A click calls DoMove. Play then makes moves for every
 * consecutive side set to a random or perfect computer. Update then redraws the tiles, the move
 * count, the winner and the log statistics from the game state. Hover handlers show a preview tile
 * on empty cells only.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace selnevex.Games.TicTacToe
{
   public partial class GameControl: UserControl
   {
      private readonly Game _game;

      public GameControl()
      {
         InitializeComponent();

         // Adds one row definition per row, and column definitions only during the first row, so
         // the grid ends with three of each.
         for (var i = 0; i < 3; i++)
         {
            _grid.RowDefinitions.Add(new RowDefinition());

            for (var j = 0; j < 3; j++)
            {
               if (i == 0)
               {
                  _grid.ColumnDefinitions.Add(new ColumnDefinition());
               }

               var label = new Label();
               label.HorizontalContentAlignment = HorizontalAlignment.Center;
               label.VerticalContentAlignment = VerticalAlignment.Center;

               Grid.SetColumn(label, j);
               Grid.SetRow(label, i);

               label.MouseDown += label_MouseDown;
               label.MouseEnter += label_MouseEnter;
               label.MouseLeave += label_MouseLeave;

               _grid.Children.Add(label);
            }
         }

         _game = new Game();

         Update();
      }

      private void label_MouseDown(Object sender, MouseButtonEventArgs e)
      {
         // A drawn game has no Winner and passes this check, but DoMove then ignores the click.
         if (_game.Winner != null)
         {
            // Game has already been won.
            return;
         }

         var label = (Label)sender;

         _game.DoMove(Grid.GetRow(label), Grid.GetColumn(label));

         // Lets computer sides reply; if the next side is human, Play returns at once and only the
         // click's move is shown.
         Play();

         Update();
      }

      private void label_MouseEnter(Object sender, MouseEventArgs e)
      {
         var label = (Label)sender;

         // Only empty tiles get a preview; no preview is shown once the game is over, since
         // NextPlayer is then null.
         if (label.Content == null)
         {
            if (_game.NextPlayer == Player.PlayerX)
            {
               label.Content = FindResource("PreviewPlayerXTile");
            }
            else if (_game.NextPlayer == Player.PlayerO)
            {
               label.Content = FindResource("PreviewPlayerOTile");
            }
         }
      }

      private void label_MouseLeave(Object sender, MouseEventArgs e)
      {
         var label = (Label)sender;

         // Checks the game, not the label, so a preview is removed but a placed mark stays.
         if (_game[Grid.GetRow(label), Grid.GetColumn(label)] == null)
         {
            label.Content = null;
         }
      }

      /// <summary>
      /// Keeps moving while the side due to play is set to a computer; stops when a human side is
      /// due or NextPlayer is null. Each computer move fills a cell, so with both sides set to
      /// computer it plays a whole game in one call.
      /// </summary>
      private void Play()
      {
         while (true)
         {
            if (_game.NextPlayer == Player.PlayerX)
            {
               if (_randomComputerPlayerXRadioButton.IsChecked.Value)
               {
                  _game.DoRandomMove();
               }
               else if (_perfectComputerPlayerXRadioButton.IsChecked.Value)
               {
                  _game.DoBestMove();
               }
               else
               {
                  break;
               }
            }
            else if (_game.NextPlayer == Player.PlayerO)
            {
               if (_randomComputerPlayerORadioButton.IsChecked.Value)
               {
                  _game.DoRandomMove();
               }
               else if (_perfectComputerPlayerORadioButton.IsChecked.Value)
               {
                  _game.DoBestMove();
               }
               else
               {
                  break;
               }
            }
            else
            {
               break;
            }
         }
      }

      private void _startNewGameButton_Click(Object sender, RoutedEventArgs e)
      {
         _game.StartNewGame();

         // With X set to a computer, X opens the new game here before the board is shown.
         Play();

         Update();
      }

      private void Update()
      {
         foreach (Label label in _grid.Children)
         {
            var player = _game[Grid.GetRow(label), Grid.GetColumn(label)];

            if (player != null)
            {
               if (player.Value == Player.PlayerX)
               {
                  // Cells on a completed line get the Won tile, others the Default tile.
                  if (_game.IsWinPosition(Grid.GetRow(label), Grid.GetColumn(label)))
                  {
                     label.Content = FindResource("WonPlayerXTile");
                  }
                  else
                  {
                     label.Content = FindResource("DefaultPlayerXTile");
                  }
               }
               else
               {
                  if (_game.IsWinPosition(Grid.GetRow(label), Grid.GetColumn(label)))
                  {
                     label.Content = FindResource("WonPlayerOTile");
                  }
                  else
                  {
                     label.Content = FindResource("DefaultPlayerOTile");
                  }
               }
            }
            else
            {
               label.Content = null;
            }
         }

         _movesRightLabel.Content = _game.Moves;

         if (_game.NextPlayer == null)
         {
            if (_game.Winner == Player.PlayerX)
            {
               _winnerRightLabel.Content = "Player X";
            }
            else if (_game.Winner == Player.PlayerO)
            {
               _winnerRightLabel.Content = "Player O";
            }
            else
            {
               _winnerRightLabel.Content = "Draw";
            }
         }
         else
         {
            _winnerRightLabel.Content = null;
         }

         // Both arguments null counts draws of any length.
         _drawLabel.Content = _game.Log.GetCount(null, null);

         // X moves on odd counts and O on even ones, so O can only win after 6 or 8 moves and X
         // after 5, 7 or 9; these labels split the totals by that count.
         _wonByPlayerOAfter6MovesLabel.Content = _game.Log.GetCount(Player.PlayerO, 6);
         _wonByPlayerOAfter8MovesLabel.Content = _game.Log.GetCount(Player.PlayerO, 8);
         _wonByPlayerOLabel.Content = _game.Log.GetCount(Player.PlayerO, null);

         _wonByPlayerXAfter5MovesLabel.Content = _game.Log.GetCount(Player.PlayerX, 5);
         _wonByPlayerXAfter7MovesLabel.Content = _game.Log.GetCount(Player.PlayerX, 7);
         _wonByPlayerXAfter9MovesLabel.Content = _game.Log.GetCount(Player.PlayerX, 9);
         _wonByPlayerXLabel.Content = _game.Log.GetCount(Player.PlayerX, null);
      }
   }
}
