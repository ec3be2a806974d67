/*
 * Holds a fixed board cell coordinate: the constructor takes the row before the column, and the
 * read-only properties return each value unchanged.
 */
using System;

namespace selnevex.Games.TicTacToe
{
   class Position
   {
      private readonly Int32 _column;

      private readonly Int32 _row;

      public Position(Int32 row, Int32 column)
      {
         _column = column;
         _row = row;
      }

      public Int32 Column
      {
         get { return _column; }
      }

      public Int32 Row
      {
         get { return _row; }
      }
   }
}
