using System;
using System.Text;

namespace Quadris3D
{
    public class Tetramino
    {
        private bool[,] b;
        public static Tetramino T = new Tetramino(".x.\nxxx");
        public static Tetramino O = new Tetramino("xx\nxx");
        public static Tetramino J = new Tetramino("x..\nxxx");
        public static Tetramino S = new Tetramino(".xx\nxx.");
        public static Tetramino I = new Tetramino("xxxx");
        public static Tetramino Z = new Tetramino("xx.\n.xx");
        public static Tetramino L = new Tetramino("..x\nxxx");
        /// <summary>
        /// Holds the seven standard shapes in their base orientation.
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

        public Tetramino(bool[,] b)
        {
            this.b = b;
        }

        public Tetramino(string s)
        {
            string[] strArray = s.Split(new char[1] { '\n' });
            // Rows are split on newlines; every row is expected to be as long as the first.
            this.b = new bool[strArray.Length, strArray[0].Length];
            for (int index1 = 0; index1 < this.b.GetLength(0); ++index1)
            {
                for (int index2 = 0; index2 < this.b.GetLength(1); ++index2)
                    this.b[index1, index2] = strArray[index1].ToCharArray()[index2] == 'x' ? true : false;
            }
        }

        public int getWidth()
        {
            return this.b.GetLength(1);
        }

        public int getHeight()
        {
            return this.b.GetLength(0);
        }

        public bool get(int row, int col)
        {
            return this.b[row, col];
        }

        public Tetramino rotateCW()
        {
            // Rotation swaps dimensions: a 2x3 shape becomes 3x2.
            bool[,] flag = new bool[this.b.GetLength(1), this.b.GetLength(0)];
            for (int index1 = 0; index1 < flag.GetLength(0); ++index1)
            {
                for (int index2 = 0; index2 < flag.GetLength(1); ++index2)
                    flag[index1, index2] = this.b[flag.GetLength(1) - index2 - 1, index1];
            }
            return new Tetramino(flag);
        }

        public override string ToString()
        {
            StringBuilder stringBuilder = new StringBuilder();
            for (int index1 = 0; index1 < this.b.GetLength(0); ++index1)
            {
                for (int index2 = 0; index2 < this.b.GetLength(1); ++index2)
                {
                    if (this.b[index1, index2])
                        stringBuilder.Append("x");
                    else
                        stringBuilder.Append(".");
                }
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
