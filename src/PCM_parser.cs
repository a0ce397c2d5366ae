/*
 * Reads a WAV file whose header has the fixed 44-byte layout, takes nine header fields and the
 * sample bytes that follow, and lets a caller check selected fields against expected values.
 * PCMParser.Load reads the whole file, and Parse fills the private header and PCMData. CompHeaders
 * and CompHeadersSummary then compare that header with a caller-built PCMHead, looking only at
 * fields whose flag is set in a PCMCompFields. Both compare methods read the parsed header, so
 * Load must come first.
 */
using System;

namespace dump_builder
{
    /// <summary>
    /// Holds either header values read from fixed offsets or expected values when a caller builds
    /// one to compare against.
    /// </summary>
    class PCMHead
    {
        public UInt32 chunkSize = 0;
        public UInt32 subchunk1Size = 0;
        public UInt16 audioFormat = 0;
        public UInt16 numChannels = 0;
        public UInt32 sampleRate = 0;
        public UInt32 byteRate = 0;
        public UInt16 blockAlign = 0;
        public UInt16 bitsPerSample = 0;
        public UInt32 subchunk2Size = 0;
    }

    /// <summary>
    /// Holds one flag per PCMHead field. All flags start false, so a fresh instance checks nothing
    /// until flags are set.
    /// </summary>
    class PCMCompFields
    {
        public bool chunkSize = false;
        public bool subchunk1Size = false;
        public bool audioFormat = false;
        public bool numChannels = false;
        public bool sampleRate = false;
        public bool byteRate = false;
        public bool blockAlign = false;
        public bool bitsPerSample = false;
        public bool subchunk2Size = false;

        public void SetAll(bool val)
        {
            chunkSize = val;
            subchunk1Size = val;
            audioFormat = val;
            numChannels = val;
            sampleRate = val;
            byteRate = val;
            blockAlign = val;
            bitsPerSample = val;
            subchunk2Size = val;
        }
    }

    class PCMParser
    {
        /// <summary>
        /// Filled by Parse; until Load succeeds, all its fields are zero.
        /// </summary>
        private PCMHead Head = new PCMHead();
        public byte[] PCMData;

        public void Load(String path)
        {
            // An IO error from ReadAllBytes passes through unchanged; only header and length
            // problems become InvalidOperationException.
            byte[] data = System.IO.File.ReadAllBytes(path);
            Parse(data);
        }

        public String GetSummary()
        {
            String res = "";
            res += String.Format("chunkSize = {0}\r\n", Head.chunkSize.ToString());
            res += String.Format("subchunk1Size = {0}\r\n", Head.subchunk1Size.ToString());
            res += String.Format("audioFormat = {0}\r\n", Head.audioFormat.ToString());
            res += String.Format("numChannels = {0}\r\n", Head.numChannels.ToString());
            res += String.Format("sampleRate = {0}\r\n", Head.sampleRate.ToString());
            res += String.Format("byteRate = {0}\r\n", Head.byteRate.ToString());
            res += String.Format("blockAlign = {0}\r\n", Head.blockAlign.ToString());
            res += String.Format("bitsPerSample = {0}\r\n", Head.bitsPerSample.ToString());
            res += String.Format("subchunk2Size = {0}\r\n", Head.subchunk2Size.ToString());
            return res;
        }

        /// <summary>
        /// Every flagged field is checked even after a mismatch is found. The result is true only
        /// when all flagged fields are equal, and with no flags set it returns true.
        /// </summary>
        public bool CompHeaders(PCMHead Test, PCMCompFields check)
        {
            Boolean res = true;

            if(check.chunkSize)
                if (Test.chunkSize != Head.chunkSize)
                    res = false;
            if (check.subchunk1Size)
                if (Test.subchunk1Size != Head.subchunk1Size)
                    res = false;
            if (check.audioFormat)
                if (Test.audioFormat != Head.audioFormat)
                    res = false;
            if (check.numChannels)
                if (Test.numChannels != Head.numChannels)
                    res = false;
            if (check.sampleRate)
                if (Test.sampleRate != Head.sampleRate)
                    res = false;
            if (check.byteRate)
                if (Test.byteRate != Head.byteRate)
                    res = false;
            if (check.blockAlign)
                if (Test.blockAlign != Head.blockAlign)
                    res = false;
            if (check.bitsPerSample)
                if (Test.bitsPerSample != Head.bitsPerSample)
                    res = false;
            if (check.subchunk2Size)
                if (Test.subchunk2Size != Head.subchunk2Size)
                    res = false;

            return res;
        }

