/*
 * Represents the seven tetromino shapes as boolean grids built from row strings, where x marks a
 * filled square. Rotation returns a new piece, and equality compares the printed grids.
 */
using System;
using System.Text;

namespace Quadris3D
{
    public class Tetramino
    {
        private bool[,] shape;
        public static Tetramino T = new Tetramino(".x.\nxxx");
        public static Tetramino O = new Tetramino("xx\nxx");
        public static Tetramino J = new Tetramino("x..\nxxx");
        public static Tetramino S = new Tetramino(".xx\nxx.");
        public static Tetramino I = new Tetramino("xxxx");
        public static Tetramino Z = new Tetramino("xx.\n.xx");
        public static Tetramino L = new Tetramino("..x\nxxx");
        /// <summary>
        /// Declared after the seven pieces, so their static initializers have already run when the
        /// array is filled.
        /// </summary>
        public static Tetramino[] ALL = new Tetramino[7] {
      Tetramino.I,
      Tetramino.O,
      Tetramino.J,
      Tetramino.L,
      Tetramino.T,
      Tetramino.S,
      Tetramino.Z
    };

        /// <summary>
        /// Keeps the given array itself, so later changes to it show up in this piece.
        /// </summary>
        public Tetramino(bool[,] shape)
        {
            this.shape = shape;
        }

        /// <summary>
        /// Width comes from the first row; a shorter later row throws, and any character other than
        /// x counts as empty.
        /// </summary>
        public Tetramino(string s)
        {
            string[] rows = s.Split('\n');
            this.shape = new bool[rows.Length, rows[0].Length];
            for (int row = 0; row < this.shape.GetLength(0); ++row)
            {
                for (int col = 0; col < this.shape.GetLength(1); ++col)
                    this.shape[row, col] = rows[row][col] == 'x';
            }
        }

        public int getWidth()
        {
            return this.shape.GetLength(1);
        }

        public int getHeight()
        {
            return this.shape.GetLength(0);
        }

        /// <summary>
        /// Row first, then column; out-of-range indices throw.
        /// </summary>
        public bool get(int row, int col)
        {
            return this.shape[row, col];
        }

        public Tetramino rotateCW()
        {
            bool[,] rotated = new bool[this.shape.GetLength(1), this.shape.GetLength(0)];
            for (int row = 0; row < rotated.GetLength(0); ++row)
            {
                for (int col = 0; col < rotated.GetLength(1); ++col)
                    rotated[row, col] = this.shape[rotated.GetLength(1) - col - 1, row];
            }
            return new Tetramino(rotated);
        }

        public override string ToString()
        {
            StringBuilder stringBuilder = new StringBuilder();
            for (int row = 0; row < this.shape.GetLength(0); ++row)
            {
                for (int col = 0; col < this.shape.GetLength(1); ++col)
                {
                    if (this.shape[row, col])
                        stringBuilder.Append("x");
                    else
                        stringBuilder.Append(".");
                }
                // Every row, the last included, ends with a newline.
                stringBuilder.Append("\n");
            }
            return stringBuilder.ToString();
        }

        public override bool Equals(object o)
        {
            Tetramino tetramino = o as Tetramino;
            // ToString holds both the size and every cell.
            return tetramino != null && ToString() == tetramino.ToString();
        }
    }

}
