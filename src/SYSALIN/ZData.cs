using System;
using System.Collections.Generic;
using System.IO;

namespace SYSALIN
{
    /// <summary>
    /// Each list is written as an Int32 count followed by its items in order, so every Read must
    /// pair with the Write of the same type.
    /// </summary>
    public class ZData
    {
        #region list int
        public static List<int> ReadList_int(System.IO.BinaryReader file_stream)
        {
            // The count comes straight from the stream; a negative value makes the List
            // constructor throw, and a large one allocates before any item is read.
            int size = file_stream.ReadInt32();
            List<int> path = new List<int>(size);
            for (int i = 0; i < size; i++)
                path.Add(file_stream.ReadInt32());
            return path;
        }

        public static void WriteList_int(BinaryWriter file_stream, List<int> path)
        {
            file_stream.Write(path.Count);
            for (int i = 0; i < path.Count; i++)
                file_stream.Write(path[i]);
        }

        #endregion

        #region list long
        public static List<long> ReadList_long(System.IO.BinaryReader file_stream)
        {
            int size = file_stream.ReadInt32();
            List<long> path = new List<long>(size);
            for (int i = 0; i < size; i++)
                path.Add(file_stream.ReadInt64());
            return path;
        }

        public static void WriteList_long(BinaryWriter file_stream, List<long> path)
        {
            file_stream.Write(path.Count);
            for (int i = 0; i < path.Count; i++)
                file_stream.Write(path[i]);
        }

        #endregion

        #region list double
        public static List<double> ReadList_double(System.IO.BinaryReader file_stream)
        {
            int size = file_stream.ReadInt32();
            List<double> path = new List<double>(size);
            for (int i = 0; i < size; i++)
                path.Add(file_stream.ReadDouble());
            return path;
        }

        public static void WriteList_double(BinaryWriter file_stream, List<double> path)
        {
            file_stream.Write(path.Count);
            for (int i = 0; i < path.Count; i++)
                file_stream.Write(path[i]);
        }

        #endregion

        #region list float
        public static List<float> ReadList_float(System.IO.BinaryReader file_stream)
        {
            int size = file_stream.ReadInt32();
            List<float> path = new List<float>(size);
            for (int i = 0; i < size; i++)
                path.Add(file_stream.ReadSingle());
            return path;
        }

        public static void WriteList_float(BinaryWriter file_stream, List<float> path)
        {
            file_stream.Write(path.Count);
            for (int i = 0; i < path.Count; i++)
                file_stream.Write(path[i]);
        }

        #endregion

        #region list string
        public static List<string> ReadList_string(System.IO.BinaryReader file_stream)
        {
            int size = file_stream.ReadInt32();
            List<string> path = new List<string>(size);
            for (int i = 0; i < size; i++)
                path.Add(file_stream.ReadString());
            return path;
        }

        public static void WriteList_string(BinaryWriter file_stream, List<string> path)
        {
            file_stream.Write(path.Count);
            // BinaryWriter throws on a null string, so no item may be null.
            for (int i = 0; i < path.Count; i++)
                file_stream.Write(path[i]);
        }

        #endregion

        #region list Row<int,int>
        /// <summary>
        /// Each row is stored as K then V with no separator; swapping the order silently corrupts
        /// all later data.
        /// </summary>
        public static List<ZRow<int, int>> ReadList_NN(System.IO.BinaryReader file_stream)
        {
            int size = file_stream.ReadInt32();
            List<ZRow<int, int>> path = new List<ZRow<int, int>>(size);
            for (int i = 0; i < size; i++)
            {
                ZRow<int, int> row = new ZRow<int, int>();
                row.K = file_stream.ReadInt32();
                row.V = file_stream.ReadInt32();
                path.Add(row);
            }

            return path;
        }

        public static void WriteList_NN(BinaryWriter file_stream, List<ZRow<int, int>> path)
        {
            file_stream.Write(path.Count);
            for (int i = 0; i < path.Count; i++)
            {
                ZRow<int, int> row = path[i];
                file_stream.Write(row.K);
                file_stream.Write(row.V);
            }
        }