        /// <summary>
        /// Lists every flagged field, matching or not, as the parsed value followed by the expected
        /// one, for example sampleRate = 44100, must be 22050.
        /// </summary>
        public String CompHeadersSummary(PCMHead Test, PCMCompFields check)
        {
            String res = "";

            if (check.chunkSize)
                res += String.Format("chunkSize = {0}, must be {1}\r\n", Head.chunkSize.ToString(), Test.chunkSize.ToString());                
            if (check.subchunk1Size)
                res += String.Format("subchunk1Size = {0}, must be {1}\r\n", Head.subchunk1Size.ToString(), Test.subchunk1Size.ToString());
            if (check.audioFormat)
                res += String.Format("audioFormat = {0}, must be {1}\r\n", Head.audioFormat.ToString(), Test.audioFormat.ToString());
            if (check.numChannels)
                res += String.Format("numChannels = {0}, must be {1}\r\n", Head.numChannels.ToString(), Test.numChannels.ToString());
            if (check.sampleRate)
                res += String.Format("sampleRate = {0}, must be {1}\r\n", Head.sampleRate.ToString(), Test.sampleRate.ToString());
            if (check.byteRate)
                res += String.Format("byteRate = {0}, must be {1}\r\n", Head.byteRate.ToString(), Test.byteRate.ToString());
            if (check.blockAlign)
                res += String.Format("blockAlign = {0}, must be {1}\r\n", Head.blockAlign.ToString(), Test.blockAlign.ToString());
            if (check.bitsPerSample)
                res += String.Format("bitsPerSample = {0}, must be {1}\r\n", Head.bitsPerSample.ToString(), Test.bitsPerSample.ToString());
            if (check.subchunk2Size)
                res += String.Format("subchunk2Size = {0}, must be {1}\r\n", Head.subchunk2Size.ToString(), Test.subchunk2Size.ToString());
            
            return res;
        }

        private void Parse(byte[] data)
        {
            // BitConverter.ToUInt32 at offset 40 needs bytes 40-43, so at least 44 bytes are
            // required.
            if (data.Length < 44)
                throw new InvalidOperationException("Error opening the wav file. Too short heading");
            // Offsets follow the canonical 44-byte layout. BitConverter reads in the machine's
            // byte order, which matches the little-endian WAV fields on little-endian hosts.
            Head.chunkSize = BitConverter.ToUInt32(data, 4);
            Head.subchunk1Size = BitConverter.ToUInt32(data, 16);
            Head.audioFormat = BitConverter.ToUInt16(data, 20);
            Head.numChannels = BitConverter.ToUInt16(data, 22);
            Head.sampleRate = BitConverter.ToUInt32(data, 24);
            Head.byteRate = BitConverter.ToUInt32(data, 28);
            Head.blockAlign = BitConverter.ToUInt16(data, 32);
            Head.bitsPerSample = BitConverter.ToUInt16(data, 34);
            Head.subchunk2Size = BitConverter.ToUInt32(data, 40);

            // A fmt chunk size other than 16 would shift every field after it, so such files are
            // rejected instead of being read at the wrong offsets.
            if (Head.subchunk1Size != 16)
                throw new InvalidOperationException("This is not a PCM file");

            // The sum is computed in Int64, so a subchunk2Size near 4 GB cannot wrap around.
            if (data.Length < (Head.subchunk2Size + 44L))
                throw new InvalidOperationException("Error opening the wav file. Too short data area");

            // For subchunk2Size 1000 the file must have at least 1044 bytes. Bytes 44-1043 are
            // copied, and anything after them is ignored.
            PCMData = new byte[Head.subchunk2Size];
            for (Int32 i = 0; i < Head.subchunk2Size; i++)
            {
                PCMData[i] = data[i + 44];
            }
        }
    }
}
