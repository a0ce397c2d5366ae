/*
 * Packs a fixed number of byte blobs into one binary image. The image starts with a table of
 * 8-byte entries, one per slot, followed by all blob bytes back to back in slot order. TC_Dump.Add
 * gives each blob its absolute start offset as it is added, and Save writes the table and the
 * bytes in that same order, so the stored offsets point at the right data.
 */
using System;
using System.Text;

namespace dump_builder
{
    class DumpSample
    {
        public UInt32 start = 0;
        public UInt32 lenght = 0;
        public byte[] data;
        public String descr = "";

        /// <summary>
        /// Entry layout: bytes 0-3 hold start and bytes 4-7 hold length, each in the machine's byte
        /// order as produced by BitConverter (little-endian on x86).
        /// </summary>
        public byte[] HeaderToByte()
        {
            byte[] res = new byte[8];
            byte[] temp;
            temp = BitConverter.GetBytes(start);
            for (int i = 0; i < 4; i++)
                res[i] = temp[i];
            temp = BitConverter.GetBytes(lenght);
            for (int i = 0; i < 4; i++)
                res[i + 4] = temp[i];
            return res;
        }

        public void SetData(byte[] d)
        {
            data = new byte[d.Length];
            for (int i = 0; i < d.Length; i++)
                data[i] = d[i];
        }
    }

    class TC_Dump
    {
        private int NumOfSamples;

        private DumpSample[] head;

        private int address;
        private int n;

        public TC_Dump(int NumSamples)
        {
            NumOfSamples = NumSamples;
            head = new DumpSample[NumOfSamples];
            // The data area begins right after the table. With 56 slots the first blob starts at
            // 448, and a 1000-byte blob there moves the next start to 1448.
            address = 8 * NumOfSamples;
            n = 0;
        }

        public void Add(byte[] data, String descr)
        {
            head[n] = new DumpSample();
            head[n].SetData(data);
            head[n].descr = descr;
            // An empty blob gets start 0 and length 0, and address does not move.
            if (data.Length == 0)
                head[n].start = 0;
            else
                head[n].start = (uint)address;
            head[n].lenght = (uint)data.Length;
            address += data.Length;

            n++;
        }

        public void Save(String path)
        {
            byte[] dump = new byte[address];

            Int32 data_start = 8 * NumOfSamples;

            for (int i = 0; i < NumOfSamples; i++)
            {
                byte[] h = head[i].HeaderToByte();
                for (int j = 0; j < 8; j++)
                    dump[i * h.Length + j] = h[j];
                for (int j = 0; j < head[i].data.Length; j++)
                {
                    dump[data_start] = head[i].data[j];
                    data_start++;
                }
            }

            System.IO.File.WriteAllBytes(path, dump);
        }

        public String GetSummary()
        {
            String res = "";
            for (int i = 0; i < NumOfSamples; i++)
            {
                res += "#" + i.ToString() + ": ";
                if (head[i] == null)
                {
                    res += "Not set";
                }
                else
                {
                    res += "Sample " + head[i].descr + "; ";
                    res += "Start = " + head[i].start.ToString() + "; ";
                    res += "Len = " + head[i].lenght.ToString();
                }
                res += "\r\n";
            }
            res += "Total bytes: " + address.ToString();

            return res;
        }
    }
}