        public static List<ZRow<int, float>> ReadList_NF(System.IO.BinaryReader file_stream)
        {
            int size = file_stream.ReadInt32();
            List<ZRow<int, float>> path = new List<ZRow<int, float>>(size);
            for (int i = 0; i < size; i++)
            {
                ZRow<int, float> row = new ZRow<int, float>();
                row.K = file_stream.ReadInt32();
                row.V = file_stream.ReadSingle();
                path.Add(row);
            }

            return path;
        }

        public static void WriteList_NF(BinaryWriter file_stream, List<ZRow<int, float>> path)
        {
            file_stream.Write(path.Count);
            for (int i = 0; i < path.Count; i++)
            {
                ZRow<int, float> row = path[i];
                file_stream.Write(row.K);
                file_stream.Write(row.V);
            }
        }

        public static List<ZRow<int, string>> ReadList_NS(System.IO.BinaryReader file_stream)
        {
            int size = file_stream.ReadInt32();
            List<ZRow<int, string>> path = new List<ZRow<int, string>>(size);
            for (int i = 0; i < size; i++)
            {
                ZRow<int, string> row = new ZRow<int, string>();
                row.K = file_stream.ReadInt32();
                row.V = file_stream.ReadString();
                path.Add(row);
            }

            return path;
        }

        public static void WriteList_NS(BinaryWriter file_stream, List<ZRow<int, string>> path)
        {
            file_stream.Write(path.Count);
            for (int i = 0; i < path.Count; i++)
            {
                ZRow<int, string> row = path[i];
                file_stream.Write(row.K);
                file_stream.Write(row.V);
            }
        }

        #endregion

        #region list Row<int,int,int>
        /// <summary>
        /// Three fields per row, in K, V, V2 order.
        /// </summary>
        public static List<ZRow<int, int, int>> ReadList_NNN(System.IO.BinaryReader file_stream)
        {
            int size = file_stream.ReadInt32();
            List<ZRow<int, int, int>> path = new List<ZRow<int, int, int>>(size);
            for (int i = 0; i < size; i++)
            {
                ZRow<int, int, int> row = new ZRow<int, int, int>();
                row.K = file_stream.ReadInt32();
                row.V = file_stream.ReadInt32();
                row.V2 = file_stream.ReadInt32();
                path.Add(row);
            }

            return path;
        }

        public static void WriteList_NNN(BinaryWriter file_stream, List<ZRow<int, int, int>> path)
        {
            file_stream.Write(path.Count);
            for (int i = 0; i < path.Count; i++)
            {
                ZRow<int, int, int> row = path[i];
                file_stream.Write(row.K);
                file_stream.Write(row.V);
                file_stream.Write(row.V2);
            }
        }

        public static List<ZRow<int, double>> ReadList_ND(System.IO.BinaryReader file_stream)
        {
            int size = file_stream.ReadInt32();
            List<ZRow<int, double>> path = new List<ZRow<int, double>>(size);
            for (int i = 0; i < size; i++)
            {
                ZRow<int, double> row = new ZRow<int, double>();
                row.K = file_stream.ReadInt32();
                row.V = file_stream.ReadDouble();
                path.Add(row);
            }

            return path;
        }

        public static void WriteList_ND(BinaryWriter file_stream, List<ZRow<int, double>> path)
        {
            file_stream.Write(path.Count);
            for (int i = 0; i < path.Count; i++)
            {
                ZRow<int, double> row = path[i];
                file_stream.Write(row.K);
                file_stream.Write(row.V);
            }
        }

        public static List<ZRow<double, double, double>> ReadList_DDD(System.IO.BinaryReader file_stream)
        {
            int size = file_stream.ReadInt32();
            List<ZRow<double, double, double>> path = new List<ZRow<double, double, double>>(size);
            for (int i = 0; i < size; i++)
            {
                ZRow<double, double, double> row = new ZRow<double, double, double>();
                row.K = file_stream.ReadDouble();
                row.V = file_stream.ReadDouble();
                row.V2 = file_stream.ReadDouble();
                path.Add(row);
            }

            return path;
        }

        public static void WriteList_DDD(BinaryWriter file_stream, List<ZRow<double, double, double>> path)
        {
            file_stream.Write(path.Count);
            for (int i = 0; i < path.Count; i++)
            {
                ZRow<double, double, double> row = path[i];
                file_stream.Write(row.K);
                file_stream.Write(row.V);
                file_stream.Write(row.V2);
            }
        }

        #endregion
    }
}
