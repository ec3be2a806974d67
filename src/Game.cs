/*
 * Keeps a 3x3 tic-tac-toe board and works out the move count, the player to move and the winner
 * from it on each read instead of storing them. X always moves first. DoMove accepts only legal
 * moves and logs each finished game once. DoBestMove picks a move by a fixed rule order built on
 * GetWin and GetFork. The eight winning lines are built once in the static constructor and shared
 * by every instance.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace selnevex.Games.TicTacToe
{
   class Game
   {
      /// <summary>
      /// Null marks an empty cell; indexed as [row, column].
      /// </summary>
      private readonly Player?[,] _grid;

      private readonly GameLog _log;

      /// <summary>
      /// The eight winning lines, scanned by Winner, IsWinPosition, GetWin and GetFork.
      /// </summary>
      private static readonly ReadOnlyCollection<ReadOnlyCollection<Position>> _winCombinations;

      private static readonly Random _random = new Random();

      /// <summary>
      /// Builds three lines with a fixed first index, three with a fixed second index, then the two
      /// diagonals: eight lines in all.
      /// </summary>
      static Game()
      {
         var list = new List<ReadOnlyCollection<Position>>();

         for (var i = 0; i < 3; i++)
         {
            var rowPositions = new List<Position>();

            for (var j = 0; j < 3; j++)
            {
               rowPositions.Add(new Position(i, j));
            }

            list.Add(rowPositions.AsReadOnly());
         }

         for (var i = 0; i < 3; i++)
         {
            var columnPositions = new List<Position>();

            for (var j = 0; j < 3; j++)
            {
               columnPositions.Add(new Position(j, i));
            }

            list.Add(columnPositions.AsReadOnly());
         }

         var diagonalPositions = new List<Position>();

         diagonalPositions.Add(new Position(0, 0));
         diagonalPositions.Add(new Position(1, 1));
         diagonalPositions.Add(new Position(2, 2));

         list.Add(diagonalPositions.AsReadOnly());

         // A new list is needed because the previous one is already wrapped in the collection;
         // adding to it would change that entry.
         diagonalPositions = new List<Position>();

         diagonalPositions.Add(new Position(2, 0));
         diagonalPositions.Add(new Position(1, 1));
         diagonalPositions.Add(new Position(0, 2));

         list.Add(diagonalPositions.AsReadOnly());

         _winCombinations = list.AsReadOnly();
      }

      public Game()
      {
         _grid = new Player?[3, 3];

         _log = new GameLog();
      }

      public GameLog Log
      {
         get { return _log; }
      }

      /// <summary>
      /// Recounts occupied cells on every read; ranges from 0 to 9.
      /// </summary>
      public Int32 Moves
      {
         get
         {
            var count = 0;

            for (var row = 0; row < 3; row++)
            {
               for (var column = 0; column < 3; column++)
               {
                  if (_grid[row, column] != null)
                  {
                     count++;
                  }
               }
            }

            return count;
         }
      }

      /// <summary>
      /// An even count of filled cells means X is due: after 0 moves X, after 1 O. Null once a line
      /// is complete or all nine cells are filled, which marks the end of the game.
      /// </summary>
      public Player? NextPlayer
      {
         get
         {
            if (Winner != null || Moves >= 9)
            {
               return null;
            }
            else if (Moves % 2 == 0)
            {
               return Player.PlayerX;
            }
            else
            {
               return Player.PlayerO;
            }
         }
      }

      public Player? this[Position position]
      {
         get { return this[position.Row, position.Column]; }
      }

      public Player? this[Int32 row, Int32 column]
      {
         get { return _grid[row, column]; }
      }

      /// <summary>
      /// A line counts only if all three cells hold the same non-null player: the first cell's
      /// player is dropped to null at the first mismatch. Returns the first such line's player.
      /// </summary>
      public Player? Winner
      {
         get
         {
            foreach (var winPositions in _winCombinations)
            {
               var player = this[winPositions[0]];

               for (var i = 1; i < winPositions.Count; i++)
               {
                  if (player != this[winPositions[i]])
                  {
                     player = null;

                     break;
                  }
               }

               if (player != null)
               {
                  return player;
               }
            }

            return null;
         }
      }

      /// <summary>
      /// Rule order: win, block the opponent's win, fork, take the opponent's fork cell, centre,
      /// corner opposite an opponent corner, any free corner, else random. Reads NextPlayer.Value,
      /// so it throws InvalidOperationException once the game is over. Every branch targets an
      /// empty cell, so each call places one mark.
      /// </summary>
      public void DoBestMove()
      {
         // Play to win.

         var position = GetWin(NextPlayer.Value);

         if (position != null)
         {
            DoMove(position);

            return;
         }

         // Play to prevent a win by the opponent.

         position = GetWin(GetOtherPlayer(NextPlayer.Value));

         if (position != null)
         {
            DoMove(position);

            return;
         }

         // If a move can be made to force a win, do it.

         position = GetFork(NextPlayer.Value);

         if (position != null)
         {
            DoMove(position);

            return;
         }

         // If the opponent can force a win, try to prevent it.

         position = GetFork(GetOtherPlayer(NextPlayer.Value));

         if (position != null)
         {
            DoMove(position);

            return;
         }

         if (_grid[1, 1] == null)
         {
            DoMove(1, 1);
         }
         else if (_grid[0, 0] == GetOtherPlayer(NextPlayer.Value) && _grid[2, 2] == null)
         {
            DoMove(2, 2);
         }
         else if (_grid[0, 2] == GetOtherPlayer(NextPlayer.Value) && _grid[2, 0] == null)
         {
            DoMove(2, 0);
         }
         else if (_grid[2, 0] == GetOtherPlayer(NextPlayer.Value) && _grid[0, 2] == null)
         {
            DoMove(0, 2);
         }
         else if (_grid[2, 2] == GetOtherPlayer(NextPlayer.Value) && _grid[0, 0] == null)
         {
            DoMove(0, 0);
         }
         else if (_grid[0, 0] == null)
         {
            DoMove(0, 0);
         }
         else if (_grid[0, 2] == null)
         {
            DoMove(0, 2);
         }
         else if (_grid[2, 0] == null)
         {
            DoMove(2, 0);
         }
         else if (_grid[2, 2] == null)
         {
            DoMove(2, 2);
         }
         else
         {
            // Reached only with the centre and all corners filled, so the pick is an edge cell.
            DoRandomMove();
         }
      }

      public void DoMove(Position position)
      {
         DoMove(position.Row, position.Column);
      }

      /// <summary>
      /// Ignores the call when the game is over or the cell is taken; NextPlayer is read again
      /// after placing to detect the end.
      /// </summary>
      public void DoMove(Int32 row, Int32 column)
      {
         if (NextPlayer != null && _grid[row, column] == null)
         {
            _grid[row, column] = NextPlayer;

            // Later calls are rejected above, so each game is logged once; a null Winner is logged
            // as a draw.
            if (NextPlayer == null)
            {
               Log.AddEntry(Winner, Moves);
            }
         }
      }

      /// <summary>
      /// Plays a uniformly random empty cell; does nothing on a full board.
      /// </summary>
      public void DoRandomMove()
      {
         var positions = new List<Position>();

         for (var row = 0; row < 3; row++)
         {
            for (var column = 0; column < 3; column++)
            {
               if (_grid[row, column] == null)
               {
                  positions.Add(new Position(row, column));
               }
            }
         }

         if (positions.Count > 0)
         {
            DoMove(positions[_random.Next(positions.Count)]);
         }
      }

      /// <summary>
      /// True when the cell lies on any completed line; used to highlight winning tiles.
      /// </summary>
      public Boolean IsWinPosition(Int32 row, Int32 column)
      {
         foreach (var winPositions in _winCombinations)
         {
            var player = this[winPositions[0]];

            for (var i = 1; i < winPositions.Count; i++)
            {
               if (player != this[winPositions[i]])
               {
                  player = null;

                  break;
               }
            }

            if (player != null)
            {
               for (var i = 0; i < winPositions.Count; i++)
               {
                  if (winPositions[i].Row == row && winPositions[i].Column == column)
                  {
                     return true;
                  }
               }
            }
         }

         return false;
      }

      /// <summary>
      /// Clears only the board; the log keeps its entries, and X moves first again since Moves
      /// returns to 0.
      /// </summary>
      public void StartNewGame()
      {
         for (var row = 0; row < 3; row++)
         {
            for (var column = 0; column < 3; column++)
            {
               _grid[row, column] = null;
            }
         }
      }

      /// <summary>
      /// For each empty cell, assumes the player took it and counts lines with at least two of the
      /// player's cells and no other mark; two such lines make a fork. Example: X at (0, 0) and (2,
      /// 2), O at (1, 1): trying (0, 2) completes two such lines, so (0, 2) is returned. Null when
      /// no cell qualifies.
      /// </summary>
      private Position GetFork(Player player)
      {
         for (var row = 0; row < 3; row++)
         {
            for (var column = 0; column < 3; column++)
            {
               if (_grid[row, column] == null)
               {
                  var forks = 0;

                  foreach (var winPositions in _winCombinations)
                  {
                     var playerCount = 0;
                     var oppositePlayerCount = 0;

                     foreach (var winPosition in winPositions)
                     {
                        if (this[winPosition] == player || (winPosition.Row == row && winPosition.Column == column))
                        {
                           playerCount++;
                        }
                        else if (this[winPosition] != null)
                        {
                           oppositePlayerCount++;
                        }
                     }

                     if (playerCount > 1 && oppositePlayerCount == 0)
                     {
                        forks++;
                     }
                  }

                  if (forks > 1)
                  {
                     return new Position(row, column);
                  }
               }
            }
         }

         return null;
      }

      /// <summary>
      /// Returns the empty cell of a line holding two of the player's cells and nothing else.
      /// Example: X at (1, 0) and (1, 1) with (1, 2) empty gives (1, 2). Null when no line
      /// qualifies.
      /// </summary>
      private Position GetWin(Player player)
      {
         foreach (var winPositions in _winCombinations)
         {
            var freePosition = default(Position);

            var playerCount = 0;

            foreach (var winPosition in winPositions)
            {
               if (this[winPosition] == null)
               {
                  freePosition = winPosition;
               }
               else if (this[winPosition] == player)
               {
                  playerCount++;
               }
            }

            if (freePosition != null && playerCount == 2)
            {
               return freePosition;
            }
         }

         return null;
      }

      /// <summary>
      /// Returns PlayerO for PlayerX and PlayerX for any other value.
      /// </summary>
      private static Player GetOtherPlayer(Player player)
      {
         return player == Player.PlayerX ? Player.PlayerO : Player.PlayerX;
      }
   }
}
