/*
 * Exercises Game and GameLog: a Play helper feeds row, column pairs to DoMove, and each test
 * checks cells, move count, next player, winner, winning cells or log counts after human, perfect
 * or random play.
 */
using System;
using Xunit;

namespace selnevex.Games.TicTacToe.Tests
{
   public class GameTests
   {
      /// <summary>
      /// Clicks the cells given as row, column pairs, as GameControl does for a human player.
      /// </summary>
      private static Game Play(params Int32[] cells)
      {
         var game = new Game();

         // The array must hold whole pairs, with cells[i] as the row and cells[i + 1] as the
         // column.
         for (var i = 0; i < cells.Length; i += 2)
         {
            game.DoMove(cells[i], cells[i + 1]);
         }

         return game;
      }

      [Fact]
      public void HumansAlternateFromXAndAWinEndsTheGameOnce()
      {
         // Clicking (0, 0) twice counts once: the occupied cell must reject the second click and
         // leave O to move.
         var game = Play(0, 0, 0, 0);

         Assert.Equal(1, game.Moves);
         Assert.Equal(Player.PlayerO, game.NextPlayer);

         game.DoMove(1, 0);
         game.DoMove(0, 1);
         game.DoMove(1, 1);
         game.DoMove(0, 2);
         // X completed row 0 with its third move, the fifth overall, so this click at (2, 2) must
         // be ignored.
         game.DoMove(2, 2);

         Assert.Equal(Player.PlayerX, game.Winner);
         Assert.Null(game.NextPlayer);
         Assert.Equal(5, game.Moves);
         Assert.Equal(Player.PlayerO, game[1, 0]);
         Assert.Null(game[2, 2]);
         Assert.True(game.IsWinPosition(0, 2));
         Assert.False(game.IsWinPosition(1, 1));
         Assert.Equal(1, game.Log.GetCount(Player.PlayerX, 5));
         Assert.Equal(1, game.Log.GetCount(Player.PlayerX, null));
      }

      [Fact]
      public void AMoveThatCompletesTwoLinesWinsOnBoth()
      {
         // X plays (0, 1), (0, 2), (1, 0), (2, 0) and finally (0, 0), which closes row 0 and
         // column 0 at once on the ninth move.
         var game = Play(0, 1, 1, 1, 0, 2, 1, 2, 1, 0, 2, 1, 2, 0, 2, 2, 0, 0);

         Assert.Equal(Player.PlayerX, game.Winner);

         Assert.True(game.IsWinPosition(0, 0));
         Assert.True(game.IsWinPosition(0, 1));
         Assert.True(game.IsWinPosition(0, 2));
         Assert.True(game.IsWinPosition(1, 0));
         Assert.True(game.IsWinPosition(2, 0));
         Assert.False(game.IsWinPosition(1, 1));
      }

      [Fact]
      public void PerfectComputerTakesAWinBeforeBlockingAndBlocksALoss()
      {
         // X holds (0, 0) and (0, 1), and O holds (1, 0) and (1, 1); X can win at (0, 2) or block
         // at (1, 2), and must choose the win.
         var game = Play(0, 0, 1, 0, 0, 1, 1, 1);

         game.DoBestMove();

         Assert.Equal(Player.PlayerX, game[0, 2]);
         Assert.Equal(Player.PlayerX, game.Winner);

         // Here O is to move against X's two marks in row 0, so the only saving move is (0, 2).
         game = Play(0, 0, 1, 1, 0, 1);

         game.DoBestMove();

         Assert.Equal(Player.PlayerO, game[0, 2]);
      }

      [Fact]
      public void TwoPerfectComputersDraw()
      {
         var game = new Game();

         while (game.NextPlayer != null)
         {
            game.DoBestMove();
         }

         Assert.Null(game.Winner);
         Assert.Equal(9, game.Moves);
         // A null winner makes GetCount count draws, so exactly one draw must be logged.
         Assert.Equal(1, game.Log.GetCount(null, null));
      }

      [Fact]
      public void RandomComputerPlaysOnlyEmptyCellsUntilTheGameIsOver()
      {
         var game = new Game();

         while (game.NextPlayer != null)
         {
            var moves = game.Moves;

            game.DoRandomMove();

            Assert.Equal(moves + 1, game.Moves);
         }

         // Draws plus either player's wins, at any length, must total one logged result.
         var logged = game.Log.GetCount(null, null) + game.Log.GetCount(Player.PlayerX, null) + game.Log.GetCount(Player.PlayerO, null);

         Assert.Equal(1, logged);
      }

      [Fact]
      public void StartNewGameClearsTheBoardAndKeepsTheLog()
      {
         var game = Play(0, 0, 1, 0, 0, 1, 1, 1, 0, 2);

         game.StartNewGame();

         Assert.Equal(0, game.Moves);
         Assert.Equal(Player.PlayerX, game.NextPlayer);
         Assert.Null(game[0, 0]);
         Assert.Equal(1, game.Log.GetCount(Player.PlayerX, 5));
      }

      [Fact]
      public void StatisticsCountDrawsForANullWinnerAndAnyLengthForNullMoves()
      {
         var log = new GameLog();

         log.AddEntry(Player.PlayerX, 5);
         log.AddEntry(Player.PlayerX, 7);
         log.AddEntry(Player.PlayerO, 6);
         log.AddEntry(null, 9);

         Assert.Equal(1, log.GetCount(null, null));
         Assert.Equal(0, log.GetCount(null, 5));
         Assert.Equal(2, log.GetCount(Player.PlayerX, null));
         Assert.Equal(1, log.GetCount(Player.PlayerX, 7));
         Assert.Equal(0, log.GetCount(Player.PlayerO, 8));
      }
   }
}
