/*
 * Records each finished game's winner and move count, and counts the entries that match a winner
 * and an optional move count.
 */
using System;
using System.Collections.Generic;

namespace selnevex.Games.TicTacToe
{
   class GameLog
   {
      private readonly List<GameLogEntry> _list;

      public GameLog()
      {
         _list = new List<GameLogEntry>();
      }

      public void AddEntry(Player? winner, Int32 moves)
      {
         _list.Add(new GameLogEntry(winner, moves));
      }

      /// <summary>
      /// Winner must match exactly, so a null winner counts draws; a null moves matches any count.
      /// Example: GetCount(PlayerX, 7) counts X wins reached on the seventh move.
      /// </summary>
      public Int32 GetCount(Player? winner, Int32? moves)
      {
         var count = 0;
         foreach (var entry in _list)
         {
            if (entry.Winner == winner)
            {
               if (moves != null && entry.Moves != moves.Value)
               {
                  continue;
               }

               count++;
            }
         }

         return count;
      }
   }

   class GameLogEntry
   {
      private readonly Int32 _moves;

      private readonly Player? _winner;

      public GameLogEntry(Player? winner, Int32 moves)
      {
         _moves = moves;
         _winner = winner;
      }

      public Int32 Moves
      {
         get { return _moves; }
      }

      public Player? Winner
      {
         get { return _winner; }
      }
   }
}
