/*
 * Reads and writes typed lists to binary streams in a fixed layout: an Int32 count followed by
 * each element, or by each row's fields in the order K, V, V2. Values use BinaryWriter's
 * encodings. Each Write method has a Read counterpart that must be called with the same element
 * types in the same order, since the stream carries no type tags or field names. A reader taking
 * the wrong variant misreads all later data rather than failing at once.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace SYSALIN
{
    public class ZData
    {
        #region list int
        public static List<int> ReadList_int(System.IO.BinaryReader file_stream)
        {
            // Capacity is reserved from the stored count. A negative count makes the List
            // constructor throw ArgumentOutOfRangeException, and a truncated stream makes
            // ReadInt32 throw EndOfStreamException.
            int size = file_stream.ReadInt32();
            List<int> list = new List<int>(size);
            for (int i = 0; i < size; i++)
                list.Add(file_stream.ReadInt32());
            return list;
        }

        public static void WriteList_int(BinaryWriter file_stream, List<int> list)
        {
            // Example: [5, 7] writes 12 bytes: the count 2, then 5 and 7, each as a 4-byte
            // little-endian Int32. An empty list writes just the count 0, and a null list throws
            // before anything is written.
            file_stream.Write(list.Count);
            for (int i = 0; i < list.Count; i++)
                file_stream.Write(list[i]);
        }

        #endregion

        #region list long
        public static List<long> ReadList_long(System.IO.BinaryReader file_stream)
        {
            int size = file_stream.ReadInt32();
            // Same layout as the int list, but each element takes 8 bytes.
            List<long> list = new List<long>(size);
            for (int i = 0; i < size; i++)
                list.Add(file_stream.ReadInt64());
            return list;
        }

        public static void WriteList_long(BinaryWriter file_stream, List<long> list)
        {
            // Write(long) picks the 8-byte overload, matching ReadInt64.
            file_stream.Write(list.Count);
            for (int i = 0; i < list.Count; i++)
                file_stream.Write(list[i]);
        }

        #endregion

        #region list double
        public static List<double> ReadList_double(System.IO.BinaryReader file_stream)
        {
            int size = file_stream.ReadInt32();
            // Elements are 8-byte IEEE doubles read back with ReadDouble.
            List<double> list = new List<double>(size);
            for (int i = 0; i < size; i++)
                list.Add(file_stream.ReadDouble());
            return list;
        }

        public static void WriteList_double(BinaryWriter file_stream, List<double> list)
        {
            file_stream.Write(list.Count);
            for (int i = 0; i < list.Count; i++)
                file_stream.Write(list[i]);
        }

        #endregion

        #region list float
        public static List<float> ReadList_float(System.IO.BinaryReader file_stream)
        {
            int size = file_stream.ReadInt32();
            // Elements are 4-byte floats; reading them with the double variant shifts every later
            // value.
            List<float> list = new List<float>(size);
            for (int i = 0; i < size; i++)
                list.Add(file_stream.ReadSingle());
            return list;
        }

        public static void WriteList_float(BinaryWriter file_stream, List<float> list)
        {
            // Write(float) takes the 4-byte Single overload, so the data read back must be
            // List<float>, not double.
            file_stream.Write(list.Count);
            for (int i = 0; i < list.Count; i++)
                file_stream.Write(list[i]);
        }

        #endregion

        #region list string
        public static List<string> ReadList_string(System.IO.BinaryReader file_stream)
        {
            int size = file_stream.ReadInt32();
            List<string> list = new List<string>(size);
            // ReadString expects BinaryWriter's length-prefixed format: a 7-bit-encoded byte
            // length, then the encoded characters.
            for (int i = 0; i < size; i++)
                list.Add(file_stream.ReadString());
            return list;
        }

        public static void WriteList_string(BinaryWriter file_stream, List<string> list)
        {
            // BinaryWriter.Write throws ArgumentNullException on a null entry. An empty string
            // writes a single zero length byte.
            file_stream.Write(list.Count);
            for (int i = 0; i < list.Count; i++)
                file_stream.Write(list[i]);
        }

        #endregion

        #region list Row<int,int>
        public static List<ZRow<int, int>> ReadList_NN(System.IO.BinaryReader file_stream)
        {
            int size = file_stream.ReadInt32();
            List<ZRow<int, int>> list = new List<ZRow<int, int>>(size);
            for (int i = 0; i < size; i++)
            {
                // Each row is built with its parameterless constructor and filled field by field
                // in the order the writer emits them.
                ZRow<int, int> row = new ZRow<int, int>();
                row.K = file_stream.ReadInt32();
                row.V = file_stream.ReadInt32();
                list.Add(row);
            }

            return list;
        }

        public static void WriteList_NN(BinaryWriter file_stream, List<ZRow<int, int>> list)
        {
            file_stream.Write(list.Count);
            for (int i = 0; i < list.Count; i++)
            {
                ZRow<int, int> row = list[i];
                // Key then value, 8 bytes per row; the order has to match ReadList_NN.
                file_stream.Write(row.K);
                file_stream.Write(row.V);
            }
        }

        public static List<ZRow<int, float>> ReadList_NF(System.IO.BinaryReader file_stream)
        {
            int size = file_stream.ReadInt32();
            List<ZRow<int, float>> list = new List<ZRow<int, float>>(size);
            for (int i = 0; i < size; i++)
            {
                ZRow<int, float> row = new ZRow<int, float>();
                row.K = file_stream.ReadInt32();
                // Value is read as a 4-byte Single, so a row takes 8 bytes.
                row.V = file_stream.ReadSingle();
                list.Add(row);
            }

            return list;
        }

        public static void WriteList_NF(BinaryWriter file_stream, List<ZRow<int, float>> list)
        {
            file_stream.Write(list.Count);
            for (int i = 0; i < list.Count; i++)
            {
                ZRow<int, float> row = list[i];
                file_stream.Write(row.K);
                file_stream.Write(row.V);
            }
        }

        public static List<ZRow<int, string>> ReadList_NS(System.IO.BinaryReader file_stream)
        {
            int size = file_stream.ReadInt32();
            List<ZRow<int, string>> list = new List<ZRow<int, string>>(size);
            for (int i = 0; i < size; i++)
            {
                ZRow<int, string> row = new ZRow<int, string>();
                row.K = file_stream.ReadInt32();
                // Value is a length-prefixed string, so row sizes vary and a row cannot be skipped
                // without reading it.
                row.V = file_stream.ReadString();
                list.Add(row);
            }

            return list;
        }

        public static void WriteList_NS(BinaryWriter file_stream, List<ZRow<int, string>> list)
        {
            file_stream.Write(list.Count);
            for (int i = 0; i < list.Count; i++)
            {
                ZRow<int, string> row = list[i];
                file_stream.Write(row.K);
                // A null V throws here, as in WriteList_string.
                file_stream.Write(row.V);
            }
        }

        #endregion

        #region list Row<int,int,int>
        public static List<ZRow<int, int, int>> ReadList_NNN(System.IO.BinaryReader file_stream)
        {
            int size = file_stream.ReadInt32();
            List<ZRow<int, int, int>> list = new List<ZRow<int, int, int>>(size);
            for (int i = 0; i < size; i++)
            {
                ZRow<int, int, int> row = new ZRow<int, int, int>();
                row.K = file_stream.ReadInt32();
                row.V = file_stream.ReadInt32();
                // Third field V2 follows V, so each row is 12 bytes.
                row.V2 = file_stream.ReadInt32();
                list.Add(row);
            }

            return list;
        }

        public static void WriteList_NNN(BinaryWriter file_stream, List<ZRow<int, int, int>> list)
        {
            file_stream.Write(list.Count);
            for (int i = 0; i < list.Count; i++)
            {
                ZRow<int, int, int> row = list[i];
                file_stream.Write(row.K);
                file_stream.Write(row.V);
                file_stream.Write(row.V2);
            }
        }

        public static List<ZRow<int, double>> ReadList_ND(System.IO.BinaryReader file_stream)
        {
            int size = file_stream.ReadInt32();
            List<ZRow<int, double>> list = new List<ZRow<int, double>>(size);
            for (int i = 0; i < size; i++)
            {
                ZRow<int, double> row = new ZRow<int, double>();
                row.K = file_stream.ReadInt32();
                // Value is an 8-byte double after a 4-byte key, so a row is 12 bytes.
                row.V = file_stream.ReadDouble();
                list.Add(row);
            }

            return list;
        }

        public static void WriteList_ND(BinaryWriter file_stream, List<ZRow<int, double>> list)
        {
            file_stream.Write(list.Count);
            for (int i = 0; i < list.Count; i++)
            {
                ZRow<int, double> row = list[i];
                file_stream.Write(row.K);
                file_stream.Write(row.V);
            }
        }

        public static List<ZRow<double, double, double>> ReadList_DDD(System.IO.BinaryReader file_stream)
        {
            int size = file_stream.ReadInt32();
            List<ZRow<double, double, double>> list = new List<ZRow<double, double, double>>(size);
            for (int i = 0; i < size; i++)
            {
                ZRow<double, double, double> row = new ZRow<double, double, double>();
                // All three fields are doubles, the key included, so each row is 24 bytes.
                row.K = file_stream.ReadDouble();
                row.V = file_stream.ReadDouble();
                row.V2 = file_stream.ReadDouble();
                list.Add(row);
            }

            return list;
        }

        public static void WriteList_DDD(BinaryWriter file_stream, List<ZRow<double, double, double>> list)
        {
            file_stream.Write(list.Count);
            for (int i = 0; i < list.Count; i++)
            {
                ZRow<double, double, double> row = list[i];
                // Writes K, V and V2 as 8-byte doubles in the order ReadList_DDD reads them.
                file_stream.Write(row.K);
                file_stream.Write(row.V);
                file_stream.Write(row.V2);
            }
        }

        #endregion
    }
}
